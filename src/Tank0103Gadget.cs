/*
 * Makes the tank catch ammunition fired by other cars and turn it into a random item, and
 * regenerates 2 health every 10 seconds.
 */
using UnityEngine;
public class Tank0103Gadget : TankGadgetBase {
	
	float timeSinceLastRegen = 0f;
	float regenInterval = 10f;
	float regenPerTick = 2f;
	
	public override bool HaveBlockDropAmmo ()
	{
		return true;
	}
	
	public override void OnActivated (GadgetType gadgetNumber, BaseAmmunition ammunition)
	{
		if (ammunition.Shooter != parent)
		{
			EffectManager.HideImmediately(ammunition.gameObject);
			parent.GainItem(ModifierBoxType.random, null);
		}
	}
	
	public override void OnUpdate (float deltaTime)
	{
		timeSinceLastRegen += deltaTime;
		if (timeSinceLastRegen >= regenInterval)
		{
			parent.CurrentHealth += regenPerTick;
			// Subtracting keeps the overshoot, so the regen timing does not drift.
			timeSinceLastRegen -= regenInterval;
		}
	}
}
