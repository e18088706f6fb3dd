/*
 * Moves the walls to the ragdoll's height every frame while leaving x and z unchanged.
 */
using UnityEngine;

public class LevelWalls : MonoBehaviour
{
    private Transform ragdoll;

    void Start()
    {
        ragdoll = GameObject.Find("Bip02").transform;
    }

    void Update()
    {
        Vector3 pos = transform.position;
        pos.y = ragdoll.position.y;
        transform.position = pos;
    }
}
