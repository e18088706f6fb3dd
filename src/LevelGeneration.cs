/*
 * Spawns level parts one below another, picking randomly from the selected level's part list, and
 * fills some of them with random items. Start seeds the random generator and adds one part per
 * second until the spawned parts reach generationDistance below the ragdoll. Update adds another
 * part whenever the ragdoll gets that close to the lowest part. nextPartAt holds the y where the
 * next part is placed, and it moves down by each part's height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelGeneration : MonoBehaviour
{
    public float generationDistance;

    public Level[] levels;

    private GameObject[] levelParts;

    private Transform ragdoll;

    private float nextPartAt = 24;

	IEnumerator Start ()
    {
        // A fixed seed makes the random choices of parts and items come out the same in every run,
        // as long as the calls happen in the same order.
        Random.seed = 0;

        // Clamping keeps an out-of-range level index on the first or last level instead of
        // indexing past the array.
        int newLevel = Mathf.Clamp(Utility.instance.levelToLoad, 0, levels.Length - 1);
        levelParts = levels[newLevel].parts;
        // The ragdoll is set before the first yield, so Update never reads a null reference.
        ragdoll = GameObject.Find("Bip02").transform;
        while (nextPartAt > ragdoll.position.y - generationDistance)
        {
            CreatePart();
            yield return new WaitForSeconds(1f);
        }
    }
    void Update()
    {
        if (nextPartAt > ragdoll.position.y - generationDistance)
            CreatePart();
    }

    void CreatePart()
    {
        var part = levelParts[Random.Range(0, levelParts.Length)];

        var obj = Instantiate(part, new Vector3(0, nextPartAt, 0), part.transform.rotation) as GameObject;

        LevelPart levelPart = obj.GetComponent<LevelPart>();
        levelPart.ragdoll = ragdoll;
        // The next part starts directly below this one. For example, nextPartAt 24 and height 10
        // give 14.
        nextPartAt -= levelPart.height;

        var randomValue = Random.value;
        if (levelPart.items.Length > 0 && randomValue <= levelPart.itemChance)
        {
            // The float range is truncated. With minMaxItems (1,3), this gives 1 to 3, and 4 only
            // when the maximum is hit exactly.
            var itemsCount = (int)Random.Range(levelPart.minMaxItems.x, levelPart.minMaxItems.y + 1);
            for (int i = 0; i < itemsCount; i++)
            {
                var item = levelPart.items[Random.Range(0, levelPart.items.Length)];
                var itemObj = Instantiate(item, Vector3.zero, item.transform.rotation) as GameObject;
                itemObj.transform.parent = obj.transform;
                var itemPosition = levelPart.itemPositions[Random.Range(0, levelPart.itemPositions.Count)];
                itemObj.transform.localPosition = itemPosition.transform.localPosition;
                // Removing the used spot from this instance's list stops two items in the same
                // part from landing on one position.
                levelPart.itemPositions.Remove(itemPosition);
            }
        }
    }

    [System.Serializable]
    public struct Level
    {
        public GameObject[] parts;
    }
}
