/*
 * A laser that does not travel but stays on its target. Each update pins fl one unit above the
 * target (0.3 for car number 5, plus 0.5 when global and the target blocks global abilities) and
 * keeps it upright. Init sets a 0.1 delay and a 0.4 FlyDuration.
 */
using UnityEngine;

public class LaserHoming : BaseAmmunition
{
	float timeSinceStartedFly;
	public Vector3 flyDirection;
	public float moveSpeed;
	public bool isGlobal;

	public override void Init()
	{
		HasVerticalMovement = false;
		StartedFlying = false;
		FlyDuration = .4f;
		hittedCharacters.Clear();
		delay = 0.1f;
		stopFlyCountdown = .01f;
		base.Init();
	}

	protected override void _Update(float _deltaTime)
	{
		base._Update(_deltaTime);
		timeSinceStartedFly += _deltaTime;
		fl.position = Target.position + 1 * Vector3.up;
		if (TargetEnemy.carNumber == 5)
		{
			fl.position = Target.position + .3f * Vector3.up;
		}
		if (isGlobal==true && TargetEnemy.HasBlockGlobalAbility)
		{
			fl.position += Vector3.up * .5f;
		}
		fl.up = Vector3.up;
	}

	protected override void ReachTargetAnimate(Car hittedTarget)
	{
		// A global laser shows the burn and attaches to the car only when the car blocks neither
		// global abilities nor rockets.
		if (!isGlobal || (!hittedTarget.HasBlockGlobalAbility && !hittedTarget.HasBlockRockets))
		{
			Vector3 effectCenter = hittedTarget.carTransform.position + .5f * Vector3.up;
			if (hittedTarget.carNumber == 5)
			{
				effectCenter = hittedTarget.carTransform.position + .3f * Vector3.up;
			}
			GameObject hitEffectPerfab = EffectManager.ShowEffect(GraphicalEffect.LazeBurn, effectCenter, 10f);
			hitEffectPerfab.transform.parent = hittedTarget.carTransform;
			// Parenting fl to the car keeps the beam on the car afterwards.
			fl.parent = hittedTarget.carTransform;
		}

		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.ammoLaser, 0, hittedTarget.carTransform);
		}
	}

	protected override void HitTarget(Car hittedTarget)
	{
		if (isGlobal)
		{
			bool isTurning;
			// Both handlers run before the block flags are read; the skill effect applies only
			// when neither is set.
			hittedTarget.OnGlobalHit(out isTurning);
			hittedTarget.OnRocketsHit();
			if (!hittedTarget.HasBlockGlobalAbility && !hittedTarget.HasBlockRockets)
			{
				SourceSkill.OnHitEffect(hittedTarget, this);
			}
		}
		else
		{
			SourceSkill.OnHitEffect(hittedTarget, this);
		}
		
	}
}
