/*
 * Lets the player cycle through unlocked ragdoll skins and hats. Start takes both lists from the
 * scene's Ragdoll, deactivates every entry, keeps only those Serialization reports as unlocked,
 * and shows the saved choice; SwitchRagdoll and SwitchHat step with wraparound and save the new
 * index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RagdollSelector : MonoBehaviour {
	
	public Button hL; //hat left
	public Button hR; //hat right
	public Button rL; //ragdoll left
	public Button rR; //ragdoll right
	
	private List<GameObject> ragdolls;
	private List<GameObject> hats;
	
	private int curRagdoll;
	private int curHat;
	
	private Ragdoll ragdoll;
	
	// Use this for initialization
	void Start () {
		ragdoll = (FindObjectOfType(typeof(Ragdoll)) as Ragdoll);
		
		ragdolls = ragdoll.dolls;
		hats = ragdoll.hats;
		
		List<GameObject> unlockedItems = new List<GameObject>();
		
		for(int i=0; i<ragdolls.Count; i++){
			ragdolls[i].SetActive(false);
			if(!Serialization.IsRagdollLocked(i)){
				unlockedItems.Add(ragdolls[i]);
			}
		}
		
		// From here on, indices refer to the unlocked list, so the saved selection is a position
		// among unlocked items, not an original index.
		ragdolls = unlockedItems;
		
		// With one or no choice, the arrow buttons are hidden.
		if(ragdolls.Count <= 1){
			rL.gameObject.SetActive(false);
			rR.gameObject.SetActive(false);
		}
		
		unlockedItems = new List<GameObject>();
		
		for(int i=0; i<hats.Count; i++){
			hats[i].SetActive(false);
			if(!Serialization.IsHatLocked(i)){
				unlockedItems.Add(hats[i]);
			}
		}
		
		hats = unlockedItems;
		if(hats.Count <= 1){
			hL.gameObject.SetActive(false);
			hR.gameObject.SetActive(false);
		}
		
		// Clamping keeps a saved index valid if fewer items are unlocked now; SwitchRagdoll(0)
		// then only shows the current one.
		curRagdoll = Mathf.Clamp(Serialization.GetSelectedRagdoll(), 0, ragdolls.Count - 1);
		SwitchRagdoll(0);
		
		curHat = Mathf.Clamp(Serialization.GetSelectedHat(), 0, hats.Count - 1);
		SwitchHat(0);
	}
	
	public void SwitchRagdoll(int i){
		ragdolls[curRagdoll].SetActive(false);
		curRagdoll += i;
		
		// Wraps one step past either end; for example, with 3 items, index 2 + 1 becomes 0 and 0 -
		// 1 becomes 2.
		if(curRagdoll < 0)
			curRagdoll = ragdolls.Count - 1;
		if(curRagdoll >= ragdolls.Count)
			curRagdoll = 0;
		
		ragdolls[curRagdoll].SetActive(true);
		Serialization.SetSelectedRagdoll(curRagdoll);
	}
	
	public void SwitchHat(int i){
		hats[curHat].SetActive(false);
		curHat += i;
		
		if(curHat < 0)
			curHat = hats.Count - 1;
		if(curHat >= hats.Count)
			curHat = 0;
		
		hats[curHat].SetActive(true);
		Serialization.SetSelectedHat(curHat);
	}
}
