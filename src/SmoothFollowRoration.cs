/*
 * Keeps the most recently awakened instance in a static field so other code can reach it through
 * StaticSript, which can also replace it.
 */
using UnityEngine;

public class SmoothFollowRoration : MonoBehaviour {
	private static SmoothFollowRoration	staticScript;
	
	private float 	xAccelerated = 0.0f;
	private float	debtedX = 0.0f;
	
	
	void Awake()
	{
		staticScript = this;
	}
	
	public static SmoothFollowRoration	StaticSript
	{
		get
		{
			return staticScript;
		}
		set
		{
			staticScript = value;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void FixedUpdate ()
	{
	}
}
