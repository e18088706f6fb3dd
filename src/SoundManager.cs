/*
 * Singleton that plays clips as overlapping one-shots through the AudioSource on its own
 * GameObject.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager _instance;
	public static SoundManager instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<SoundManager>();
			}
			
			return _instance;
		}
	}
	void Awake(){
		_instance = this;
	}
	
	private AudioSource audioS;
	// Use this for initialization
	void Start () {
		audioS = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void PlayOneShot(AudioClip a, float volume){
		// Volume is clamped to 0–1, so callers may pass raw ratios such as Ragdoll's force-based
		// volume.
		audioS.PlayOneShot(a, Mathf.Clamp(volume, 0f,1f));
	}
	
	public void PlayOneShot(AudioClip a){
		audioS.PlayOneShot(a);
	}
}
