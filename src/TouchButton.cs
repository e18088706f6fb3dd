/*
 * On-screen touch button drawn with IMGUI. Start turns screen-fraction settings into pixel rects,
 * and Update sets pressed whenever any current touch lies inside the touch area, which
 * RagdollInput polls.
 */
using UnityEngine;

public class TouchButton : MonoBehaviour {
	private Rect r;
	
	public Texture2D textureButton;
	public Vector2 positionTexture;
	public float sizeTexture=0.1f;
	
	
	public bool drawTouchArea;
	public Vector2 positionTouchArea;
	public Vector2 sizeTouchArea=new Vector2(0.1f,0.1f);
	
	private Rect rectTexture;
	private Rect rectTouchArea;
	
	
	public bool pressed = false;
	
	
	// Use this for initialization
	void Start () {
		// Width is sizeTexture times the screen width, and height keeps the texture's aspect
		// ratio; for example, 0.1 of 1000 px is 100 px wide, so a 64×128 texture gets 200 px of
		// height.
		float sizeMY=Screen.width*sizeTexture/textureButton.width*textureButton.height;
		float sizeMX=Screen.width*sizeTexture;
		float sizeMXb=positionTexture.x*Screen.width;
		float sizeMYb=positionTexture.y*Screen.height;
		
		rectTexture= new Rect(sizeMXb,sizeMYb,sizeMX,sizeMY);
		
		
		
		sizeMY=Screen.height*sizeTouchArea.y;
		sizeMX=Screen.width*sizeTouchArea.x;
		sizeMXb=positionTouchArea.x*Screen.width;
		sizeMYb=positionTouchArea.y*Screen.height-sizeMY;
		
		// The touch area's top edge is at positionTouchArea.y times the screen height, and it
		// extends downward.
		rectTouchArea= new Rect(sizeMXb,positionTouchArea.y*Screen.height,sizeMX,sizeMY);
	}
	
	void Setup(){
	}
	
	// Update is called once per frame
	void Update () {
		// Reset every frame so pressed reflects only touches present in this frame.
		pressed = false;
		
		foreach (Touch touch in Input.touches) {
			var tv2 = touch.position;
			// Touch y counts from the bottom, while GUI rects count from the top, so y is flipped
			// before the test.
			tv2.y=Screen.height-touch.position.y;
			if(Contains(tv2, rectTouchArea)) {
				pressed = true;
			}
		}
	}
	
	void OnGUI (){
		if (GameManager.instance.playing && Time.timeScale != 0){
			if(drawTouchArea){
				GUI.Box(rectTouchArea, string.Empty);
			}
			
			GUI.DrawTexture(rectTexture,textureButton);
		}
	}
	
	bool Contains(Vector2 v, Rect r){
		// Comparisons are strict, so a touch exactly on an edge does not count.
		return v.x > r.x && v.x < r.x + r.width &&
			   v.y > r.y  && v.y < r.y + r.height;
	}
}
