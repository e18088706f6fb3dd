/*
 * Cycles through named choices for each configured setting. Start shows each index saved in
 * PlayerPrefs, and the left and right handlers step that index with wraparound, then display it,
 * store it and call RagdollInput.instance.Setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettings : MonoBehaviour {

	[System.Serializable]
	public struct Setting {
		public string saveId;
		public int curOption;
		public int options;
		public string[] optionNames;
		public Text curOptionText;
	}

	public Setting[] settings;

	void Start () {
		for(int i=0;i<settings.Length;i++){
			// A missing key reads as 0, so an unsaved setting shows its first option.
			settings[i].curOption = PlayerPrefs.GetInt(settings[i].saveId);
			settings[i].curOptionText.text = settings[i].optionNames[settings[i].curOption];
		}
	}

	public void OptionLeft(int i){
		SwitchOption(i,-1);
	}

	public void OptionRight(int i){
		SwitchOption(i,1);
	}

	public void SaveSettings(){
		for(int i=0;i<settings.Length;i++){
			PlayerPrefs.SetInt(settings[i].saveId,settings[i].curOption);
		}
	}
	
	void SwitchOption (int i, int d) {
		settings[i].curOption += d;
		// With options 3, stepping left from 0 gives -1 and wraps to 2, and stepping right from 2
		// gives 3 and wraps to 0.
		if(settings[i].curOption <= -1){
			settings[i].curOption = settings[i].options-1;
		} else if (settings[i].curOption >= settings[i].options){
			settings[i].curOption = 0;
		}
		
		settings[i].curOptionText.text = settings[i].optionNames[settings[i].curOption];
		PlayerPrefs.SetInt(settings[i].saveId,settings[i].curOption);
		RagdollInput.instance.Setup();
	}
}
