/*
 * Turns player input into the ragdoll's sideways force. Each frame it reads either device tilt or
 * the two on-screen TouchButtons, depending on the control mode stored through Serialization, and
 * writes the value times tiltPower to Ragdoll.input; tilt mode also rolls the camera.
 */
using UnityEngine;

public class RagdollInput : MonoBehaviour {
	
	public enum Controls{
		Buttons, Tilt
	}
	
	/// <summary>
	/// Awake sets the instance; the getter falls back to a scene search for callers that run before
	/// Awake.
	/// </summary>
	public static RagdollInput _instance;
	public static RagdollInput instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType(typeof(RagdollInput)) as RagdollInput;
			}
			
			return _instance;
		}
	}
	void Awake(){
		_instance = this;
	}
	
	public TouchButton left;
	public TouchButton right;
	public float tiltPower;
	
	private Ragdoll ragdoll;
	private Controls ctrl;
	private Vector3 input;
	private CameraRagdoll camera;
	private Vector3 accel;
	private float filter = 5f;
	
	// Use this for initialization
	void Start () {
		camera = Camera.main.gameObject.GetComponent<CameraRagdoll>();
		ragdoll = GameManager.instance.ragdoll;
		Setup();
	}
	
	public void Setup(){
		// Public so it can be called again after the saved mode changes; the buttons are hidden in
		// tilt mode.
		ctrl = (Controls)Serialization.GetControls();
		left.gameObject.SetActive(ctrl == Controls.Buttons);
		right.gameObject.SetActive(ctrl == Controls.Buttons);
	}
	
	// Update is called once per frame
	void Update () {
		// Keeps retrying until Ragdoll.Start has registered itself with GameManager.
		if(ragdoll == null){
            if(GameManager.instance != null){
				ragdoll = GameManager.instance.ragdoll;
			}
        }
        else{
			if(ctrl == Controls.Tilt){
				input.x = TiltInput();
				// Tilt input stays within -1 to 1, so the camera rolls at most 45 degrees, and
				// only during play.
				if(GameManager.instance.playing) camera.Rotate(Vector3.forward * -input.x * 45f);
			 }
			else if(ctrl == Controls.Buttons){
				input.x = ButtonInput();
				camera.Rotate(Vector3.zero);
			}
			
			ragdoll.input = input.x * tiltPower;
        }
	}
	
	private float TiltInput(){
		// Low-pass filter: at 60 fps, t ≈ 5/60 ≈ 0.083, so each frame moves about 8% toward the
		// raw reading; the returned value is the filtered accel.x, after capping the vector's
		// length at 1.
		accel = Vector3.Lerp(accel, Input.acceleration, filter * Time.deltaTime);
		Vector3 v = new Vector3(-accel.y, accel.x, 0.0f);
		if (v.sqrMagnitude > 1f)
			v.Normalize();
		return v.y;
	}
	
	private float ButtonInput(){
		// Left wins when both buttons are held.
		if(left.pressed){
			return -0.4f;
		}
		else if(right.pressed){
			return 0.4f;
		}
		
		return 0f;
	}
}
