/*
 * Collectible that, on first trigger contact, counts a coin, plays its sound, spawns its effect
 * and then destroys itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

    public GameObject effect;
    public AudioClip coinAudio;

    bool used;

	void OnTriggerEnter () {

        // used stops a second contact in the same frame, before Destroy takes effect, from
        // counting twice.
        if (!used)
        {

            used = true;

            GameManager.instance.CollectedCoin();

            if (coinAudio != null)
                SoundManager.instance.PlayOneShot(coinAudio);

            if (effect != null)
                Instantiate(effect, transform.position, Quaternion.identity);

            
        }

        Destroy(gameObject);

    }
}
