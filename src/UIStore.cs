/*
 * Drives a shop screen with a hat carousel, a ragdoll carousel and tabs, and keeps its data
 * through Serialization. Switch methods step and wrap an index. Select methods then show coins,
 * sprite, price and description and call CheckUnlockButtons. That method shows the price and
 * unlock button only for locked items, and enables the button only when coins cover the price.
 * Unlocking records the item, subtracts its price and refreshes. Start selects index 0 everywhere,
 * so every array needs at least one entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStore : MonoBehaviour {
	public Hat[] hats;
	public Ragdoll[] ragdolls;
	public GameObject[] tabs;
	public GameObject[] tabButtons;
	public Text textCoins;
	public Text textHatsPrice;
	public Text textHatsDescription;
	public Image imageHat;
	public Button buttonHatsUnlock;
	public Text textDollsPrice;
	public Text textDollsDescription;
	public Image imageDoll;
	public Button buttonDollsUnlock;
	private int currentHat;
	private int currentRagdoll;
	private int currentTab;

	private void Start() {
		SelectHat(0);
		SelectRagdoll(0);
		SelectTab(0);
	}

	public void SwitchHat(int i) {
		currentHat += i;
		// With three hats, stepping -1 from 0 gives -1, which wraps to 2; stepping +1 from 2 gives
		// 3, which wraps to 0.
		if(currentHat < 0) currentHat = hats.Length-1;
		if(currentHat >= hats.Length) currentHat = 0;
		SelectHat(currentHat);
	}
	public void SwitchRagdoll(int i) {
		currentRagdoll += i;
		if(currentRagdoll < 0) currentRagdoll = ragdolls.Length-1;
		if(currentRagdoll >= ragdolls.Length) currentRagdoll = 0;
		SelectRagdoll(currentRagdoll);
	}
	
	private void SelectHat(int i) {
		currentHat = i;
		textCoins.text = Serialization.GetCoins() + "";
		imageHat.sprite = hats[i].sprite;
		textHatsPrice.text = hats[i].price + " Coins";
		textHatsDescription.text = hats[i].description;
		// This refreshes both panels, since it reads both current indexes.
		CheckUnlockButtons();
	}
	private void SelectRagdoll(int i) {
		currentRagdoll = i;
		textCoins.text = Serialization.GetCoins() + "";
		imageDoll.sprite = ragdolls[i].sprite;
		textDollsPrice.text = ragdolls[i].price + " Coins";
		textDollsDescription.text = ragdolls[i].description;
		CheckUnlockButtons();
	}
	
	public void UnlockCurrentHat() {
		Serialization.UnlockHat(hats[currentHat].saveId);
		// Subtracts without checking the balance; the button is interactable only when coins cover
		// the price.
		Serialization.SetCoins(Serialization.GetCoins() - hats[currentHat].price);
		SelectHat(currentHat);
	}
	public void UnlockCurrentRagdoll() {
		Serialization.UnlockRagdoll(ragdolls[currentRagdoll].saveId);
		Serialization.SetCoins(Serialization.GetCoins() - ragdolls[currentRagdoll].price);
		SelectRagdoll(currentRagdoll);
	}

	private void CheckUnlockButtons() {
		textHatsPrice.gameObject.SetActive(Serialization.IsHatLocked(hats[currentHat].saveId));
		buttonHatsUnlock.gameObject.SetActive(Serialization.IsHatLocked(hats[currentHat].saveId));
		buttonHatsUnlock.interactable = Serialization.GetCoins() >= hats[currentHat].price;
		
		textDollsPrice.gameObject.SetActive(Serialization.IsRagdollLocked(ragdolls[currentRagdoll].saveId));
		buttonDollsUnlock.gameObject.SetActive(Serialization.IsRagdollLocked(ragdolls[currentRagdoll].saveId));
		buttonDollsUnlock.interactable = Serialization.GetCoins() >= ragdolls[currentRagdoll].price;
	}

	public void SelectTab(int i) {
		tabs[currentTab].SetActive(false);
		// The old tab's button drops back to a zero top offset and the new one is raised by 10
		// units. Start runs this with currentTab already 0, which just reactivates tab 0.
		tabButtons[currentTab].GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
		currentTab = i;
		tabs[currentTab].SetActive(true);
		tabButtons[currentTab].GetComponent<RectTransform>().offsetMax = new Vector2(0, 10);
	}
	
	[System.Serializable]
	public struct Hat{
		public int saveId;
		public int price;
		public Sprite sprite;
		public string description;
	}
	[System.Serializable]
	public struct Ragdoll{
		public int saveId;
		public int price;
		public Sprite sprite;
		public string description;
	}
}
