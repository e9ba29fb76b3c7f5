using UnityEngine;

/// <summary>
/// Draws the GUITexture's image through OnGUI, optionally rotated about pivot. The GUITexture
/// itself is hidden in Start.
/// </summary>
public class GUITexManager : MonoBehaviour {
	
	private GUITexture guiTex;
	private Texture origionalTex;
	
	private Rect origionalRect;

	public Vector2 pivot;
	public float rotateDelay = 1f;
	public float rotateSpeed = 10;
	public float startDegree = -90;
	public float endDegree;
	
	public bool isClockwise = true;
	public bool isLoop = false;
	
	private float currentDegree;
	public bool haveRotate = false;
	private int depth;
	
	// Use this for initialization
	void Awake ()
	{
		// GUI.depth is set to minus z, so objects with a higher z draw on top.
		depth = (int)this.transform.position.z;
		if(this.guiTexture!=null)
		{
			guiTex = this.guiTexture;
			origionalTex = guiTex.texture;
			// On 800x600, an inset of (-50,-25,100,50) gives the rect (350,275,100,50).
			origionalRect = new Rect(guiTex.pixelInset.x + Screen.width/2f,Screen.height/2f-guiTex.pixelInset.y-guiTex.pixelInset.height,guiTex.pixelInset.width,guiTex.pixelInset.height);
		}
		
		
		// Angles are normalised into 0–360. A start of -90 becomes 270, and an end of 0 becomes
		// 360. A counter-clockwise end above the start is then moved 360 lower.
		if(startDegree < 0)
			startDegree += 360;
		if(endDegree <= 0)
			endDegree +=360;
		if(isClockwise == false && endDegree > startDegree)
			endDegree -= 360;
		currentDegree = startDegree;
	}
	
	// Use this for initialization
	void Start ()
	{
		this.guiTexture.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(rotateDelay <= 0)
		{
			if(isClockwise)
			{
				currentDegree += rotateSpeed * Time.fixedDeltaTime;
				if(isLoop == false && currentDegree > endDegree)
				{
					currentDegree = endDegree;	
				}
			}else
			{
				currentDegree -= rotateSpeed * Time.fixedDeltaTime;
				// When looping, counter-clockwise rotation wraps below 0 back into the 0–360 range
				// before the end check.
				if(isLoop && currentDegree < 0)
				{
					currentDegree += 360;
				}
				if(isLoop == false && currentDegree < endDegree)
				{
					currentDegree = endDegree;	
				}
			}
			
		}else
		{
			rotateDelay -= Time.fixedDeltaTime;
		}
	}
	
	void OnGUI()
	{
		GUI.depth = 0-depth;
		if(haveRotate == false)
		{
			GUI.DrawTexture(origionalRect,origionalTex);
		}else
		{
			// pivot is an offset from the rect's top-left corner. The rotation is undone after the
			// draw.
			GUIUtility.RotateAroundPivot(currentDegree,pivot+new Vector2(origionalRect.x,origionalRect.y));
			GUI.DrawTexture(origionalRect,origionalTex);
			GUIUtility.RotateAroundPivot(-currentDegree,pivot+new Vector2(origionalRect.x,origionalRect.y));
		}
	}
}
