/*
 * Trap projectile that homes with damped turning, damages only its chosen target car, and ends its
 * flight once something has been hit.
 */
using UnityEngine;

public class RocketTrap : BaseAmmunition
{
    public Vector3 flyDirection;
    public float moveSpeed;
    #region properties
    float timeSinceStartedFly = 0;
    #endregion
    #region Methods


    public override void Init()
    {
        HasVerticalMovement = false;
        StartedFlying = false;
        FlyDuration = 0.4f;
        hittedCharacters.Clear();
		isTrap = true;
		// This second assignment replaces the 0.4 above, so a one-second flight is what Init
		// leaves.
		FlyDuration = 1;
		isDampedTurning = true;
		turnSpeed = 20;
        isHomingFly = true;
        base.Init();
    }
    protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
        // A recorded hit ends the flight on the next update by setting the duration to zero.
        if (Target && hittedCharacters.Count > 0)
            FlyDuration = 0;
        timeSinceStartedFly += _deltaTime;
    }

	protected override void ReachTargetAnimate(Car hittedTarget)
	{
		// Moves the projectile one unit back along its forward direction and 0.1 units up before
		// the effect plays.
		transform.position -= transform.forward - Vector3.up * 0.1f;
		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100)
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
		GameObject effect = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
		effect.transform.parent = hittedTarget.carTransform;
		EffectManager.HideImmediately(gameObject);
	}

    protected override void HitTarget(Car hittedTarget)
    {
		// Other cars it touches take no damage.
		if (hittedTarget == TargetEnemy)
		{
			base.HitTarget(hittedTarget);
		}
    }

    #endregion Methods
}
