/*
 * Turns horizontal touch swipes on mobile into calls to the _SlideLeft and _SlideRight delegates,
 * ignoring swipes that begin over a collider tagged DetectIgnoreTouch and all input while an
 * achievement is showing.
 */
using UnityEngine;

public class InputChooseManager: MonoBehaviour
{
	public delegate void SlideLeft();
	public delegate void SlideRight();
	
	private static InputChooseManager staticScript;
	
	public Camera _viewCamera;
	
	private int currentFingerID;
	private Vector2 origional;
	private Vector2 destination;
	private bool isDragging;
	
	public SlideLeft _SlideLeft;
	public SlideRight _SlideRight;

	// Use this for initialization
	void Start () {
		staticScript = this;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(AchievementHandler.IsShowingAchievement) return;
		
		switch(Application.platform){
            case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
			if(Input.touchCount > 0){
				for(int i = 0; i < Input.touchCount; i++){
					if(Input.touches[i].phase == TouchPhase.Began){
						isDragging = true;
						origional = Input.touches[i].position;
						if(DetectIgnoreSlide(origional)){
							isDragging = false;
							origional = Vector2.zero;
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Moved && isDragging){
						destination = Input.touches[i].position;
						// A swipe counts when the finger stays within 30 px vertically and passes
						// 20 px horizontally; e.g. start (100,200) and move to (125,210): dy is 10
						// and 100+20 < 125, so _SlideRight is called.
						if(Mathf.Abs(origional.y - destination.y) < 30){
							if(origional.x + 20 < destination.x){
								_SlideRight();
							}
							else if(origional.x - 20 > destination.x){
								_SlideLeft();
							}
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Ended){
						isDragging = false;
						origional = Vector2.zero;
					}
				}
			}
			break;
		}
	}
	
	private bool DetectIgnoreSlide(Vector2 _position){
		RaycastHit hit;
		// Casts from _viewCamera through the touch point; only the closest collider hit is checked
		// for the tag.
		Ray ray = _viewCamera.ScreenPointToRay(_position);
		if(Physics.Raycast(ray, out hit)){
			if(hit.collider.tag == "DetectIgnoreTouch") return true;
		}
		return false;
	}


}
