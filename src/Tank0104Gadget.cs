/*
 * Gives the tank a shield that blocks any one hit and then recharges for 15 seconds, plus an
 * upgrade gun that breathes fire. Update advances the recharge timer and re-enables the shield.
 * _OnGUI shows the icon, grayed with a seconds countdown while recharging. OnLaunchGun shows the
 * gun model and starts a coroutine that punches its scale for two seconds before spawning the fire
 * effects.
 */
using UnityEngine;
using System.Collections;
public class Tank0104Gadget : TankGadgetBase {
	
	
	bool isActive = true;
	/// <summary>
	/// Starts at the full 15 s so the shield is ready at spawn; Update only counts while the value
	/// is below 15.
	/// </summary>
	float timeSinceLastBlockRocket = 15f;
	Rect globalShieldRect;
	public Texture globalShieldTex;
	public Texture globalShieldGrayTex;
	public Transform gunTransform;
	
	private GUIStyle labelStyle;
	private int controlType;
	
	void Start()
	{
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f/255f, 183f/255f, 0f/255f, 1f);
		UpdateRects(InputManager.ControlType);
		gunTransform.gameObject.SetActive(false);
	}
	
	private void UpdateRects(int _typeController)
	{
		controlType = _typeController;
		float _sizeOfIcon = Screen.width * 0.05f;
		globalShieldRect = new Rect((Screen.width - _sizeOfIcon)/(_typeController == 2 ? 4f : 2f), Screen.height - _sizeOfIcon*1.2f, _sizeOfIcon, _sizeOfIcon);
	}
	
	void Update()
	{
		if (timeSinceLastBlockRocket < 15f)
		{
			timeSinceLastBlockRocket += Time.deltaTime;
			if (timeSinceLastBlockRocket >= 15f)
			{
				isActive = true;
			}
		}
		
		if (controlType != InputManager.ControlType)
		{
			UpdateRects(InputManager.ControlType);
		}
	}
					
	
	public override void OnAnythingHit (out bool isBlocked)
	{
		if (isActive)
		{
			isBlocked = true;
			isActive = false;
			timeSinceLastBlockRocket = 0f;
			
			GameObject _effect = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
			_effect.transform.parent= parent.carTransform;
			_effect.transform.forward = parent.transform.forward;
		}
		else
		{
			isBlocked = false;
		}
	}
	
	void DrawGlobalShieldIcon()
	{
		if (isActive)
		{
			GUI.DrawTexture(globalShieldRect, globalShieldTex);
		}
		else
		{
			GUI.DrawTexture(globalShieldRect, globalShieldGrayTex);
			// Shows the remaining seconds rounded; for example, 6.4 s after a block it shows 9.
			ShadowAndOutline.DrawOutline(globalShieldRect, Mathf.RoundToInt(15-timeSinceLastBlockRocket).ToString(), labelStyle, Color.black, labelStyle.normal.textColor  );
		}
	}
	
	protected override void _OnGUI ()
	{
		DrawGlobalShieldIcon();
	}

	public override void OnActivated (TankGadgetBase.GadgetType gadgetNumber, BaseAmmunition ammunition)
	{
		if (gadgetNumber == TankGadgetBase.GadgetType.UpgradeGun)
		{
			// Hides the gun model when the upgrade gun gadget is activated; OnLaunchGun shows it
			// again.
			gunTransform.gameObject.SetActive(false);	
		}
	}
	
	public override void OnLaunchGun ()
	{
		gunTransform.gameObject.SetActive(true);
		StartCoroutine(IEOnLaunchGun());
	}
	
	IEnumerator IEOnLaunchGun()
	{
		Hashtable hash = new Hashtable();
		hash.Add("x", 5f);
		hash.Add("y", 5f);
		hash.Add("z", 0f);
		hash.Add("time", 2f);
		iTween.PunchScale(gunTransform.gameObject, hash);
		yield return new WaitForSeconds(2f);
		
		// Both effects live 15 s and are parented to the car so they follow it. The breath object
		// is placed 0.7 ahead and 0.4 up and yawed 270° locally.
		GameObject fireBreathrObj = EffectManager.ShowEffect(GraphicalEffect.FireBreath, parent.carTransform.position + parent.carTransform.forward * 0.7f  + parent.carTransform.up*0.4f, 15f);
		GameObject fireBreathFxObj = EffectManager.ShowEffect(GraphicalEffect.FireBreathFX, gunTransform.position + gunTransform.up*1.5f, 15f);
		fireBreathFxObj.transform.parent = parent.carTransform;
		fireBreathFxObj.transform.forward = parent.carTransform.forward;
		fireBreathrObj.transform.parent = parent.carTransform;
		fireBreathrObj.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
		FireBreath _fireBreathScript = fireBreathrObj.GetComponent<FireBreath>();
		// The fire breath script is given the owning car.
		_fireBreathScript.Init(parent);
	}

	public override bool HaveUpgradeGun()
	{
		return true;
	}
}
