/*
 * Ice breath flies for one second, and each car it touches during that flight is counted once.
 * affectedCarList, rebuilt in Init, stops a car's frozen sound and skill effect from repeating.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceBreath : BaseAmmunition {
	private List<Car> affectedCarList = new List<Car> ();
	
	public override void Init () {
		this.FlyDuration = 1.0f;
		base.Init ();
		this.affectedCarList = new List<Car> ();
	}
	
	protected override void ReachTargetAnimate (Car hittedTarget) {
		if (!this.affectedCarList.Contains (hittedTarget)) {
			// The sound plays only within 50 units of the player car.
			if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500.0f) {
				SoundManager.PlayClipEnum (SoundClipEnum.frozen, 0.0f, hittedTarget.carTransform);
			}
			
			this.affectedCarList.Add (hittedTarget);
		}
	}
	
	protected override void HitTarget (Car hittedTarget) {
		if (!this.affectedCarList.Contains (hittedTarget)) {
			this.SourceSkill.OnHitEffect (hittedTarget, this);
		}
	}
}
