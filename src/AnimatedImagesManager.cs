/*
 * Plays one frame-by-frame animation at a time through a single shared component, which is created
 * on demand. A play call loads the gift's frames, cached by enum name, resets to frame 0 and
 * starts playback. Update then advances frames on a fixed interval, and OnGUI draws the current
 * frame, optionally rotated about the rectangle's centre. A new play call replaces the current
 * one, and StopPlaying only hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedImagesManager : MonoBehaviour {
	
	private static AnimatedImagesManager staticScript;
	
	private bool isPlaying = false;
	
	private Rect currentImageRect;
	
	private Texture[] currentImages;
	private int currentImageIndex;
	private float changeImageInterval; 
	
	Dictionary<string,Texture[]> imageDict = new Dictionary<string,Texture[]>();
	
	public static Rect CurrentImageRect{
		get{return staticScript.currentImageRect;}
		set{staticScript.currentImageRect =value;}
	}
	
	
	void Awake () {
		staticScript = this;
	}
	
	// Update is called once per frame
	void Update () {
		if(isPlaying)
		{
			// Overshoot carries over: with a 0.1 s interval and a 0.15 s frame, the index advances
			// once and 0.05 s remains toward the next change.
			timeSinceLastChangeImage += Time.deltaTime;
			if(timeSinceLastChangeImage>=changeImageInterval)
			{
				timeSinceLastChangeImage = timeSinceLastChangeImage - changeImageInterval;
				currentImageIndex = currentImageIndex+1;
				// After the last frame the index returns to 0, so playback loops.
				if(currentImageIndex == currentImages.Length)
				{
					currentImageIndex = 0;	
				}
			}
		}
	}
	
	private float currentRotateAngle = 0;
	private float timeSinceLastChangeImage; 
	

	
	void OnGUI()
	{
		if(isPlaying)
		{
			GUI.depth = -1;
			// The rotation is undone right after drawing so later GUI calls are not rotated; an
			// angle of 0 skips both steps.
			if(currentRotateAngle!=0){
				GUIUtility.RotateAroundPivot(currentRotateAngle,currentImageRect.center);
			}
			GUI.DrawTexture(currentImageRect,currentImages[currentImageIndex]);
			if(currentRotateAngle!=0){
				GUIUtility.RotateAroundPivot(-currentRotateAngle,currentImageRect.center);
			}
		}
	}
	
	public static void PlayAnimatedImage(Rect _imageRect,GIFTNAMEENUM _giftName,float _changeImageInterval)
	{
		PlayAnimatedImageRotate(_imageRect, _giftName, _changeImageInterval, 0);
	}
	
	
	public static void PlayAnimatedImageRotate(Rect _imageRect,GIFTNAMEENUM _giftName,float _changeImageInterval,float rotate)
	{
		if(staticScript == null){
			GameObject go = new GameObject("AnimatedImagesManager");
			staticScript = go.AddComponent<AnimatedImagesManager>();
		}
		
		// The result is true when the frames were already cached; TryGetValue writes into
		// currentImages either way.
		bool needAdd = staticScript.imageDict.TryGetValue(_giftName.ToString(),out staticScript.currentImages);
		if(!needAdd)
		{
			staticScript.currentImages = staticScript.GetImages(_giftName);
			staticScript.imageDict.Add(_giftName.ToString(),staticScript.currentImages);
		}
		
		
		staticScript.currentImageRect = _imageRect;
		staticScript.currentImageIndex = 0;
		staticScript.isPlaying = true;
		staticScript.currentRotateAngle = rotate;
		
		staticScript.changeImageInterval = _changeImageInterval;
	}
	
	public static void StopPlaying()
	{
		staticScript.isPlaying = false;
	}
	
	private Texture[] GetImages(GIFTNAMEENUM giftName)
	{
		Object[] temp = Resources.LoadAll("Textures/GUI/Gif/"+giftName.ToString(), typeof(Texture));
		Texture[] returnImages = new Texture[temp.Length];
		for(int count=0;count<temp.Length;count++)
		{
			returnImages[count] = temp[count] as Texture;
		}
		return returnImages;
	}
}
