/*
 * Gives the tank two abilities: ramming other cars, and a shield against snowballs and snow
 * globals. Ramming runs through _OnTriggerEnter, which stuns and shoves a touched car and then
 * skips that car for three seconds using invulCountdown, which CheckFillDictionary builds once
 * cars exist. The shield blocks one snow hit and then recharges for blockInterval; OnUpdate counts
 * the recharge and regrows the shield model, while a block shrinks it through TurnOfShield. _OnGUI
 * draws the icon, grayed with a countdown while isShieldOn is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tank0203Gadget : TankGadgetBase {
	
	public Transform blockShieldTransform;
	Vector3 blockShieldStartSize;
	float blockInterval = 60f;
	/// <summary>
	/// Starts at the full interval so the shield is ready at spawn; OnUpdate counts only while the
	/// value is below it.
	/// </summary>
	float timeSinceLastBlock = 60f;
	Rect globalShieldRect;
	public Texture globalShieldTex;
	public Texture globalShieldGrayTex;
	
	Dictionary<Car, float> invulCountdown;
	
	private GUIStyle labelStyle;
	private int controlType;
	
	protected override void _Start()
	{
		labelStyle = new GUIStyle(GameManager.Skin.label);
		labelStyle.normal.textColor = new Color(255f/255f, 183f/255f, 0f/255f, 1f);
		UpdateRects(InputManager.ControlType);
		StartCoroutine(CheckFillDictionary());
		
		// Captured once, so shrinking and regrowing always scale between this size and a tenth of
		// it.
		blockShieldStartSize = blockShieldTransform.localScale;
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
		globalShieldRect = new Rect((Screen.width - _sizeOfIcon)/(_typeController == 2 ? 4f : 2f), Screen.height - _sizeOfIcon*1.2f, _sizeOfIcon, _sizeOfIcon);
	}
	
	IEnumerator CheckFillDictionary()
	{
		// Polls once a second until cars exist; until then invulCountdown is null and triggers
		// against cars are ignored.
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
	
	public override void OnUpdate (float deltaTime)
	{
		if (invulCountdown != null)
		{
			foreach (KeyValuePair<Car, float> kv in invulCountdown)
			{
				Car key = kv.Key;
				float value = kv.Value;
				if (value  > 0f)
				{
					value -= deltaTime;
					invulCountdown[key] = value;
					break;
				}
			}
		}
		
		if (timeSinceLastBlock < blockInterval)
		{
			timeSinceLastBlock += deltaTime;
			if (timeSinceLastBlock >= blockInterval)
			{
				// Recharge is finished: shows the icon as ready and grows the shield model back.
				isShieldOn = true;
				StartCoroutine(TurnOnShield());
			}
		}
	}
	
	protected override void _OnTriggerEnter (Collider other)
	{
		if (other.transform.root.CompareTag("Car"))
		{
			Car otherCar = other.transform.root.GetComponent<Car>();
			// A car not present when the dictionary was built is added on first contact.
			if (invulCountdown == null) return;
			if (!invulCountdown.ContainsKey(otherCar)) invulCountdown.Add(otherCar, 0f);
			if (invulCountdown[otherCar] <= 0f)
			{
				Ailment ailment = new Ailment(1);
				ailment.EffectDuration = 3f;
				otherCar.AddAilment(ailment);
				// The push is 1000 times the vector from a point one unit ahead of this car to the
				// other car. It is not normalized, so it grows with distance.
				otherCar.carRigidbody.AddForce(1000 * (otherCar.carTransform.position - parent.carTransform.position - parent.carTransform.forward));
				SoundManager.PlayClipEnum(SoundClipEnum.cannon_hit, 0f, otherCar.carTransform);
				// Sets a three-second per-car wait before the same car can be rammed again.
				invulCountdown[otherCar] = 3f;
			}
		}
	}
	
	bool isShieldOn = true;
	public override void OnSnowBallHit ()
	{
		// Blocks only when fully recharged. A block resets the timer, which makes OnUpdate count
		// again and later reopen the shield.
		if (timeSinceLastBlock >= blockInterval)
		{
			parent.HasBlockSnowBall = true;
			timeSinceLastBlock = 0f;
			
			GameObject _effect = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
			_effect.transform.parent= parent.carTransform;
			_effect.transform.forward = parent.transform.forward;
			
			isShieldOn = false;
			StartCoroutine(TurnOfShield());
		}
		else
		{
			parent.HasBlockSnowBall = false;
		}
	}
	public override void OnSnowGlobalHit ()
	{
		if (timeSinceLastBlock >= blockInterval)
		{
			parent.HasBlockSnowGlobal = true;
			timeSinceLastBlock = 0f;
			
			GameObject _effect = EffectManager.ShowEffect(GraphicalEffect.Reflect, parent.carTransform.position, 2f);
			_effect.transform.parent= parent.carTransform;
			_effect.transform.forward = parent.transform.forward;
			
			isShieldOn = false;
			StartCoroutine(TurnOfShield());
		}
		else
		{
			parent.HasBlockSnowGlobal = false;
		}
	}
	
	IEnumerator TurnOfShield()
	{
		yield return new WaitForSeconds(2f);
		// Waits out the two-second reflect effect, shrinks the model to a tenth over 0.5 s, then
		// shifts it one unit along the car's forward; TurnOnShield shifts it back before regrowing
		// it.
		ResizeOvertime(blockShieldStartSize, blockShieldStartSize/10f, 0.5f, blockShieldTransform);
		yield return new WaitForSeconds(0.5f);
		blockShieldTransform.position += parent.carTransform.forward;
	}
	
	IEnumerator TurnOnShield()
	{
		blockShieldTransform.position -= parent.carTransform.forward;
		ResizeOvertime(blockShieldStartSize/10f,blockShieldStartSize, 0.5f, blockShieldTransform);
		yield return new WaitForSeconds(0.5f);
	}
	
	void DrawGlobalShieldIcon()
	{
		if (isShieldOn)
		{
			GUI.DrawTexture(globalShieldRect, globalShieldTex);
		}
		else
		{
			GUI.DrawTexture(globalShieldRect, globalShieldGrayTex);
			// Shows the remaining recharge rounded; for example, 42.3 s elapsed shows 18.
			ShadowAndOutline.DrawOutline(globalShieldRect, Mathf.RoundToInt(blockInterval - timeSinceLastBlock).ToString(), labelStyle, Color.black, labelStyle.normal.textColor  );
			
		}
	}
	
	protected override void _OnGUI ()
	{
		DrawGlobalShieldIcon();
	}
	
}
