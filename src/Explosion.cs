/*
 * Bomb that, when the ragdoll hits it, pushes the ragdoll along the line from bomb to ragdoll,
 * shakes the camera, plays a sound and effect, and can remove itself.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

	public bool destroyAfterExplosion;

	public GameObject explosionEffect;
	public AudioClip explosionAudio;
	public float explosionForce;
	public int explosionScore;
	public float screenshakeTime = 1f;
	public float screenshakeForce = 1f;

	bool exploded;
	
	void OnCollisionEnter (Collision c) {

		if (!exploded && c.gameObject.tag == "Ragdoll")
		{
			
			// Rotate so force will be pushed along the forward axis of the bomb
			Quaternion prevRot = transform.rotation;
			// LookAt briefly points forward at the ragdoll to give the push direction. The old
			// rotation is put back afterwards, so the bomb and its effect keep their own
			// orientation.
			transform.LookAt(c.gameObject.transform);
			GameManager.instance.ragdoll.Explosion(transform.forward, explosionForce, explosionScore);
			GameManager.instance.camRagdoll.Screenshake(screenshakeTime, screenshakeForce);
			transform.rotation = prevRot;
			
			// Sound
			if (explosionAudio != null)
				SoundManager.instance.PlayOneShot(explosionAudio);

			// Effect
			if (explosionEffect != null)
				Instantiate(explosionEffect, transform.position, transform.rotation);

			if (destroyAfterExplosion)
			{
				Destroy(gameObject);
				exploded = true;
			}

		}

	}
}
