/*
 * A stationary ammunition that holds two land mines. It never flies, cannot be reflected and needs
 * no target. The object is hidden as soon as either mine has activated, or when a car other than
 * the shooter touches it. On that touch, the car is first passed to both mines through
 * OnReachedTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fuses : BaseAmmunition {
	private Transform myTransform;
	public LandMine landMineLeft;
	public LandMine landMineRight;
	
	public override void Init () {
		this.myTransform = this.transform;
		base.Init ();
		
		this.HasVerticalMovement = false;
		this.IsRequireTargetObject = false;
		this.StartedFlying = false;
		this.cantBeReflected = true;
	}
	
	protected override void _Update (float _deltaTime) {
		if (this.landMineLeft.hadActived || this.landMineRight.hadActived) {
			EffectManager.HideImmediately (this.gameObject);
		}
	}
	
	protected override void ReachTargetAnimate (Car hittedTarget) {
		// The shooter's own contact is ignored, so laying the fuses does not set them off.
		if (hittedTarget == this.Shooter) {
			return;
		}
				
		List<Car> listAllCar = new List<Car>();
		listAllCar.Add (GameModel.PlayerCar);
		listAllCar.AddRange (GameModel.AICars);
		listAllCar.Remove (this.Shooter);
		
		this.landMineLeft.OnReachedTarget (hittedTarget); 
		this.landMineRight.OnReachedTarget (hittedTarget);
		
		EffectManager.HideImmediately (this.gameObject); 
	}
}
