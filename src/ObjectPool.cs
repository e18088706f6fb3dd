/*
 * Recycles GameObjects through stacks keyed by PooledObject.pool. Despawn deactivates and pushes
 * pooled objects and destroys any others. Spawn pops an object for the prefab's key, or
 * instantiates a copy when that stack is empty or absent. Awake sets the static instance and the
 * dictionary, so it must run before either call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {
	public static ObjectPool instance;
	public Dictionary<string, Stack<GameObject>> pool;
	
	private void Awake() {
		instance = this;
		pool = new Dictionary<string, Stack<GameObject>>();
	}
	
	public GameObject Spawn(GameObject g) {
		PooledObject po = g.GetComponent<PooledObject>();
		if(po != null && pool.ContainsKey(po.pool) && pool[po.pool].Count > 0) {
			GameObject go = pool[po.pool].Pop();
			go.SetActive(true);
			// Reused objects are reset to the origin; the overload below then applies the caller's
			// pose.
			go.transform.position = Vector3.zero;
			go.transform.rotation = Quaternion.identity;
			return go;
		} else{
			return Instantiate(g) as GameObject;
		}
	}

	public GameObject Spawn(GameObject g, Vector3 pos, Quaternion rot) {
		GameObject go = Spawn(g);
		go.transform.position = pos;
		go.transform.rotation = rot;
		return go;
	}

	public void Despawn(GameObject g) {
		PooledObject po = g.GetComponent<PooledObject>();
		if(po != null) {
			if(!pool.ContainsKey(po.pool)) pool.Add(po.pool, new Stack<GameObject>());
			g.SetActive(false);
			// Bumping the counter lets a pending timed despawn see that this object was already
			// returned.
			po.despawns++;
			pool[po.pool].Push(g);
		} else {
			Destroy(g);
		}
	}
	
	public void Despawn(GameObject g, float t) {
		StartCoroutine(DespawnAfterTimer(g, t));
	}
	/// <summary>
	/// Skips objects that were destroyed or already despawned during the wait, even when they were
	/// spawned again since, so the same object is never pushed twice.
	/// </summary>
	private IEnumerator DespawnAfterTimer(GameObject g, float t) {
		PooledObject po = g.GetComponent<PooledObject>();
		int despawns = po != null ? po.despawns : 0;
		yield return new WaitForSeconds(t);
		if(g != null && g.activeSelf && (po == null || po.despawns == despawns)) Despawn(g);
	}
}
