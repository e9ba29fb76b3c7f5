/*
 * Gives a tank a rocket shield with a cooldown. OnRocketsHit either blocks the hit or, while the
 * shield is recharging, reports that it did not. Update advances a shared timer that hides the
 * shield meshes after blockGlobalDuration seconds and re-arms the shield at 30 seconds. An
 * on-screen icon is drawn only while the shield is ready.
 */
using UnityEngine;

public class Tank0502Gadget : TankGadgetBase
{
	public Transform[] shieldTransform;
	
	Rect globalShieldRect;
	public Texture globalShieldTex;

	int controlType;
	
	bool isActive = true;
	float blockGlobalDuration = 5;
	/// <summary>
	/// Starts at 30 so the shield is ready at once; Update only advances it while below 30.
	/// </summary>
	float timeSinceLastBlockRocket = 30;
	// Use this for initialization
	void Start () 
	{
		UpdateRects(InputManager.ControlType);
		for( int i=0;i<shieldTransform.Length;i++)
		{
			shieldTransform[i].renderer.enabled = false;
		}
	}
	
	void UpdateRects(int _typeController)
	{
		controlType = _typeController;
		float rectWidth = Screen.width*0.07f;
		// Square icon 7% of screen width near the bottom edge; x is the centre (divisor 2) or a
		// quarter position when control type is 2.
		globalShieldRect = new Rect((Screen.width - rectWidth)/((_typeController == 2)?4:2),Screen.height - (rectWidth * 1.2f),rectWidth,rectWidth);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(timeSinceLastBlockRocket < 30)
		{
			timeSinceLastBlockRocket += Time.deltaTime;
			// Shield meshes stay visible for 5 s, e.g. from a hit at t=0 until t≈5, while
			// re-arming waits until 30.
			if(timeSinceLastBlockRocket > blockGlobalDuration)
			{
				for( int i=0;i<shieldTransform.Length;i++)
				{
					shieldTransform[i].renderer.enabled = false;
				}
			}
			if( timeSinceLastBlockRocket >= 30)
			{
				isActive = true;
			}
		}
		
		if(controlType != InputManager.ControlType)
		{
			UpdateRects(InputManager.ControlType);
		}
	}
	
	public override void OnRocketsHit ()
	{
		if(isActive)
		{
			// Tells the car whether this hit is blocked; it is set false when the shield is
			// recharging.
			parent.HasBlockRockets = true;
			isActive = false;
			timeSinceLastBlockRocket = 0;
			for( int i=0;i<shieldTransform.Length;i++)
			{
				shieldTransform[i].renderer.enabled = true;
			}
			
			GameObject obj = EffectManager.ShowEffect(GraphicalEffect.Reflect,parent.carTransform.position,blockGlobalDuration);
			obj.transform.parent = parent.carTransform;
			obj.transform.forward = parent.transform.forward;
		}else
		{
			parent.HasBlockRockets = false;
		}
	}
	
	void DrawGlobalShieldIcon()
	{
		if(isActive)
		{
			GUI.DrawTexture(globalShieldRect,globalShieldTex);
		}
	}
	
	protected override void _OnGUI ()
	{		
		DrawGlobalShieldIcon();
	}
}
