using UnityEngine;

/// <summary>
/// The game's saved values, kept in PlayerPrefs: highscores per mode and level, coins, controls,
/// sound, unlocked and selected items. Hat 0 and doll 0 are unlocked from the start.
/// </summary>
public static class Serialization {

	public static int GetHighscore(int mode, int level){
		return PlayerPrefs.GetInt("Highscore" + mode + "_" + level);
	}

	public static void SetHighscore(int mode, int level, int score){
		PlayerPrefs.SetInt("Highscore" + mode + "_" + level, score);
	}

	public static int GetCoins(){
		return PlayerPrefs.GetInt("Coins");
	}

	public static void SetCoins(int coins){
		PlayerPrefs.SetInt("Coins", coins);
	}

	/// <summary>
	/// The key under which the controls setting of UISettings saves its option.
	/// </summary>
	public static int GetControls(){
		return PlayerPrefs.GetInt("Controls");
	}

	public static bool GetSound(){
		return PlayerPrefs.GetInt("Sound", 1) == 1;
	}

	public static void SetSound(bool on){
		PlayerPrefs.SetInt("Sound", on ? 1 : 0);
	}

	public static bool IsHatLocked(int i){
		return i != 0 && PlayerPrefs.GetInt("Hat" + i) == 0;
	}

	public static void UnlockHat(int i){
		PlayerPrefs.SetInt("Hat" + i, 1);
	}

	public static bool IsRagdollLocked(int i){
		return i != 0 && PlayerPrefs.GetInt("Ragdoll" + i) == 0;
	}

	public static void UnlockRagdoll(int i){
		PlayerPrefs.SetInt("Ragdoll" + i, 1);
	}

	public static int GetSelectedHat(){
		return PlayerPrefs.GetInt("SelectedHat");
	}

	public static void SetSelectedHat(int i){
		PlayerPrefs.SetInt("SelectedHat", i);
	}

	public static int GetSelectedRagdoll(){
		return PlayerPrefs.GetInt("SelectedRagdoll");
	}

	public static void SetSelectedRagdoll(int i){
		PlayerPrefs.SetInt("SelectedRagdoll", i);
	}
}
