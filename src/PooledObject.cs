/*
 * Names an object's pool stack and counts its despawns.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour {
	public string pool;
	[HideInInspector] public int despawns;
}
