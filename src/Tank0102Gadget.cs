/*
 * Gives the tank two abilities: a nitro that flies the car along the track, and a shield that can
 * block up to three global hits. OnNitroActivation freezes the rigidbody, builds a list of
 * checkpoint positions and starts automatic control. OnUpdate then moves the transform each frame
 * through Flying until flyDuration ends, and switches the nitro effects off half a second earlier.
 * OnGlobalHit starts a timed block that OnUpdate ends after blockGlobalDuration, and _OnGUI draws
 * the remaining block count once the game has started.
 */
using UnityEngine;
using System.Collections.Generic;
public class Tank0102Gadget : TankGadgetBase
{

	public GameObject[] nitroObj;
	
	private GUIStyle labelStyle;
	private int controlType;
	
	List<Vector3> flyingPath;
	bool isAutomaticControl;
	bool isNitroFiring;
	/// <summary>
	/// Flight lasts 2.5 s, but the ailment, camera zoom, frozen constraints and particles end at
	/// 2.0 s, so for the last half second Flying still moves the car while physics is unfrozen.
	/// </summary>
	float flyDuration = 2.5f;
	float timeSinceStartFlying = 0f;
	Vector3 targetFlyPoint;
	Vector3 flyDirection;
	float flySpeed = 50f;
	
	bool isSpeedCamera;
	List<ParticleSystem> allParticleSystems = new List<ParticleSystem>();
	
	/// <summary>
	/// Block uses left for the life of this component; this class only ever decrements it.
	/// </summary>
	int numberOfBlockTimesLeft = 3;
	bool isBlockingGlobal = false;
	float blockGlobalDuration = 5f;
	float timeSinceStartBlocking = 0f;
	
	Rect globalShieldRect, globalShieldNumberRect;
	public Texture globalShieldTex;
	
	protected override void _Start()
	{
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f/255f, 183f/255f, 0f/255f, 1f);
	
		foreach (GameObject go in nitroObj)
		{
			allParticleSystems.AddRange(go.GetComponentsInChildren<ParticleSystem>());
		}
		foreach (ParticleSystem ps in allParticleSystems)
		{
			ps.enableEmission = false;
		}
		
		UpdateRects(InputManager.ControlType);
	}
	
	private void UpdateRects(int _typeController)
	{
		controlType = _typeController;
		float _sizeOfIcon = Screen.width * 0.05f;
		// The icon is 5% of screen width and is centred, or placed at a quarter width when the
		// control type is 2. For example, on a screen 1000 px wide the size is 50, x is 475 (or
		// 237.5) and y is the screen height minus 60.
		globalShieldRect = new Rect((Screen.width - _sizeOfIcon)/(_typeController == 2 ? 4f : 2f), Screen.height - _sizeOfIcon*1.2f, _sizeOfIcon, _sizeOfIcon);
		globalShieldNumberRect = new Rect(globalShieldRect.x+globalShieldRect.width, globalShieldRect.y, globalShieldRect.width, globalShieldRect.height);
	}
	
	public override void OnNitroActivation (out bool shouldOverrideNitroEffect)
	{
		shouldOverrideNitroEffect = true;
		if (parent.ownerSide == 0)
		{
			CameraControl.SmoothChangeFOV(80f);
			isSpeedCamera = true;
		}
		isNitroFiring = true;
		Ailment ailment = new Ailment(10);
		ailment.EffectDuration = flyDuration - 0.5f;
		parent.AddAilment(ailment);
		// Freezing all constraints keeps physics from fighting the position writes in Flying until
		// DisableFlyingNitro releases them.
		parent.carRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		CalculateFlyingPath();
		isAutomaticControl = true;
		timeSinceStartFlying = 0f;
		SetFlyTarget();
		
		if (parent.ownerSide == 0)
		{
			GameObject _effect = EffectManager.ShowEffect(GraphicalEffect.SpeedBoostFX, parent.carTransform.position + Vector3.up, flyDuration);
			_effect.transform.parent = parent.carTransform;
			_effect.transform.forward = parent.carTransform.forward;
		}
		
		foreach (ParticleSystem ps in allParticleSystems )
		{
			ps.enableEmission = true;
		}
	}
	
	void CalculateFlyingPath()
	{
		flyingPath = new List<Vector3>();
		// The path starts two checkpoints ahead: the first point added is the checkpoint after the
		// car's next one, and each point is lifted one unit up.
		Checkpoint currentCP = parent.CheckPointTranform.GetNextCheckPoint();
		for (int i = 0; i < 40; i++)
		{
			Checkpoint nextCP = currentCP.GetNextCheckPoint();
			flyingPath.Add(nextCP.transform.position + Vector3.up);
			Debug.DrawLine(currentCP.transform.position, nextCP.transform.position);
			currentCP = nextCP;
		}
	}
	
	void SetFlyTarget()
	{
		targetFlyPoint = flyingPath[0];
		flyDirection = (targetFlyPoint - parent.carTransform.position).normalized;
		// Removes the consumed point, so each call advances one step along the path.
		flyingPath.RemoveAt(0);
	}
	
	public override void OnUpdate (float deltaTime)
	{
		if (isAutomaticControl)
		{
			Flying(deltaTime);
			timeSinceStartFlying += deltaTime;
			if (timeSinceStartFlying >= flyDuration)
			{
				isAutomaticControl = false;
			}
			
			if (timeSinceStartFlying >= (flyDuration-0.5f) && isNitroFiring)
			{
				isNitroFiring = false;
				isSpeedCamera = false;
				DisableFlyingNitro();
			}
		}
		
		if (isBlockingGlobal)
		{
			timeSinceStartBlocking += deltaTime;
			if (timeSinceStartBlocking > blockGlobalDuration)
			{
				DisableGlobalShield();
			}
		}
	
		if (controlType != InputManager.ControlType)
		{
			UpdateRects(InputManager.ControlType);
		}
	}
	
	void DisableFlyingNitro()
	{
		if (parent.ownerSide == 0)
		{
			isSpeedCamera = false;
			CameraControl.SmoothChangeFOV(60f);
		}
		parent.carRigidbody.constraints = RigidbodyConstraints.None;
		foreach (ParticleSystem ps in allParticleSystems )
		{
			ps.enableEmission = false;
		}
	}
	
	void Flying(float deltaTime)
	{
		Debug.DrawLine(parent.carTransform.position, targetFlyPoint, Color.yellow);
		Debug.DrawRay(parent.carTransform.position, flySpeed * deltaTime * flyDirection, Color.red);
		
		// Switches target when it is closer than one frame's step, with both sides compared
		// squared; at 60 fps the step is 50/60 ≈ 0.83 units. The new direction is set before the
		// move, so this frame's move already heads to the next point.
		if ((targetFlyPoint - parent.carTransform.position).sqrMagnitude < (flySpeed*deltaTime*flyDirection).sqrMagnitude )
		{
			SetFlyTarget();
		}
		
		parent.carTransform.position += flySpeed * deltaTime * flyDirection;
		Utility.DampedRotate(5f, flyDirection, parent.gameObject);
	}
	
	public override void OnGlobalHit (out bool isBlocked)
	{
		// Only one block runs at a time: a hit during an active block is reported as not blocked
		// and uses nothing.
		if (numberOfBlockTimesLeft > 0 && !isBlockingGlobal)
		{
			parent.HasBlockGlobalAbility = true;
			isBlockingGlobal = true;
			timeSinceStartBlocking = 0f;
			
			numberOfBlockTimesLeft--;
			
			GameObject _effect = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, blockGlobalDuration);
			_effect.transform.parent= parent.carTransform;
			_effect.transform.forward = parent.transform.forward;
			
			isBlocked = true;
		}
		else
		{
			isBlocked = false;
		}
	}
	
	void DisableGlobalShield()
	{
		isBlockingGlobal = false;
		parent.HasBlockGlobalAbility = false;
	}
	
	void DrawGlobalShieldIcon()
	{
		if (numberOfBlockTimesLeft > 0 )
		{
			GUI.DrawTexture(globalShieldRect, globalShieldTex);
			ShadowAndOutline.DrawOutline(globalShieldNumberRect, "x"+numberOfBlockTimesLeft, labelStyle, Color.black, labelStyle.normal.textColor, 1f  );
		}
	}
	
	protected override void _OnGUI ()
	{
		if (GameModel.IsGameStarted)
		{
			DrawGlobalShieldIcon();
		}
	}
}
