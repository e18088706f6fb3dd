/*
 * Destroys the part once it is farther than ten times its height above or below the ragdoll.
 * Update does nothing until LevelGeneration assigns the ragdoll.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPart : MonoBehaviour
{
    public float height;

    public Transform ragdoll;

    [HideInInspector]
    private float destructionDistance = 100;

    public List<GameObject> itemPositions;

    public float itemChance = 0;

    public Vector2 minMaxItems = new Vector2(0,0);

    public GameObject[] items;

    void Awake()
    {
        // The distance comes from the part's height, so a height of 12 gives 120.
        destructionDistance = height * 10;
    }

    void Update()
    {
        if (ragdoll == null)
            return;

        var distance = transform.position.y - ragdoll.position.y;
        if (distance > destructionDistance || distance < -destructionDistance)
            Destroy(gameObject);
    }
}
