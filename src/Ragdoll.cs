/*
 * Drives a physics ragdoll made of eleven rigidbodies looked up by name in the scene. Start
 * records the pose of the whole hierarchy, caches the bodies and registers itself as
 * GameManager.instance.ragdoll. Until StartGame is called, Update snaps every transform back to
 * that pose each frame. After that, Update pushes the root body sideways by the externally written
 * input value and fades the per-part hit highlights, while FixedUpdate caps speed. HitRagdollPart
 * lights a part on the body diagram drawn in OnGUI and plays a hit sound scaled by force, and
 * Explosion overwrites every body's velocity and adds score.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ragdoll : MonoBehaviour {
	
	/// <summary>
	/// Speed limit checked against the root body only in FixedUpdate; once exceeded, every part is
	/// held to this speed.
	/// </summary>
	public float maxRagdollVelocity;
	public AudioClip[] hitSounds;
	/// <summary>
	/// Hit force that maps to full volume; SoundManager clamps the ratio to 1, so stronger hits
	/// play no louder.
	/// </summary>
	public float maxHitForceVolume;
	/// <summary>
	/// Minimum seconds between two hit sounds; hitSoundCooldownCur counts down from this value.
	/// </summary>
	public float hitSoundCooldown;
	
	/// <summary>
	/// Not read here; RagdollSelector takes these lists and toggles their entries.
	/// </summary>
	public List<GameObject> dolls;
	public List<GameObject> hats;
	
	private float hitSoundCooldownCur;
	
	/// <summary>
	/// Entries 0 to 9 are part overlays in the same order as partsNamesArr and partsRedArr; entry
	/// 10 is the full-body backdrop drawn beneath them.
	/// </summary>
	private Texture2D[] partsSpritesArr;		// Texture with the 10 parts of the body
	/// <summary>
	/// Index i here is the same part as partsRedArr[i] and partsSpritesArr[i]; HitRagdollPart
	/// matches on the exact string.
	/// </summary>
	private string[] partsNamesArr;				// Name of the bodyparts - has to be same as gameobject
	/// <summary>
	/// Entry 0 is the root "Bip02", which is used for speed checks and forces; the order differs
	/// from partsNamesArr, so indices are not interchangeable between the two arrays.
	/// </summary>
	private Rigidbody[] ragdollParts;			// Array of rigidbodies of bodyparts
	
	/// <summary>
	/// Red overlay alpha per part: set to 1 on a hit, then lowered toward 0 by Update.
	/// </summary>
	private float[] partsRedArr = new float[10]; 

	private bool killedJoints;					// Checks if joints have been killed
	
	private GameManager game;
	private float filter = 5.0f;
	/// <summary>
	/// While true, Update resets the pose every frame and skips all other work.
	/// </summary>
	private bool startPosition;
	/// <summary>
	/// Gates the input force; false before StartGame and after GameOver.
	/// </summary>
	private bool controllable;
	
	private Vector3 accel;			// for tilt
	/// <summary>
	/// Signed force per second along world x, written each frame by RagdollInput.
	/// </summary>
	public float input;

	/// <summary>
	/// Indexed by the order GetComponentsInChildren returns, so SetDefaultPosition must walk the
	/// same hierarchy in the same order.
	/// </summary>
	private Vector3[] defaultRagdollLoc;		// to reset ragdoll location on game start
	private Quaternion[] defaultRagdollOr;
	private Vector3 defaultCameraLoc;

	private void Start(){
		// Runs before any physics step moves the bodies, so the scene's authored pose is what gets
		// stored.
		GetDefaultPosition();
		startPosition = true;
		
		partsNamesArr = new string[10];
		partsNamesArr[0] = "Bip02 Head";
		partsNamesArr[1] = "Bip02 Spine";
		partsNamesArr[2] = "Bip02 L UpperArm";
		partsNamesArr[3] = "Bip02 L Forearm";
		partsNamesArr[4] = "Bip02 R UpperArm";
		partsNamesArr[5] = "Bip02 R Forearm";
		partsNamesArr[6] = "Bip02 L Thigh";
		partsNamesArr[7] = "Bip02 L Calf";
		partsNamesArr[8] = "Bip02 R Thigh";
		partsNamesArr[9] = "Bip02 R Calf";
		
		partsSpritesArr = new Texture2D[11];
		partsSpritesArr[0] = Resources.Load("ragdollTextures/head", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[1] = Resources.Load("ragdollTextures/torso", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[2] = Resources.Load("ragdollTextures/LA_a", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[3] = Resources.Load("ragdollTextures/LA_b", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[4] = Resources.Load("ragdollTextures/RA_a", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[5] = Resources.Load("ragdollTextures/RA_b", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[6] = Resources.Load("ragdollTextures/LL_a", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[7] = Resources.Load("ragdollTextures/LL_b", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[8] = Resources.Load("ragdollTextures/LR_a", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[9] = Resources.Load("ragdollTextures/LR_b", typeof(Texture2D)) as Texture2D;
		partsSpritesArr[10] = Resources.Load("ragdollTextures/full-ragdoll5", typeof(Texture2D)) as Texture2D;
		
		ragdollParts = new Rigidbody[11];	// first one is main torso
		// GameObject.Find returns null for a missing name, which makes GetComponent throw here, so
		// each bone name must exist and be unique in the scene.
		ragdollParts[0] = GameObject.Find("Bip02").GetComponent<Rigidbody>();
		ragdollParts[1] = GameObject.Find("Bip02 Head").GetComponent<Rigidbody>();
		ragdollParts[2] = GameObject.Find("Bip02 L UpperArm").GetComponent<Rigidbody>();
		ragdollParts[3] = GameObject.Find("Bip02 R UpperArm").GetComponent<Rigidbody>();
		ragdollParts[4] = GameObject.Find("Bip02 L Forearm").GetComponent<Rigidbody>();
		ragdollParts[5] = GameObject.Find("Bip02 R Forearm").GetComponent<Rigidbody>();
		ragdollParts[6] = GameObject.Find("Bip02 Spine").GetComponent<Rigidbody>();
		ragdollParts[7] = GameObject.Find("Bip02 L Thigh").GetComponent<Rigidbody>();
		ragdollParts[8] = GameObject.Find("Bip02 R Thigh").GetComponent<Rigidbody>();
		ragdollParts[9] = GameObject.Find("Bip02 L Calf").GetComponent<Rigidbody>();	
		ragdollParts[10] = GameObject.Find("Bip02 R Calf").GetComponent<Rigidbody>();	

        game = GameManager.instance;
		// RagdollInput reads this field and retries every frame while it is null, so the two Start
		// calls may run in either order.
		game.ragdoll = this;

		controllable = false;
	}

	/// <summary>
	/// true locks position and all rotation axes on all eleven bodies; false sets constraints to
	/// None, which also drops any constraints set in the editor.
	/// </summary>
	public void Freeze(bool b){
		foreach(Rigidbody r in ragdollParts){
			r.constraints = b ? RigidbodyConstraints.FreezePosition |
				RigidbodyConstraints.FreezeRotationX |
				RigidbodyConstraints.FreezeRotationY |
				RigidbodyConstraints.FreezeRotationZ
				: RigidbodyConstraints.None;
		}
	}

	public float GetVelocity(){
		return ragdollParts[0].velocity.magnitude;
	}
	
	/// <summary>
	/// Adds force to ragdoll, used only for pumping skills
	/// </summary>
	/// <param name='v'>
	/// Vector direction
	/// </param>
	/// <param name='f'>
	/// Force of "air pump"
	/// </param>
	public void AddForce(Vector3 v, float f){
		// Scaling by deltaTime makes f a per-second amount when called every frame; for example, f
		// = 500 at 50 fps adds 10 per call.
		ragdollParts[0].AddForce(v * f * Time.deltaTime);
	}
	
	// Update is called once per frame
	private void Update () {
		// The cooldown keeps running even while the start pose is being held.
		if(hitSoundCooldownCur>0){
			hitSoundCooldownCur -= Time.deltaTime;
		}

		if(startPosition){
			SetDefaultPosition(); 
			return;
		}

		for(int i=0; i<partsRedArr.Length; i++){
			if(partsRedArr[i] > 0){
				// Linear fade at 1 per second, so a fresh hit (1) disappears after about one
				// second.
				partsRedArr[i] -= Time.deltaTime * 1;
				if(partsRedArr[i] < 0) partsRedArr[i] = 0;
			}
		}
		
		if(controllable && input != 0f){
			// Only the root body is pushed, and only along world x.
			ragdollParts[0].AddForce(Vector3.right * input * Time.deltaTime);
		}
	}

	/// <summary>
	/// Clamp ragdoll velocity - we don't want it to go too fast
	/// </summary>
	private void FixedUpdate(){
		// Only the root's speed is tested. When it is over the limit, each part keeps its own
		// direction but gets exactly the cap as speed; a part at rest stays at rest because a
		// normalized zero vector is zero.
		if(ragdollParts[0].velocity.magnitude > maxRagdollVelocity){
			for(int i = 0; i<ragdollParts.Length; i++){
				ragdollParts[i].velocity = ragdollParts[i].velocity.normalized * maxRagdollVelocity;
			}
		}
	}

	/// <summary>
	/// Starts the game. Sets postion and controllable flags.
	/// </summary>
	public void StartGame(){
		// Clearing startPosition ends the per-frame pose reset, so physics takes over from the
		// stored pose.
		controllable = true;
		startPosition = false;
	}

	/// <summary>
	/// Games the over. Disables control over ragdoll.
	/// </summary>
	public void GameOver(){
		controllable = false;
	}

	/// <summary>
	/// Continue this instance. Should be called when player continues game after GameOver.
	/// </summary>
	public void Continue(){
		controllable = true;
	}

	/// <summary>
	/// Hits the ragdoll part.
	/// </summary>
	/// <param name='p'>
	/// name of the part that was hit.
	/// </param>
	public void HitRagdollPart(string p, float hitForce){
		// Linear search by name; an unknown name changes nothing, and only the first match is
		// handled.
		for(int i=0; i<partsNamesArr.Length; i++){
			if(partsNamesArr[i] == p){
				partsRedArr[i] = 1;
				// The highlight is set on every hit, but a sound needs the cooldown elapsed,
				// game.playing, and a force of at least 1 after truncation.
				if(hitSoundCooldownCur <= 0 && game.playing && (int)hitForce > 0){
					hitSoundCooldownCur = hitSoundCooldown;
					hitForce = Mathf.RoundToInt(hitForce);
					// Every 5.5 units of force picks the next clip, capped at the last one; for
					// example, hitForce 12.4 rounds to 12, and 12 / 5.5 = 2.18 gives clip 2.
					int hitSoundKey = Mathf.Clamp((int)(hitForce / 5.5f), 0, hitSounds.Length - 1);
					// For example, 12 / 20 = 0.6 volume; ratios above 1 are clamped by
					// SoundManager.
					float soundVolume = hitForce / maxHitForceVolume;
					SoundManager.instance.PlayOneShot(hitSounds[hitSoundKey], soundVolume);
				}
				return;
			}
		}
	}
	
	void OnGUI(){
		// Hidden when not playing or when paused with timeScale 0.
		if(game.playing && Time.timeScale != 0){
			// A square whose side is 20% of the screen width, centred horizontally and resting on
			// the bottom edge; on a 1000×600 screen it is (400, 400, 200, 200).
			var rect = new Rect(Screen.width * 0.4f, Screen.height - Screen.width * 0.2f, Screen.width * 0.2f, Screen.width * 0.2f);
			GUI.DrawTexture(rect, partsSpritesArr[10], ScaleMode.ScaleToFit, true, 0f);
			for(int i=0; i<partsRedArr.Length; i++){
				if(partsRedArr[i]>0){
					// The red tint's alpha follows the part's fade value, so the overlay dims as
					// the highlight decays.
					GUI.color = new Color(1, 0, 0, partsRedArr[i]);
					GUI.DrawTexture(rect, partsSpritesArr[i], ScaleMode.ScaleToFit, true, 0f);
				}
			}
		}
	}
	
	public void Explosion(Vector3 dir, float force, int score){
		// Zeroing z keeps the blast in the x-y plane. A purely z direction normalizes to zero and
		// stops all parts.
		dir.z = 0f;
		for(int i = 0; i<ragdollParts.Length; i++){
			// Every part gets the same velocity, replacing its current motion.
			ragdollParts[i].velocity = dir.normalized * force;
		}
        // Score is added whatever the force or direction.
        game.AddScore(score);
	}
	
	/// <summary>
	/// Calulated tilt input value
	/// </summary>
	private float TiltInput(){
		accel = Vector3.Lerp(accel, Input.acceleration, filter * Time.deltaTime);
		Vector3 v = new Vector3(-accel.y, accel.x, 0.0f);
		if (v.sqrMagnitude > 1f)
			v.Normalize();
		return v.y;
	}
	
	/// <summary>
	/// Gets the default position to help reset ragdoll postion on game start.
	/// </summary>
	private void GetDefaultPosition(){
		// Covers every active Transform under this object's root, the root included, not only the
		// eleven bones.
		Transform[] childrens = transform.root.gameObject.GetComponentsInChildren<Transform>();
		defaultRagdollLoc = new Vector3[childrens.Length];
		defaultRagdollOr = new Quaternion[childrens.Length];
		int count = 0;
		foreach (Transform t in childrens){
			defaultRagdollLoc[count] = t.transform.position;
			defaultRagdollOr[count] = t.transform.rotation;
			count++;
		}
	}
	
	private void SetDefaultPosition(){
		Transform[] childrens = transform.root.gameObject.GetComponentsInChildren<Transform>();
		int count = 0;
		foreach (Transform t in childrens){
			// Transforms are matched by index; any found beyond the stored count are left where
			// they are.
			if(count < defaultRagdollLoc.Length){
				t.transform.position = defaultRagdollLoc[count];
				t.transform.rotation = defaultRagdollOr[count];
			}
			count++;
		}
		// Zeroing velocity on each held frame keeps gravity from building up momentum that would
		// carry over when StartGame releases the pose.
		GameObject.Find("Bip02").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 Head").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 L UpperArm").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 R UpperArm").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 L Forearm").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 R Forearm").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 Spine").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 L Thigh").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 R Thigh").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 L Calf").GetComponent<Rigidbody>().velocity = Vector3.zero;
		GameObject.Find("Bip02 R Calf").GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
	
	/// <summary>
	/// Kills the joints - usually first time player moves left or right
	/// </summary>
	private void KillJoints(){
		if(killedJoints) return;
		killedJoints = true;
		
		GameObject.Find("Bip02 Head").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 L UpperArm").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 R UpperArm").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 L Forearm").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 R Forearm").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 Spine").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 L Thigh").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 R Thigh").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 L Calf").GetComponent<CharacterJoint>().breakForce = 0f;
		GameObject.Find("Bip02 R Calf").GetComponent<CharacterJoint>().breakForce = 0f;
		
		Transform torso = GameObject.Find("Bip02 Spine").transform;
		
		GameObject.Find("Bip02 Head").transform.LookAt(torso);
		GameObject.Find("Bip02 Head").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 Head").transform.forward * 10f;
		
		GameObject.Find("Bip02 L UpperArm").transform.LookAt(torso);
		GameObject.Find("Bip02 L UpperArm").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 L UpperArm").transform.forward * 10f;
		
		GameObject.Find("Bip02 R UpperArm").transform.LookAt(torso);
		GameObject.Find("Bip02 R UpperArm").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 R UpperArm").transform.forward * 10f;
		
		GameObject.Find("Bip02 L Forearm").transform.LookAt(torso);
		GameObject.Find("Bip02 L Forearm").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 L Forearm").transform.forward * 10f;
		
		GameObject.Find("Bip02 R Forearm").transform.LookAt(torso);
		GameObject.Find("Bip02 R Forearm").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 R Forearm").transform.forward * 10f;
		
		GameObject.Find("Bip02 L Thigh").transform.LookAt(torso);
		GameObject.Find("Bip02 L Thigh").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 L Thigh").transform.forward * 10f;
		
		GameObject.Find("Bip02 R Thigh").transform.LookAt(torso);
		GameObject.Find("Bip02 R Thigh").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 R Thigh").transform.forward * 10f;
		
		GameObject.Find("Bip02 L Calf").transform.LookAt(torso);
		GameObject.Find("Bip02 L Calf").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 L Calf").transform.forward * 10f;
		
		GameObject.Find("Bip02 R Calf").transform.LookAt(torso);
		GameObject.Find("Bip02 R Calf").GetComponent<Rigidbody>().velocity = GameObject.Find("Bip02 R Calf").transform.forward * 10f;
	}
}
