/*
 * Singleton holding scene references to menus, buttons, texts and images so other scripts can
 * reach them through UIElements.instance; it does nothing beyond registering itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIElements : MonoBehaviour {
	
	public static UIElements _instance;
	public static UIElements instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<UIElements>();
			}
			
			return _instance;
		}
	}
	void Awake(){
		// Each Awake overwrites the instance, so with several copies the last one to wake is used.
		_instance = this;
	}
	
	public GameObject ragdollSelectionMenu;
	public GameObject ingameMenu;
	public GameObject gameOverMenu;
	public GameObject pauseMenu;
	
	public Button btnDoubleCoins;
	public Button btnContinueGame;
	
	public Text scoreTextIngame;
	public Text scoreTextGameOver;
	public Text highscoreText;
	public Text coinsText;
	public Text timerText;
	public Text skillCooldown1Text;
	public Text skillCooldown2Text;
	
	public Image skillIcon1;
	public Image skillIcon2;
	public Image skillCooldown1;
	public Image skillCooldown2;
	
	public Image bonusCoins2x;
	public Image bonusCoins3x;
	
	public RectTransform[] swipeDeadzones;
}
