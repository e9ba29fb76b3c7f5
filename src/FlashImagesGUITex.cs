/*
 * Blinks the attached GUITexture by toggling its enabled flag every time seconds, counted down in
 * FixedUpdate.
 */
using UnityEngine;

public class FlashImagesGUITex : MonoBehaviour {
	
	private GUITexture guiTex;
	private Texture origionalTex;
	
	private Rect origionalRect;

	public float time = 1f;
	private float changeTextCountdown=1f;
	private int depth;
	
	// Use this for initialization
	void Awake ()
	{
		depth = (int)this.transform.position.z;
		changeTextCountdown = time;
		
		guiTex = this.guiTexture;
		origionalTex = guiTex.texture;
		origionalRect = new Rect(guiTex.pixelInset.x + Screen.width/2f,Screen.height/2f-guiTex.pixelInset.y-guiTex.pixelInset.height,guiTex.pixelInset.width,guiTex.pixelInset.height);
	}
	
	void FixedUpdate()
	{
		if(changeTextCountdown>0)
		{
			changeTextCountdown -= Time.deltaTime;
			// The countdown restarts at time after each toggle; with time at 0 or less it never
			// restarts, so blinking stops.
			if(changeTextCountdown <= 0)
			{
				guiTex.enabled = !guiTex.enabled;
				changeTextCountdown = time;
			}
		}
	}
}
