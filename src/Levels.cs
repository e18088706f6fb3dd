/*
 * Deactivates every level object, then activates only the one at the clamped levelToLoad index.
 */
using UnityEngine;

public class Levels : MonoBehaviour
{
    public GameObject[] levels;

	void Start ()
    {
        foreach (GameObject level in levels)
        {
            level.SetActive(false);
        }

        int newLevel = Mathf.Clamp(Utility.instance.levelToLoad, 0, levels.Length - 1);
        levels[newLevel].SetActive(true);
    }
}
