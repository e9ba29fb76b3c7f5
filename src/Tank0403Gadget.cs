/*
 * Replaces the tank's nitro with an automatic flight along the track and adds a ramming shield at
 * the back. On nitro, the car's rigidbody Y and rotation are frozen and the car is moved directly
 * at 50 units per second through points 1 unit above the next 40 checkpoints for 3.5 seconds. The
 * particles, camera FOV and constraints are restored after 3 seconds. Any car entering the back
 * trigger loses half its max health and is then immune to this shield for 5 seconds, tracked per
 * car in invulCountdown. Each hit also shows sparks and heats the shield texture for 2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tank0403Gadget : TankGadgetBase
{
	/// <summary>
	/// The path is consumed from the front by SetFlyTarget, one point per leg.
	/// </summary>
	private List<Vector3> flyingPath;
	private bool isAutomaticControl;
	private bool isNitroFiring;

	private float timeSinceStartFlying;
	private Vector3 targetFlyPoint;
	private Vector3 flyDirection;

	public GameObject[] nitroObj;

	private float flyDuration = 3.5f;
	private float flySpeed = 50f;
	private float totalRotateDegree = 120f;
	private bool isSpeedCamera;
	private float rotatedDegree;

	public Transform backShieldTransform;
	/// <summary>
	/// Holds the seconds left before each car can be damaged again. OnUpdate counts these down, and
	/// hits set them to 5.
	/// </summary>
	private Dictionary<Car, float> invulCountdown;
	public Transform sparkTransform;

	public Texture heatedTexture;
	private Texture normalTexture;

	private List<ParticleSystem> allParticleSystems = new List<ParticleSystem>();

	protected override void _Start()
	{
		foreach (GameObject eachObj in nitroObj)
		{
			allParticleSystems.AddRange(eachObj.GetComponentsInChildren<ParticleSystem>());
		}
		foreach (ParticleSystem particle in allParticleSystems)
		{
			particle.enableEmission = false;
		}
		StartCoroutine(CheckFillDictionary());

		// Saves the shield's starting texture so HeatShield can restore it.
		normalTexture = backShieldTransform.GetComponentInChildren<Renderer>().material.mainTexture;
	}

	private IEnumerator CheckFillDictionary()
	{
		// Polls once a second until the car list is filled, then builds the table once, leaving
		// out this car.
		while (GameModel.AllCars.Count == 0)
		{
			yield return new WaitForSeconds(1f);
		}
		invulCountdown = new Dictionary<Car, float>();

		for (int i = 0; i < GameModel.AllCars.Count; i++)
		{
			if (GameModel.AllCars[i] != parent)
			{
				invulCountdown.Add(GameModel.AllCars[i], 0f);
			}
		}
	}

	public override void OnNitroActivation(out bool shouldOverrideNitroEffect)
	{
		shouldOverrideNitroEffect = true;
		rotatedDegree = 0f;
		if (parent.ownerSide == 0)
		{
			CameraControl.SmoothChangeFOV(80f);
			isSpeedCamera = true;
		}
		isNitroFiring = true;

		Ailment ailment = new Ailment(10);
		// The ailment ends 0.5 seconds before the flight, at the same moment OnUpdate turns the
		// nitro particles off.
		ailment.EffectDuration = flyDuration - 0.5f;
		parent.AddAilment(ailment);
		parent.carRigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
		CalculateFlyingPath();
		isAutomaticControl = true;
		timeSinceStartFlying = 0f;
		SetFlyTarget();
		if (parent.ownerSide == 0)
		{
			GameObject _speedBoostFX = EffectManager.ShowEffect(GraphicalEffect.SpeedBoostFX, parent.carTransform.position + Vector3.up, flyDuration);
			_speedBoostFX.transform.parent = parent.carTransform;
			_speedBoostFX.transform.forward = parent.carTransform.forward;
		}

		foreach (ParticleSystem particle in allParticleSystems)
		{
			particle.enableEmission = true;
		}
	}

	private void CalculateFlyingPath()
	{
		flyingPath = new List<Vector3>();
		// The loop adds the checkpoint after this one first, so the path starts two checkpoints
		// ahead of the car's current checkpoint.
		Checkpoint checkpoint = parent.CheckPointTranform.GetNextCheckPoint();
		// 40 points are taken. At 50 units per second for 3.5 seconds the car covers about 175
		// units.
		for (int i = 0; i < 40; i++)
		{
			Checkpoint nextCheckpoint = checkpoint.GetNextCheckPoint();
			flyingPath.Add(nextCheckpoint.transform.position + Vector3.up);
			Debug.DrawLine(checkpoint.transform.position, nextCheckpoint.transform.position);
			checkpoint = nextCheckpoint;
		}
	}

	private void SetFlyTarget()
	{
		targetFlyPoint = flyingPath[0];
		// The direction is fixed for the whole leg and is only recomputed when the next point
		// becomes the target.
		flyDirection = (targetFlyPoint - parent.carTransform.position).normalized;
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
			// At 3 seconds the constraints and effects are released, but Flying keeps moving the
			// transform until 3.5 seconds.
			if (timeSinceStartFlying >= flyDuration - 0.5f
			    && isNitroFiring)
			{
				isNitroFiring = false;
				isSpeedCamera = false;
				DisableFlyingNitro();
			}
		}

		if (invulCountdown != null)
		{
			// Iterates over a copy of the keys because values are written back during the loop.
			foreach (Car c in new List<Car>(invulCountdown.Keys))
			{
				float t = invulCountdown[c];
				// A timer can end slightly below 0, for example 0.01 − 0.016 = −0.006. Any value
				// at or below 0 counts as ready.
				if (t > 0f)
				{
					t -= deltaTime;
					invulCountdown[c] = t;
				}
			}
		}
	}

	private void DisableFlyingNitro()
	{
		if (parent.ownerSide == 0)
		{
			isSpeedCamera = false;
			CameraControl.SmoothChangeFOV(60f);
		}

		parent.carRigidbody.constraints = RigidbodyConstraints.None;
		foreach (ParticleSystem particle in allParticleSystems)
		{
			particle.enableEmission = false;
		}
	}

	private void Flying(float deltaTime)
	{
		Debug.DrawLine(parent.carTransform.position, this.targetFlyPoint, Color.yellow);
		Debug.DrawRay(parent.carTransform.position, this.flySpeed * deltaTime * this.flyDirection, Color.red);
		// Moves on to the next point once the remaining distance is shorter than one frame's step.
		// At a deltaTime of 0.02 this is within 1 unit, with both sides compared as squares.
		if ((targetFlyPoint - parent.carTransform.position).sqrMagnitude < (flySpeed * deltaTime * flyDirection).sqrMagnitude)
		{
			SetFlyTarget();
		}

		parent.carTransform.position += flySpeed * deltaTime * flyDirection;
		Utility.DampedRotate(5f, flyDirection, parent.gameObject);
	}

	protected override void _OnTriggerEnter(Collider other)
	{
		if (other.transform.root.CompareTag("Car"))
		{
			Car tc = other.transform.root.GetComponent<Car>();
			// A car not present when the dictionary was built is added on first contact.
			if (invulCountdown == null) return;
			// A car is hit only if it is not dying and its immunity has run out. Each hit resets
			// that car's immunity to 5 seconds.
			if (!invulCountdown.ContainsKey(tc)) invulCountdown.Add(tc, 0f);
			if (!tc.IsDying && invulCountdown[tc] <= 0f)
			{
				tc.InflictDamage(tc.MaxHealth/2);
				invulCountdown[tc] = 5f;
				CreateSparksAndImpactSound(sparkTransform.position);
				StartCoroutine(HeatShield());

				if (tc.IsDying)
				{
					GamePresentation.staticScript.AddNotifications(tc.carName + " Perished while trying to kiss " + parent.carName);
					// The 50 gold and the notification are given only when this hit leaves the car
					// dying.
					parent.RewardGold(50);
				}
			}
		}
	}

	/// <summary>
	/// Lets the back-shield detector child pass its trigger contacts into the same damage logic.
	/// </summary>
	public void DetectBackImpact(Collider other)
	{
		_OnTriggerEnter(other);
	}

	private void CreateSparksAndImpactSound(Vector3 sparkPos)
	{
		GameObject sparkObj = EffectManager.ShowEffect(GraphicalEffect.Sparks, sparkPos, 5f);
		// Points the 5-second spark against sparkTransform's forward and attaches it so it moves
		// with the shield.
		sparkObj.transform.forward = -sparkTransform.forward;
		sparkObj.transform.parent = sparkTransform;

		if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 20f * 20f)
		{		
			SoundManager.PlayClipEnum(SoundClipEnum.pierce_metal, 0f, this.transform);
		}
	}

	private IEnumerator HeatShield()
	{
		// Shows the heated texture for 2 seconds, then puts back the texture saved in _Start.
		backShieldTransform.GetComponentInChildren<Renderer>().material.mainTexture = heatedTexture;
		yield return new WaitForSeconds(2f);
		backShieldTransform.GetComponentInChildren<Renderer>().material.mainTexture = normalTexture;
	}
}
