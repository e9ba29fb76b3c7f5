/*
 * Gives the tank a pair of saw arms that grab an enemy car. When a living car on layer 14 enters
 * the trigger, the saw is off, and 30 seconds have passed since the last deactivation, the arms
 * swing out and the target is pinned at its current offset from this car. The target gets ailment
 * 10 and loses half its max health after 0.5 seconds. OnUpdate keeps the target pinned, emits
 * sparks every 0.1 seconds and spins the blades faster, until 2.5 seconds pass or the target is
 * lost after 2 seconds. DeActivateSaw releases the target and restarts the 30-second cooldown that
 * the GUI counts down.
 */
using UnityEngine;
using System.Collections;

public class Tank0402Gadget : TankGadgetBase
{
	public Transform leftSawTransform;
	public Transform rightSawTransform;
	public Transform leftSawBladeTransform;
	public Transform rightSawBladeTransform;
	public Vector3 leftSawUnactiveRot;
	public Vector3 leftSawActiveRot;
	public Vector3 rightSawUnactiveRot;
	public Vector3 rightSawActiveRot;

	private const float sawCooldown = 30f;
	private Transform targetCar;
	private Vector3 targetLockOfset;
	/// <summary>
	/// Reset to 0 by DeActivateSaw, including the call in _Start. The first grab is therefore
	/// possible 30 seconds after start, and each later grab 30 seconds after the previous release.
	/// </summary>
	private float timeSinceLastActivateSaw;
	private bool isSawActivated;
	private float timeSinceStartActivation;
	private float activateDuration = 2.5f;
	private float timeSinceLastSpark;
	private float sparkInterval = 0.1f;
	private float sawHandLength;
	private float rotateAcceleration = 60f;
	private float maxRotateSpeed = 120f;
	private float rotateSpeed;
	private Rect sawRect;
	public Texture sawTex;
	public Texture sawGrayTex;
	private GUIStyle labelStyle;
	private int controlType;

	protected override void _Start()
	{
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f/255f, 183f/255f, 0f/255f, 1.0f);

		UpdateRects(InputManager.ControlType);
		DeActivateSaw();
		// Measured once from the blade to its arm pivot. CreateSparksAndImpactSound adds 2 to this
		// length to set its ray length.
		sawHandLength = (leftSawBladeTransform.position - leftSawTransform.position).magnitude;
	}

	void Update()
	{
		if (controlType != InputManager.ControlType)
		{
			UpdateRects(InputManager.ControlType);
		}
	}

	private void UpdateRects(int _typeController)
	{
		controlType = _typeController;
		float sawBtnWidth = Screen.width * 0.07f;
		sawRect = new Rect((Screen.width - sawBtnWidth) / (_typeController == 2 ? 4f : 2f), Screen.height - sawBtnWidth * 1.2f, sawBtnWidth, sawBtnWidth);
	}

	public override void OnUpdate(float deltaTime)
	{
		if (isSawActivated)
		{
			timeSinceStartActivation += deltaTime;
			timeSinceLastSpark += deltaTime;
			// Ends the grab after 2.5 seconds, whether or not the target is still held.
			if (timeSinceStartActivation >= activateDuration)
			{
				DeActivateSaw();
			}
			else
			{
				if (targetCar != null)
				{
					// The offset is a world-space vector captured in ActivateSaw, so the target
					// follows this car's movement but not its turning.
					targetCar.transform.position = parent.carTransform.position + targetLockOfset;
					// timeSinceLastSpark starts at sparkInterval, so the first frame of a grab
					// always makes sparks, and sparks follow every 0.1 seconds after that.
					if (timeSinceLastSpark >= sparkInterval)
					{
						timeSinceLastSpark -= sparkInterval;
						CreateSparksAndImpactSound();
					}

					// The speed ramps up at 60 per second and stops growing once it reaches 120. A
					// blade rotates 360 × speed/60 degrees per second, so at full speed it makes 2
					// turns per second.
					if (rotateSpeed < maxRotateSpeed)
					{
						rotateSpeed += deltaTime * rotateAcceleration;
					}
					float ratio = rotateSpeed / 60f;
					leftSawBladeTransform.RotateAroundLocal(Vector3.forward, 360f * ratio * deltaTime);
					rightSawBladeTransform.RotateAroundLocal(Vector3.back, 360f * ratio * deltaTime);
				}
				else if (timeSinceStartActivation > 2f)
				{
					DeActivateSaw();
				}
			}
		}

		// This counter also runs during a grab, but DeActivateSaw zeroes it, so the cooldown shown
		// on the GUI starts at the release.
		if (timeSinceLastActivateSaw < sawCooldown)
		{
			timeSinceLastActivateSaw += deltaTime;
		}
	}
	
	protected override void _OnTriggerEnter(Collider other)
	{
		// Layer 14 here matches the ray mask 16384 (bit 14) used in CreateSparksAndImpactSound.
		if (timeSinceLastActivateSaw >= sawCooldown
		    && !isSawActivated
		    && other.transform.root.gameObject.layer == 14)
		{
			if (!other.transform.root.GetComponent<Car>().IsDied)
			{
				targetCar = other.transform.root;
				ActivateSaw();
			}
		}
	}
	
	protected override void _OnTriggerExit(Collider other)
	{
		// Exits during the first second of a grab are ignored. A later exit of the grabbed car
		// frees its rigidbody and clears the target.
		if (targetCar != null
		    && timeSinceStartActivation > 1f
		    && other.transform.root == targetCar) 
		{
			targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.None;
			targetCar = null;
		}
	}

	private void ActivateSaw()
	{
		sTween.rotateTo(leftSawTransform.gameObject, 0.5f, 0f, leftSawActiveRot);
		sTween.rotateTo(rightSawTransform.gameObject, 0.5f, 0f, rightSawActiveRot);
		isSawActivated = true;
		timeSinceStartActivation = 0f;
		timeSinceLastSpark = sparkInterval;
		rotateSpeed = 0f;
		// Saved so OnUpdate can hold the target at the same world offset.
		targetLockOfset = targetCar.position - parent.carTransform.position;
		// Freezing Y and rotation keeps the target's height and orientation fixed while OnUpdate
		// moves it each frame.
		targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
		Ailment ailment = new Ailment(10);
		ailment.EffectDuration = 2f;
		targetCar.GetComponentInChildren<Car>().AddAilment(ailment);

		// Comparing squared lengths means the sound plays only within 20 units of the player car
		// (400 = 20²).
		if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 20f * 20f)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.saw, 0f, this.parent.carTransform);
		}
		
		// The damage waits 0.5 seconds, the same time as the arm tween.
		StartCoroutine(DoSawDamaging(0.5f));
	}

	private IEnumerator DoSawDamaging(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (targetCar != null)
		{
			Car targetCarScript = targetCar.GetComponentInChildren<Car>();
			if (!targetCarScript.IsDying)
			{
				// This applies only if the target is not already dying. The notification below
				// fires only when this hit is what makes it dying.
				targetCarScript.InflictDamage(targetCarScript.MaxHealth/2);
				if (targetCarScript.IsDying)
				{
					GamePresentation.staticScript.AddNotifications(targetCarScript.carName + " has been sliced in half by " + parent.carName);
				}
			}
		}
	}

	private void DeActivateSaw()
	{
		sTween.rotateTo(leftSawTransform.gameObject, 0.5f, 0f, leftSawUnactiveRot);
		sTween.rotateTo(rightSawTransform.gameObject, 0.5f, 0f, rightSawUnactiveRot);
		// Restores the target's constraints before the reference is dropped, or it would stay
		// frozen.
		if (targetCar != null)
		{
			targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.None;
		}
		targetCar = null;
		isSawActivated = false;
		timeSinceLastActivateSaw = 0f;
	}

	private void CreateSparksAndImpactSound()
	{
		int layerMask = 16384;
		bool played = false;
		RaycastHit hit;
		// Casts from 0.5 units above each arm along the car's forward, with a length of
		// sawHandLength + 2, against layer 14 only. Each hit spawns a 0.1-second spark attached to
		// that arm.
		if (Physics.Raycast(leftSawTransform.position + 0.5f * Vector3.up, parent.carTransform.forward, out hit, sawHandLength + 2f, layerMask))
		{
			GameObject sparkObj = EffectManager.ShowEffect(GraphicalEffect.Sparks, hit.point, 0.1f);
			sparkObj.transform.parent = leftSawTransform;
			played = true;
		}

		if (Physics.Raycast(rightSawTransform.position + 0.5f * Vector3.up, parent.carTransform.forward, out hit, sawHandLength + 2f, layerMask))
		{
			GameObject sparkObj = EffectManager.ShowEffect(GraphicalEffect.Sparks, hit.point, 0.1f);
			sparkObj.transform.parent = rightSawTransform;
			played = true;
		}

		// Plays the impact sound within 20 units of the player car whether or not either ray hit.
		if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 20f * 20f)
		{		
			SoundManager.PlayClipEnum(SoundClipEnum.saw_impact, 0f, this.transform);
		}
	}

	protected override void _OnGUI()
	{
		if (timeSinceLastActivateSaw >= sawCooldown)
		{
			GUI.DrawTexture(sawRect, sawTex);
		}
		else
		{
			GUI.DrawTexture(sawRect, sawGrayTex);
			// For example, 7.6 seconds after release this shows 22.
			int remainingTime = Mathf.RoundToInt(sawCooldown - timeSinceLastActivateSaw);
			ShadowAndOutline.DrawOutline(sawRect, remainingTime.ToString(), labelStyle,
			                             Color.black);
		}
	}
}
