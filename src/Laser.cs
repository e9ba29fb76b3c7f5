/*
 * A laser that burns each car it touches. affectedCarList records the cars already burned, so the
 * effect is parented only once per Init. StartFly needs a hit point when a target object is
 * required; otherwise the laser hides after 0.2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Laser : BaseAmmunition
{
	List<Car> affectedCarList = new List<Car>();

	public override void Init(){
		affectedCarList = new List<Car>();
		hittedCharacters.Clear();
	}

	protected override void ReachTargetAnimate(Car hittedTarget)
	{
		if(!affectedCarList.Contains(hittedTarget)){
			GameObject hitEffectPerfab = EffectManager.ShowEffect(GraphicalEffect.LazeBurn, hittedTarget.carTransform.position + .5f * Vector3.up, 10f);
			hitEffectPerfab.transform.parent = hittedTarget.carTransform;
			affectedCarList.Add(hittedTarget);
		}
	}
	
	protected override void HitTarget(Car hittedTarget){
		if (!affectedCarList.Contains(hittedTarget))
		{
			SourceSkill.OnHitEffect(hittedTarget, this);
		}
	}

	protected override void StartFly()
	{
		hittedCharacters.Clear();
		if (IsRequireTargetObject)
		{
			if (targetHitPoint != null)
			{
				// Nudges the laser one unit forward along its facing before flight begins.
				transform.position += transform.forward;
				StartedFlying = true;
			}
			else
			{
				EffectManager.Hide(gameObject, 0.2f);
			}
		}
		else
		{
			StartedFlying = true;
		}
	}
}
