/*
 * On impact with anything not tagged Ragdoll or Wall, adds score and reports this object's name
 * and impact speed to the ragdoll.
 */
using UnityEngine;

public class CollisionScore : MonoBehaviour {

	public int score;

	void OnCollisionEnter (Collision c) {

        if (c.gameObject.tag != "Ragdoll" && c.gameObject.tag != "Wall")
        {
            GameManager.instance.AddScore(score);
            GameManager.instance.ragdoll.HitRagdollPart(gameObject.name, c.relativeVelocity.magnitude);
        }
	
	}

}
