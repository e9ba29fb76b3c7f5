/*
 * Draws a GUITexture's image through OnGUI rotated about a pivot, hiding the GUITexture itself.
 * After an initial delay, FixedUpdate moves the angle toward an end angle or keeps spinning when
 * looping.
 */
using UnityEngine;

public class RotateGUITex : MonoBehaviour {
	private GUITexture guiTex;
	private Texture origionalTex;
	private Rect origionalRect;
	public float startDegree = -90f;
	public float rotateDelay = 1.0f;
	public float rotateSpeed = 10.0f;
	public bool isClockwise = true;
	public Vector2 pivot;
	public float endDegree;
	public bool isLoop;

	private float currentDegree;
	private int depth;

	void Awake () {
		// The integer part of the z position becomes the GUI.depth used each OnGUI pass.
		depth = (int)transform.position.z;
		guiTex = guiTexture;
		origionalTex = guiTex.texture;
		// Converts pixelInset, which is offset from the screen centre with y pointing up, into a
		// GUI rect measured from the top-left with y pointing down.
		origionalRect = new Rect(guiTex.pixelInset.x + Screen.width / 2f, Screen.height / 2f - guiTex.pixelInset.y - guiTex.pixelInset.height, guiTex.pixelInset.width, guiTex.pixelInset.height);
		// Normalises the angles, e.g. a start of -90 becomes 270 and an end of 0 becomes 360. For
		// counter-clockwise motion with start 270 and end 360, the end becomes 0, so the angle
		// falls from 270 to 0.
		if (startDegree < 0) {
			startDegree += 360;
		}
		if (endDegree <= 0) {
			endDegree += 360;
		}
		if (!isClockwise && endDegree > startDegree) {
			endDegree -= 360;
		}
		currentDegree = startDegree;
	}

	void Start () {
		guiTexture.enabled = false;
	}
	
	void FixedUpdate () {
		if (rotateDelay <= 0) {
			if(isClockwise) {
				currentDegree += rotateSpeed * Time.fixedDeltaTime;
				if (!isLoop && currentDegree > endDegree) {
					currentDegree = endDegree;
				}
			}
			else {
				currentDegree -= rotateSpeed * Time.fixedDeltaTime;
				if (isLoop && currentDegree < 0) {
					currentDegree += 360;
				}
				if (!isLoop && currentDegree < endDegree) {
					currentDegree = endDegree;
				}
			}
		}
		else {
			rotateDelay -= Time.fixedDeltaTime;
		}
	}

	void OnGUI() {
		GUI.depth = depth;
		// The rotation is undone after drawing so later GUI calls are not rotated.
		GUIUtility.RotateAroundPivot(currentDegree, pivot + new Vector2(origionalRect.x, origionalRect.y));
		GUI.DrawTexture(origionalRect, origionalTex);
		GUIUtility.RotateAroundPivot(- currentDegree, pivot + new Vector2(origionalRect.x, origionalRect.y));
	}
}
