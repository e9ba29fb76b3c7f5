/*
 * A homing rocket that must arrive within FlyDuration. Each frame, Flying blends its direction
 * toward the target, sets the speed to the remaining direction length divided by the remaining
 * time, and moves fl along its facing while turning it smoothly. Once within about 0.7 units, it
 * sets FlyDuration to zero. Player-owned targets register the rocket until impact.
 */
using UnityEngine;

public class Rocket : BaseAmmunition
{
	float timeSinceStartedFly;
	public Vector3 flyDirection;
	public float moveSpeed;

	public override void Init()
	{
		delay = 0f;
		HasVerticalMovement = false;
		StartedFlying = false;
		FlyDuration = .4f;
		hittedCharacters.Clear();
		isDampedTurning = true;
		turnSpeed = 20;
		isHomingFly = true;
		base.Init();
		if (TargetEnemy != null && TargetEnemy.ownerSide == (int)OwnerSide.Player)
		{
			TargetEnemy.AddTargetingAmmunitions(this);
		}
	}

	protected override void Flying(float _deltaTime)
	{
		Vector3 verticalCurrentDistance = Vector3.zero;

		float horizontalDistance = 0;
		if (IsRequireTargetObject)
		{
			if (TargetEnemy != null)
			{
				// A dying target clears its targeted flag (for the player, this hides the back
				// camera), and the rocket stops and hides.
				if (TargetEnemy.IsDying == true || TargetEnemy.IsDied == true)
				{
					if (TargetEnemy.HaveTargeted == true)
					{
						if (TargetEnemy.ownerSide == (int)OwnerSide.Player)
						{
							TargetEnemy.StartHideBackCamera = true;
						}
						TargetEnemy.HaveTargeted = false;
					}
		
					StartedFlying = false;
					EffectManager.Hide(gameObject, 0f);
				}
			}

			UpdateLastTargetPos();
			horizontalDistance = (lastTargetPos - fl.position).sqrMagnitude;
			if (!isDampedTurning)
			{
				FlyHozirontalDirection = lastTargetPos - fl.position;
			}
			else
			{
				Vector3 targetHozirontalDirection = lastTargetPos - fl.position;
				float angle = Vector3.Angle(FlyHozirontalDirection, targetHozirontalDirection);
				// The blend fraction is turnSpeed / angle × deltaTime, capped at 1. Example: a 40°
				// angle at dt 0.02 gives 20/40 × 0.02 = 0.01.
				FlyHozirontalDirection = Vector3.Lerp(FlyHozirontalDirection, targetHozirontalDirection, Mathf.Min(1f, (turnSpeed / angle) * _deltaTime));
			}
			// Example: 20 units with 0.4 seconds left gives 50 units per second, so the rocket
			// arrives as the duration runs out.
			FlyHorizontalSpeed = FlyHozirontalDirection.magnitude / FlyDuration;
		}
		else
		{
			horizontalDistance = (Destination - fl.position).sqrMagnitude;
		}
		// A squared distance of 0.5 is about 0.71 units.
		if (horizontalDistance >= .5f)
		{
			FlyHozirontalDirection = FlyHozirontalDirection.normalized;
			float localFlyHorizontalSpeed = FlyHorizontalSpeed;
			float travelDistance = localFlyHorizontalSpeed * _deltaTime;
			lastFrameFlyDirection = FlyHozirontalDirection * travelDistance + verticalCurrentDistance;
			if (!isHomingFly)
			{
				fl.position += lastFrameFlyDirection;
			}
			else
			{
				// Moves along the current facing, so the turning comes from SmoothLookAt.
				fl.position += fl.forward * lastFrameFlyDirection.magnitude;
			}
			FlyDuration -= _deltaTime;
			Utility.SmoothLookAt(turnSpeed, fl.position + lastFrameFlyDirection, fl);
		}
		else
		{
			FlyDuration = 0;
		}
	}

	protected override void ReachTargetAnimate(Car hittedTarget)
	{
		if (TargetEnemy != null && TargetEnemy.ownerSide == (int)OwnerSide.Player)
		{
			TargetEnemy.RemoveTargetingAmmunitions(this);
		}
		// A rocket block suppresses the explosion effect, but the rocket is still hidden.
		if (!hittedTarget.HasBlockRockets)
		{
			transform.position -= transform.forward - Vector3.up * .1f;
			GameObject hitEffectPerfab = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + .5f * Vector3.up, .5f);
			hitEffectPerfab.transform.parent = hittedTarget.carTransform;
		}
		EffectManager.HideImmediately(gameObject);
		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
		}
	}

	protected override void HitTarget(Car hittedTarget)
	{
		// Both hit handlers run before the block flags are read; the skill effect applies only
		// when neither is set.
		hittedTarget.OnRocketsHit();
		hittedTarget.OnAssBackHit();
		if (!hittedTarget.HasBlockRockets && !hittedTarget.HasBlockAssBack)
		{
			SourceSkill.OnHitEffect(hittedTarget, this);
		}
	}
}
