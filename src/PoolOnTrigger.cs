/*
 * Hands anything entering this trigger to the shared pool's Despawn.
 */
using UnityEngine;

public class PoolOnTrigger : MonoBehaviour {
	private void OnTriggerEnter(Collider c) {
		ObjectPool.instance.Despawn(c.gameObject);
	}
}
