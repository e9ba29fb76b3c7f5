/*
 * Slides textures from one screen rectangle to another over a set time, with each moving image
 * held at one index across seven parallel lists. FixedUpdate moves each image, marks it complete
 * and fires the callback when its time runs out, then removes completed entries from every list.
 * OnGUI draws the images still moving. The static entry points need a scene instance whose Awake
 * has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovedImagesManager : MonoBehaviour {
	
	private static MovedImagesManager staticScript;
	
	private GamePresentation.CallBackComplete _callBack;
	
	private List<Texture> imageShowList = new List<Texture>();
	
	private List<Rect> imageShowRect = new List<Rect>();
	
	private List<Rect> imageShowFromRect = new List<Rect>();
	
	private List<Rect> imageShowToRect = new List<Rect>();
	
	private List<float> imageMoveCountdownTime = new List<float>();
	
	private List<float> imageMoveCompleteTime = new List<float>();
	
	private List<bool> completeImageList = new List<bool>();
	
	void Awake () {
		staticScript = this;
	}
	
	void FixedUpdate()
	{
		for(int count=imageMoveCountdownTime.Count-1;count>=0;count--)
		{
			if(imageMoveCountdownTime[count]>0)
			{
				Rect temp = imageShowRect[count];
				imageMoveCountdownTime[count]-=Time.deltaTime;
				// Only x and y are interpolated, so the size stays that of the start rect; with 2
				// s total and 0.5 s left, t is 0.75.
				temp.x = Mathf.Lerp(imageShowFromRect[count].x,imageShowToRect[count].x,(1-imageMoveCountdownTime[count]/imageMoveCompleteTime[count]));
				temp.y = Mathf.Lerp(imageShowFromRect[count].y,imageShowToRect[count].y,(1-imageMoveCountdownTime[count]/imageMoveCompleteTime[count]));
				imageShowRect[count] = temp;
				if(imageMoveCountdownTime[count]<=0)
				{
					completeImageList[count] = true;
					// Only one callback is kept and each play call overwrites it, so any finishing
					// image fires the most recently passed callback, or none.
					if(_callBack!=null){
						_callBack();
					}
				}
			}
		}
		
		for(int count=completeImageList.Count-1;count>=0;count--)
		{
			if(completeImageList[count])
			{
				imageShowList.RemoveAt(count);
				imageShowRect.RemoveAt(count);
				imageShowFromRect.RemoveAt(count);
				imageShowToRect.RemoveAt(count);
				imageMoveCountdownTime.RemoveAt(count);
				imageMoveCompleteTime.RemoveAt(count);
				completeImageList.RemoveAt(count);
			}
		}
	}

	void OnGUI()
	{
		GUI.depth = -1;
		for(int count=imageShowRect.Count-1;count>=0;count--)
		{
			if(!completeImageList[count])
			{
				GUI.DrawTexture(imageShowRect[count],imageShowList[count]);
			}
		}
	}
	
	void PlayMoveImage(Texture _imageMove,Rect _imageFromRect,Rect _imageToRect,float _imageMoveCountdown,GamePresentation.CallBackComplete _callBackComplete)
	{
		imageShowFromRect.Add(_imageFromRect);
		imageShowToRect.Add(_imageToRect);
		imageMoveCompleteTime.Add(_imageMoveCountdown);
		// A duration of 0 or less is never counted down, so that image stays at its start rect and
		// is never removed.
		imageMoveCountdownTime.Add(_imageMoveCountdown);
		imageShowList.Add(_imageMove);
		completeImageList.Add(false);
		imageShowRect.Add(_imageFromRect);
		_callBack = _callBackComplete;
	}
	
	public static void PlayMoveImages(Texture _imageMove,Rect _imageFromRect,Rect _imageToRect,float _imageMoveCountdown)
	{
		staticScript.PlayMoveImage(_imageMove, _imageFromRect, _imageToRect, _imageMoveCountdown,null);
	}
	
	public static void PlayMoveImages(Texture _imageMove,Rect _imageFromRect,Rect _imageToRect,float _imageMoveCountdown,GamePresentation.CallBackComplete _callBackComplete)
	{
		staticScript.PlayMoveImage(_imageMove, _imageFromRect, _imageToRect, _imageMoveCountdown,_callBackComplete);
	}
}
