/*
 * Gives the tank a saw that, once its 60-second cooldown has elapsed, grabs a living car on layer
 * 14 that touches the trigger, inflicts the car's full max health as damage and holds it in place
 * for up to activateDuration. OnUpdate runs the hold, throws sparks every sparkInterval, ends the
 * hold through DeActivateSaw, and spins the blade up while the saw is ready. Sounds and sparks
 * play only when the player's car is within 20 units. _OnGUI shows the saw icon, grayed with a
 * countdown during cooldown.
 */
using UnityEngine;

public class Tank0204Gadget : TankGadgetBase {
	
	float sawCooldown = 60;
	public Transform sawBladeTransform;
	/// <summary>
	/// Starts at zero, so the first use also waits the full cooldown.
	/// </summary>
	float timeSinceLastActivateSaw;
	bool isSawActivated = false;
	Transform targetCar;
	Vector3 targetLockOfset;
	float timeSinceStartActivation = 0f;
	float activateDuration = 1f;
	float sparkInterval = 0.1f;
	float timeSinceLastSpark = 0f;
	float rotateAcceleration = 60f;
	float maxRotateSpeed = 120f;
	float rotateSpeed = 0f;
	Rect sawRect;
	public Texture sawTex;
	public Texture sawGrayTex;
	
	private GUIStyle labelStyle;
	
	private int controlType;
	
	protected override void _Start ()
	{
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f/255f, 183f/255f, 0f/255f, 1f);
		
		UpdateRects(InputManager.ControlType);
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
		float _sizeOfIcon = Screen.width * 0.07f;
		sawRect = new Rect((Screen.width - _sizeOfIcon)/(_typeController == 2 ? 4f : 2f), Screen.height - _sizeOfIcon*1.2f, _sizeOfIcon, _sizeOfIcon);
	}
	
	public override void OnUpdate(float deltaTime)
	{
		if (isSawActivated)
		{
			timeSinceStartActivation += deltaTime;
			timeSinceLastSpark += deltaTime;
			if (timeSinceStartActivation >= activateDuration)
			{
				DeActivateSaw();
			}
			else if(targetCar != null)
			{
				// Keeps the target at the offset captured on activation, so it moves with this
				// car.
				targetCar.position = parent.carTransform.position + targetLockOfset;
				if (timeSinceLastSpark >= sparkInterval)
				{
					// Subtracting keeps the leftover time. ActivateSaw fills this timer to
					// sparkInterval, so the first spark comes on the first frame of the hold.
					timeSinceLastSpark -= sparkInterval;
					
					CreateSparksAndImpactSound();
				}
			}
			else if(timeSinceStartActivation > 2f)
			{
				DeActivateSaw();
			}
		}
		
		if (timeSinceLastActivateSaw < sawCooldown)
		{
			timeSinceLastActivateSaw += deltaTime;
			if (timeSinceLastActivateSaw >= sawCooldown)
			{
				// A squared distance under 400 means within 20 units of the player's car.
				if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 400f )
				{
					SoundManager.PlayClipEnum(SoundClipEnum.saw_loop_start);
					SoundManager.PlayClipLoop(SoundClipEnum.saw_loop, 0.18F, "Saw0204");
				}
			}
		}
		else
		{
			if (rotateSpeed < maxRotateSpeed)
			{
				rotateSpeed += deltaTime * rotateAcceleration;
			}
			// rotateSpeed is in revolutions per minute and climbs 60 per second. Dividing by 60
			// gives turns per second, so at the 120 cap the blade turns 720° per second.
			float _rpm = rotateSpeed/60f;
			sawBladeTransform.RotateAroundLocal(Vector3.right, 360f*_rpm*deltaTime);
		}
	}
	
	void CreateSparksAndImpactSound()
	{
		if ((parent.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 400f )
		{
			GameObject _sparkEffect = EffectManager.ShowEffect(GraphicalEffect.Sparks, sawBladeTransform.position, 0.1f);	
			_sparkEffect.transform.parent = parent.carTransform;
			
			SoundManager.PlayClipEnum(SoundClipEnum.saw_impact, 0f, transform);
		}
	}
	
	protected override void _OnTriggerEnter (Collider other)
	{
		// Activates only when the saw is ready, not already holding, and the touched root is on
		// layer 14 with a Car that is not dead.
		if (timeSinceLastActivateSaw >= sawCooldown && !isSawActivated && other.transform.root.gameObject.layer == 14 && !other.transform.root.GetComponent<Car>().IsDied )
		{
			targetCar = other.transform.root;
			ActivateSaw();
		}
	}
	
	protected override void _OnTriggerExit(Collider other)
	{
		if (targetCar != null && timeSinceStartActivation > 1f && other.transform.root == targetCar)
		{
			targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.None;
			targetCar = null;
		}
	}
	
	void ActivateSaw()
	{
		isSawActivated = true;
		timeSinceLastActivateSaw = 0f;
		timeSinceStartActivation = 0f;
		timeSinceLastSpark = sparkInterval;
		rotateSpeed = 0f;
		targetLockOfset = targetCar.position - parent.carTransform.position;
		// Freezing the target's rigidbody lets OnUpdate set its position directly each frame;
		// DeActivateSaw or _OnTriggerExit releases it.
		targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		
		Ailment ailment = new Ailment(10);
		ailment.EffectDuration = 2f;
		targetCar.GetComponentInChildren<Car>().AddAilment(ailment);
		
		DoSawDamaging();
	}
	
	void DeActivateSaw()
	{
		if (targetCar != null )
		{
			targetCar.GetComponentInChildren<Rigidbody>().constraints = RigidbodyConstraints.None;
		}
		targetCar = null;
		if (isSawActivated)
		{
			isSawActivated = false;
			rotateSpeed = 0f;
			SoundManager.StopLoopingClip("Saw0204");
			SoundManager.PlayClipEnum(SoundClipEnum.saw_loop_end);
		}

	}
	
	void DoSawDamaging()
	{
		if (targetCar != null)
		{
			Car car = targetCar.GetComponentInChildren<Car>();
			if (!car.IsDying )
			{
				// Damage equals the car's max health; the notification is shown only if that
				// damage left it dying.
				car.InflictDamage(car.MaxHealth);
				if (car.IsDying)
				{
					GamePresentation.staticScript.AddNotifications(car.carName + " has been sliced in quarters by " + parent.carName);
				}
			}
			
		}
	}
	
	protected override void _OnGUI ()
	{
		if (timeSinceLastActivateSaw >= sawCooldown)
		{
			GUI.DrawTexture(sawRect, sawTex);	
		}
		else
		{
			GUI.DrawTexture(sawRect, sawGrayTex);
			ShadowAndOutline.DrawOutline(sawRect, Mathf.RoundToInt(sawCooldown - timeSinceLastActivateSaw).ToString(), labelStyle, Color.black, labelStyle.normal.textColor  );
		}
	}
}
