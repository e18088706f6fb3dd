using UnityEngine;

/// <summary>
/// Plays the named clip when a collider from another hierarchy enters the trigger.
/// </summary>
public class TriggerAnimation : MonoBehaviour {
	public Animation animationComponent;
	public string animationName;
	public WrapMode wrapMode;
	public bool destroyScriptAfter = false;
	
	private void OnTriggerEnter(Collider c) {
		if(animationComponent == null) animationComponent = GetComponent<Animation>();
		// Colliders that share this object's root are ignored, so a body does not set off its own
		// animation.
		if(c.transform.root != transform.root) {
			animationComponent[animationName].wrapMode = wrapMode;
			animationComponent.Play(animationName);
			// With destroyScriptAfter set, this component is removed once it has played.
			if(destroyScriptAfter) Destroy(this);
		}
	}
}
