/*
 * Adds a flame-breathing gun and a countdown for block-drop ammo to the tank. The gun object
 * starts hidden and uses the loaded texture for set (4,1) when it is available. OnLaunchGun shows
 * the gun, punches its scale for 2 seconds, and then spawns two 15-second fire-breath effects
 * attached to the car, handing the car to the FireBreath script. Activating the UpgradeGun gadget
 * hides the gun again, and activating BlockDrop refills the countdown to 40.
 */
using UnityEngine;
using System.Collections;

public class Tank0401Gadget : TankGadgetBase
{
	public Transform shieldTransform;
	public Transform gunTransform;

	/// <summary>
	/// The value that ResetCountdownAffectGadget and Start copy into the inherited coundownAffect
	/// counter.
	/// </summary>
	private float _coundownAffect = 40f;

	void Start()
	{
		this.coundownAffect = this._coundownAffect;
		this.gunTransform.gameObject.SetActive(false);
		if (TankTextureManager.IsTextureLoaded(4,1)) {
			this.gunTransform.renderer.material.mainTexture = TankTextureManager.tankTexture[4][1];
		}
	}

	public override void OnActivated(TankGadgetBase.GadgetType gadgetNumber, BaseAmmunition ammunition)
	{
		if (gadgetNumber == TankGadgetBase.GadgetType.BlockDrop) {
			Debug.LogError("Thuc hien hieu ung");
			ResetCountdownAffectGadget();
		}
		if (gadgetNumber == TankGadgetBase.GadgetType.UpgradeGun) {
			gunTransform.gameObject.SetActive(false);
		}
	}

	public override bool HaveBlockDropAmmo ()
	{
		// Reports block-drop ammo as ready only once the inherited counter has reached 0 or below.
		if (this.coundownAffect <= 0)
			return true;
		return false;
	}

	public override void ResetCountdownAffectGadget()
	{
		this.coundownAffect = this._coundownAffect;
	}

	public override void OnLaunchGun ()
	{
		this.gunTransform.gameObject.SetActive(true);
		StartCoroutine(IEOnLaunchGun ());
	}

	private IEnumerator IEOnLaunchGun()
	{
		Hashtable hash = new Hashtable();
		hash.Add("x", 5f);
		hash.Add("y", 5f);
		hash.Add("z", 0f);
		hash.Add("time", 2f);
		// Punches the gun's scale by (5,5,0) over 2 seconds, and the wait below lasts the same
		// time, so the flames start when the punch ends.
		iTween.PunchScale(this.gunTransform.gameObject, hash);
		yield return new WaitForSeconds(2f);
		// The breath effect appears 0.7 units ahead of the car and 0.4 units above it. The second
		// effect appears 1.5 units along the gun's up axis. Both are given a 15-second duration.
		GameObject fireBreathrObj = EffectManager.ShowEffect(GraphicalEffect.FireBreath, this.parent.carTransform.position + this.parent.carTransform.forward * 0.7f + this.parent.carTransform.up * 0.4f, 15f);
		GameObject fireBreathFxObj = EffectManager.ShowEffect(GraphicalEffect.FireBreathFX, this.gunTransform.position + this.gunTransform.up * 1.5f, 15f);
		// Parenting to the car makes both effects follow it, and setting the forward vector and
		// the local 270-degree Y turn aligns them with the car's heading.
		fireBreathFxObj.transform.parent = this.parent.carTransform;
		fireBreathFxObj.transform.forward = this.parent.carTransform.forward;
		fireBreathrObj.transform.parent = this.parent.carTransform;
		fireBreathrObj.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
		FireBreath _fireBreathScript = fireBreathrObj.GetComponent<FireBreath>();
		_fireBreathScript.Init(this.parent);
	}

	public override bool HaveUpgradeGun ()
	{
		return true;
	}
}
