/*
 * Drives a follow camera for the ragdoll: each LateUpdate it resets a fixed tilt, widens the field
 * of view with ragdoll speed, eases sideways toward the target, and adds optional screenshake and
 * a roll offset. Screenshake and Rotate only store goals and timers that LateUpdate then uses
 * frame by frame. GameManager.StartGame enables this component and fills ragdoll, which LateUpdate
 * reads every frame.
 */
using UnityEngine;

public class CameraRagdoll : MonoBehaviour {
	
	public Transform target;
	public Vector3 offset;

	public Vector2 minMaxFov;
	public float fovChangeSpeed;

	private float shakeTimer;
	private float shakeForce;

	public float smooth = 2.5f;

	private Camera cam;
	
	[HideInInspector]
	public Ragdoll ragdoll;

	public ScreenshakeType screenshakeType;

	public Vector3 rotation = new Vector3(20, 0, 0);

	public enum ScreenshakeType
	{
		Random,
		Smooth
	}

	private Vector3 curOffset;
	private Vector3 offsetGoal;

	// Z axis rotation
	private Vector3 offsetRotation = Vector3.zero;
	private Vector3 offsetRotationCurrent = Vector3.zero;

	public Color[] backgroundColorLevels;

	/// <summary>
	/// Reads the Camera directly because cam is only cached in Start. The clamp keeps the index
	/// valid, so with four colors a levelToLoad of 6 uses the fourth color.
	/// </summary>
	private void Awake()
	{

		// SET BACKGROUND BY LEVEL

		GetComponent<Camera>().backgroundColor = backgroundColorLevels[Mathf.Clamp(Utility.instance.levelToLoad, 0, backgroundColorLevels.Length - 1)];
	}

	void Start () {
	
		cam = GetComponent<Camera>();

	}

	void LateUpdate () {

		// Fix the camera rotation
		transform.rotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);

		// Change FOV based on ragdoll velocity
		float fovGoal = Mathf.Lerp(minMaxFov.x, minMaxFov.y, ragdoll.GetVelocity() / ragdoll.maxRagdollVelocity);
		// Lerp clamps the speed ratio to 0..1. With minMaxFov (60, 80), half of maxRagdollVelocity
		// aims at 70 and anything faster aims at 80. The view then moves toward that goal at
		// fovChangeSpeed degrees per second.
		cam.fieldOfView = Mathf.MoveTowards(cam.fieldOfView, fovGoal, Time.deltaTime * fovChangeSpeed);

		// Screenshake timer
		shakeTimer -= Time.deltaTime;

		// New camera position
		Vector3 pos = Vector3.zero;

		// X, Y and Z camera position
		pos.x = Mathf.Lerp(transform.position.x, target.position.x, Time.deltaTime * smooth);
		// X eases toward the target by smooth times deltaTime each frame, while Y follows exactly
		// at offset.y.
		pos.y = target.position.y + offset.y;
		// Z is the absolute offset.z, not a distance from the target.
		pos.z = offset.z;

		//Cameras follow the ragdoll
		if (shakeTimer > 0)
		{
			if (screenshakeType == ScreenshakeType.Random)
			{
				// The jitter scales with the remaining shakeTimer, so it fades linearly; with
				// force 1 and one second left it reaches at most 0.1 units per axis.
				transform.position = pos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * shakeForce * 0.1f * shakeTimer;
			}
			else if (screenshakeType == ScreenshakeType.Smooth)
			{
				curOffset = Vector3.MoveTowards(curOffset, offsetGoal, Time.deltaTime * shakeForce);
				// A new goal is drawn only once the previous one is reached. It is scaled by the
				// remaining time, so the swings shrink as the shake ends.
				if (curOffset == offsetGoal) offsetGoal = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * shakeTimer;
				transform.position = pos + curOffset;
			}
		}
		else
		{
			transform.position = pos;
		}

		// Rotate camera by offsetRotation
		offsetRotationCurrent = Vector3.MoveTowards(offsetRotationCurrent, offsetRotation, Time.deltaTime * 90);
		// The roll eases toward its goal at 90 degrees per second. Rotation is reset at the start
		// of every frame, so this roll sits on top of it and does not pile up.
		transform.eulerAngles += offsetRotationCurrent;

	}

	/// <summary>
	/// d is the shake length in seconds and f its strength. A new call replaces any shake already
	/// in progress.
	/// </summary>
	public void Screenshake(float d, float f)
	{
		shakeTimer = d;
		shakeForce = f;
	}

	/// <summary>
	/// Only sets the goal, which LateUpdate eases toward; Vector3.zero returns the camera to its
	/// base tilt.
	/// </summary>
	public void Rotate(Vector3 angles)
	{
		offsetRotation = angles;
	}

}
