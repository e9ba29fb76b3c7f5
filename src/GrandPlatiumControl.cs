/*
 * Tracks a two-hour (7200 second) cooldown measured from a time stored in PlayerData. Static
 * properties forward to the single instance set in Awake, so they fail until that instance exists.
 * Awake loads the remaining time. Update then either holds the state active or ticks the countdown
 * down once per second of frame time, updating the label and button through SetAcitve.
 */
using System;
using UnityEngine;

public class GrandPlatiumControl : MonoBehaviour {
	public static GrandPlatiumControl staticScript;

	private bool isActive;
	public static bool IsActive {
		get { return staticScript.isActive; }
		set { staticScript.isActive = value; }
	}
	Rect unlockWindow;
	Rect localBuyByGoldLabelRect;
	Rect localBuyByGoldRect;
	private int timeActive;
	public static int TimeActive {
		get { return staticScript.timeActive; }
		set { staticScript.timeActive = value; }
	}
	public GameObject buttonTime;
	public static GameObject ButtonTime {
		get { return staticScript.buttonTime; }
		set { staticScript.buttonTime = value; }
	}
	public UILabel timeText;
	public static UILabel TimeText {
		get { return staticScript.timeText; }
		set { staticScript.timeText = value; }
	}

	void Awake(){
		staticScript = this;
		GetTimeActive();
	}

	void GetTimeActive() {
		string s = PlayerData.GetTimeGrandPlatium();
		if (s != string.Empty) {
			// Example: a stored time from 30 min 15 s ago gives 7200 - (1800 + 15) = 5385 seconds
			// left. Two hours or more makes it active at once.
			DateTime otherTime = DateTime.Parse(s);
			TimeSpan timeDifference = DateTime.Now.Subtract(otherTime);
			if (timeDifference.TotalHours >= 2) {
				isActive = true;
				timeActive = 2*60*60;
			}  else {
				isActive = false;
				timeActive = 2*60*60 - (timeDifference.Hours * 3600 + timeDifference.Minutes * 60 + timeDifference.Seconds);
			}
				
		} else {
			isActive = false;
			timeActive = 2*60*60;

		}
	}

	// Use this for initialization
	void Start () {
		initRect();
	}
	float a = 1;
	// Update is called once per frame
	void Update () {
		if (isActive || TimeActive <= 0) {
			SetAcitve (true);
		} else {
			// a is a one-second accumulator. When the next frame would take it to zero or below,
			// it resets to 1, the remainder is discarded, and the countdown drops by one second.
			if (a - Time.deltaTime > 0) {
				a -= Time.deltaTime;
			} else {
				a = 1;
				SetAcitve (false);
			}
		}
	}

	void initRect () {
		float width = unlockWindow.width * 0.8f;
		float offsetX = (unlockWindow.width - width)/2f;
		float heightButton = width * 66f/233f;
		float offsetY = heightButton / 2f; 
		localBuyByGoldRect = new Rect(offsetX, offsetY + 1 * heightButton, width, heightButton);
		localBuyByGoldLabelRect = new Rect(width * 100f/233f, heightButton * 18f/66f, width * 114f/233f,heightButton * 34f/66f);
	}

	/// <summary>
	/// true resets the countdown to 7200 and hides the button, and Update calls it every frame once
	/// active or expired. false decrements TimeActive by one and shows it formatted.
	/// </summary>
	public static void SetAcitve(bool _isActive) {
		IsActive = _isActive;
		if (IsActive) {
			TimeActive = 2*60*60;
			TimeText.text = "Active";
			ButtonTime.gameObject.SetActive(false);
		} else {
			ButtonTime.gameObject.SetActive(true);
			TimeActive--;
			TimeText.text = Common.GetTime(TimeActive);
		}
	}
		

}
