/*
 * On Start, optionally zeroes the RectTransform offsets so it fills its anchors, then deactivates
 * itself when disable is set.
 */
using UnityEngine;

public class UIStartHelper : MonoBehaviour {
	public bool resetPosition = true;
	public bool disable = true;

	private void Start() {
		if(resetPosition) {
			RectTransform rt = GetComponent<RectTransform>();
			rt.offsetMin = new Vector2(0, 0);
			rt.offsetMax = new Vector2(0, 0);
		}
		gameObject.SetActive(!disable);
	}
}
