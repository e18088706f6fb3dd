/*
 * Button handlers for menus and gameplay. Level and scene loads go through the Utility instance
 * cached in Start, and gameplay actions forward to GameManager.instance. Sound is a single on/off
 * state held in AudioListener.volume and persisted through Serialization.
 */
using UnityEngine;

public class UtilityUI : MonoBehaviour {

	private Utility util;

	// Use this for initialization
	void Start () {
		// The load handlers use util, so they depend on Start having run first.
		util = Utility.instance;
		AudioListener.volume = Serialization.GetSound()? 1 : 0;
		// Only the toggles found in the scene are synced: UnMute shows while sound is on, and Mute
		// shows while it is off.
		GameObject unMute = GameObject.Find("UnMute");
		GameObject mute = GameObject.Find("Mute");
		if (unMute != null){
			unMute.SetActive(AudioListener.volume != 0);
		}
		if (mute != null){
			mute.SetActive(AudioListener.volume == 0);
		}
	}

	public void LinkPrivacyPolicy()
	{
		Application.OpenURL("");
	}

	public void SetGameMode(int i){
		util.gameMode = i;
	}

	public void LoadLevel(int i){
		gameObject.SetActive(false);
		util.LoadLevel(i);
	}

	public void LoadNextLevel(){
		gameObject.SetActive(false);
		// The target is one past Utility.instance.levelToLoad, so 4 loads 5.
		util.LoadLevel(Utility.instance.levelToLoad + 1);
	}

	public void LoadCurrentLevel(){
		gameObject.SetActive(false);
		util.LoadLevel(Utility.instance.levelToLoad);
	}

	public void LoadMainMenu()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		gameObject.SetActive(false);
		util.LoadScene(0);
	}

	public void MenuEnable(GameObject g){
		g.SetActive(true);
	}

	public void MenuDisable(GameObject g){
		g.SetActive(false);
	}

	public void LinkMoreGames()
	{
		Application.OpenURL("");
	}

	public void LinkRate()
	{
		Application.OpenURL("");
	}

	public void LinkFacebook()
	{
		Application.OpenURL("");
	}

	public void LinkTwitter()
	{
		Application.OpenURL("");
	}

	public void Quit()
	{
		util.QuitDialog();
	}

	public void StartGame()
	{
		GameManager.instance.StartGame();
	}

	public void SoundOnOff(){
		// Any nonzero volume counts as on and toggles to 0, while 0 toggles to full volume 1.
		AudioListener.volume = AudioListener.volume != 0? 0 : 1;
		Serialization.SetSound(AudioListener.volume != 0);
	}
	
	public void UseSkill(int i){
		GameManager.instance.UseSkillButton(i);
	}

	public void PauseGame(bool b){
		GameManager.instance.PauseGame(b);
	}

	public void DoubleCoins(){
		GameManager.instance.DoubleCoins();
	}

	public void MoreTime(){
		GameManager.instance.ExtendTime();
	}
}
