/*
 * Bomb that rolls along a fixed line without needing a target, ignores its shooter until it has
 * left the shooter's collider, then explodes on contact with a car.
 */
using UnityEngine;

public class RollingBomb : BaseAmmunition
{
    float timeSinceStartedFly = 0;
    public bool hadActived;
    Car tempShooter;
    #region Methods

    public override void Init()
    {
        // The base Init runs first, so the settings below replace any it makes.
        base.Init();
        hadActived = false;
        HasVerticalMovement = false;
        IsRequireTargetObject = false;
        // Cannot be reflected back.
        delay = -1;
        StartedFlying = false;
        cantBeReflected = true;
    }
    protected override void _OnTriggerExit(Collider other)
    {
        // Leaving the shooter's collider stores the shooter and clears Shooter, so the check in
        // ReachTargetAnimate no longer spares that car.
        if (Shooter != null && other.transform.root == Shooter.carTransform)
        {
            tempShooter = Shooter;
            Shooter = null;
        }
    }
    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        // Contact with the shooter is ignored while Shooter is still set, which covers the bomb
        // still overlapping it at launch.
        if (hittedTarget == Shooter)
        {
            return;
        }
        hadActived = true;
        GameObject effect = EffectManager.ShowEffect(GraphicalEffect.HugeExplosion, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
        effect.transform.parent = hittedTarget.carTransform;
		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100)
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
		EffectManager.HideImmediately(gameObject);
    }
    protected override void HitTarget(Car hittedTarget)
    {
        // The shooter is put back before the base hit and the skill effect run, so both see the
        // car that fired the bomb.
        if (tempShooter)
            Shooter = tempShooter;
        base.HitTarget(hittedTarget);
        SourceSkill.OnHitEffect(hittedTarget, this);
    }
    #endregion Methods
}
