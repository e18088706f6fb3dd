/*
 * Scrolls a material's main texture offset by feeding accumulated time through a per-axis curve;
 * Start must run before Update and OnDestroy.
 */
using UnityEngine;


public class MaterialAnimator : MonoBehaviour
{
	public int materialId;
	public Vector2 offsetSpeed;

	public bool createMaterialCopy = true;

	private Material m;
	private float tX, tY;

	/// <summary>
	/// The default linear curve with Clamp rises to 1 and then stays there: at speed 0.5, tX
	/// reaches 1 after 2 seconds.
	/// </summary>
	public AnimationCurve curveX = new AnimationCurve(new Keyframe[] { new Keyframe(0f,0f), new Keyframe(1f,1f) });
	public WrapMode wrapModeX = WrapMode.Clamp;

	public AnimationCurve curveY = new AnimationCurve(new Keyframe[] { new Keyframe(0f,0f), new Keyframe(1f,1f) });
	public WrapMode wrapModeY = WrapMode.Clamp;

	private Vector2 originalOffset;
	private Vector2 tmp;
	
	void Start()
	{
		// materials yields a per-renderer instance; materialId must index the renderer's material
		// array.
		if (createMaterialCopy)
			m = GetComponent<MeshRenderer>().materials[materialId];
		else
			m = GetComponent<MeshRenderer>().sharedMaterials[materialId];
		originalOffset = m.mainTextureOffset;
		curveX.postWrapMode = curveX.preWrapMode = wrapModeX;
		curveY.postWrapMode = curveY.preWrapMode = wrapModeY;
		tX = tY = 0f;
	}

	void Update()
	{
		// An axis with zero speed is written as 0 each frame, not as its original offset.
		tmp.x = tmp.y = 0f;
		if (offsetSpeed.x != 0f)
		{
			tX += Time.deltaTime * offsetSpeed.x;
			tmp.x = curveX.Evaluate(tX);
		}
		if (offsetSpeed.y != 0f)
		{
			tY += Time.deltaTime * offsetSpeed.y;
			tmp.y = curveY.Evaluate(tY);
		}
		m.mainTextureOffset = tmp;
	}

	void OnDestroy()
	{
		// The shared material is restored, since edits to it persist across scenes and assets;
		// the copy is destroyed with this object.
		if (!createMaterialCopy && m != null)
		{
			m.mainTextureOffset = originalOffset;
		}
		else if (m != null)
			Destroy(m);
	}
}
