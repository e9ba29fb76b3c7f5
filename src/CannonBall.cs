/*
 * A short, straight shot to a fixed Destination that grows to full size in flight, bursts on
 * impact and adds its skill's on-hit effect after damage.
 */
using UnityEngine;

public class CannonBall : BaseAmmunition
{
    private float timeSinceStartedFly;
    public Vector3 flyDirection;
    public float moveSpeed;
    Vector3 normalSize = new Vector3(2,2,2);

    /// <summary>
    /// Sets a 0.4 s untargeted flight with no arc before base.Init uses these values, and waits for
    /// StartFly.
    /// </summary>
    public override void Init()
    {
        this.HasVerticalMovement = false;
        this.IsRequireTargetObject = false;
        this.FlyDuration = 0.4f;
        this.StartedFlying = false;

        base.Init();        
    }

	protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
        timeSinceStartedFly += _deltaTime;

        if (this.StartedFlying)
        {
            if (fl.localScale.x < normalSize.x)
            {
                // Grows by 5 units per second and clamps at 2.
                fl.localScale += 5f * _deltaTime * Vector3.one;
                if (fl.localScale.x > normalSize.x)
                {
                    fl.localScale = normalSize;
                }
            }
        }
    }
    
    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        fl.localScale = normalSize;
        GameObject go = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position, 0.5f);
        // The shot is hidden at once, while the explosion and sound play as separate effects; the
        // sound plays only within 100 units of the player's car.
        EffectManager.HideImmediately(gameObject);

        if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f)
        {
            SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
        }

    }

    protected override void HitTarget(Car hittedTarget)
    {
        // Damage and the skill's OnHitEffect apply only if the car does not block the back hit;
        // base.HitTarget still needs a shooter and positive damage.
        hittedTarget.OnAssBackHit();
        if (!hittedTarget.HasBlockAssBack)
        {
            base.HitTarget(hittedTarget);

            this.SourceSkill.OnHitEffect(hittedTarget, this);
        }
    }
}
