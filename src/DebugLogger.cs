/*
 * Shows up to ten short-lived messages down the right edge of the screen and keeps the last 100 in
 * a history list. Log appends an entry with a lifetime that Update counts down, and OnGUI draws
 * the live entries. The History button pauses the game (time scale 0) and shows a scrolling
 * history until Close resumes it. Log is ignored until Awake has run and after StopLogging.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugLogger : MonoBehaviour {
	
	private static DebugLogger staticScript;
	
	private List<string> debugContent = new List<string>();
	private List<float> debugDuration = new List<float>();
	
	private static bool boxLog = false;
	private bool isStoppedLogging = false;
	private static List<string> historyLogs = new List<string>();
	
	public GUISkin skin;
	public Texture bg;
	
	// Use this for initialization
	void Awake () {
		staticScript = this;
		historyLogs.Clear();
	}
	
	void Start () {
		for(int count=0;count<10;count++)
		{
			// Ten slots, each a tenth of the screen tall, fill the right 30% of the width from the
			// top.
			debugRects[count] = new Rect(Screen.width*0.7f,count*Screen.height*0.1f,Screen.width*0.3f,Screen.height*0.1f);
			Log("Start"+count,5);
		}
	}
	
	
	void Update () {
		// Walking backwards lets RemoveAt drop expired entries without skipping the next one, and
		// both lists stay index-aligned.
		for(int count=debugDuration.Count-1;count>=0;count--)
		{
			debugDuration[count] -= Time.deltaTime;
			if(debugDuration[count]<=0)
			{
				debugDuration.RemoveAt(count);
				debugContent.RemoveAt(count);
			}
		}
	}
	
	public static void Log(string content, float duration)
	{
		if (staticScript == null)
			return;
		
		if(staticScript.isStoppedLogging)
		{
			return;
		}
		
		// When ten entries are shown, the newest one (index 9) is dropped to make room for the
		// incoming one.
		if(staticScript.debugContent.Count >= 10)
		{
			staticScript.debugContent.RemoveAt(9);
			staticScript.debugDuration.RemoveAt(9);
		}
		
		staticScript.debugContent.Add(content);
		staticScript.debugDuration.Add(duration);
		
		historyLogs.Add(content+"\n");
		if(historyLogs.Count>100)
		{
			historyLogs.RemoveAt(0);
		}
	}
	
	public static void StopLogging()
	{
		staticScript.isStoppedLogging = true;
	}
	
	public Vector2 scrollPosition = Vector2.zero;
	Rect[] debugRects = new Rect[10];
	void OnGUI()
	{
		if(!boxLog)
		{
			Time.timeScale = 1;
			for(int count=0;count< Mathf.Min(10,debugContent.Count);count++)
			{
				GUI.Label(debugRects[count],debugContent[count]);
			}
		
			if(GUI.Button(new Rect(Screen.width*0.8f,Screen.height*0.5f,Screen.width*0.2f,Screen.height*0.1f),"History"))
			{
				Log("Pressed history",0.1f);
				boxLog = true;
			}
		}else
		{
			Time.timeScale = 0;
			GUI.Box(new Rect(0,0,Screen.width,Screen.height),string.Empty);
			int viewWidth = Screen.width; // width innerRect
			int viewHeight = 1000; // height innerRect
			scrollPosition = GUI.BeginScrollView(new Rect(0, 0, Screen.width, Screen.height),scrollPosition,new Rect(0, 0, viewWidth-10, viewHeight));
			GUILayout.BeginVertical();
			for(int count=0;count<historyLogs.Count;count++)
			{
				GUILayout.Label(historyLogs[count]);
			}
			GUILayout.EndVertical();
			GUI.EndScrollView();
			
			
			if(GUI.Button(new Rect(Screen.width*0.9f,0,Screen.width*0.1f,Screen.height*0.1f),"Close"))
			{
				boxLog = false;
			}
		}
	}
}
