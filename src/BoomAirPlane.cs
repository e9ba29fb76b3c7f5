/*
 * A bomb that flies to a fixed Destination over two seconds, growing to full size after launch and
 * drawing a ground shadow that shrinks as the bomb climbs.
 */
using UnityEngine;

public class BoomAirPlane : BaseAmmunition
{
    private float timeSinceStartedFly;
    public Vector3 flyDirection;
    public float moveSpeed;
    public Transform shadowPlane;

    private Vector3 origionalLocalScale;

    public Vector3 vectorNomal;

    /// <summary>
    /// Fixes the flight mode before base.Init, so the base computes a straight, untargeted
    /// two-second path and holds the shot until StartFly.
    /// </summary>
    public override void Init()
    {
        this.HasVerticalMovement = false;
        this.IsRequireTargetObject = false;
        this.FlyDuration = 2f;
        this.StartedFlying = false;
        origionalLocalScale = new Vector3(2.5f, 1f, 0.8f);

        base.Init();
    }

    Vector3 normalSize = new Vector3(2f, 2f, 2f);
    float lowestHeigh = 1.5f;

    protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
        timeSinceStartedFly += _deltaTime;

        if (this.StartedFlying)
        {
            if (fl.localScale.x < normalSize.x)
            {
                // Scale grows by 5 units per second until it passes 2, then is clamped to 2.
                fl.localScale += 5f * _deltaTime * Vector3.one;
                if (fl.localScale.x > normalSize.x)
                {
                    fl.localScale = normalSize;
                }
            }
        }

        float heightMyShipMissFromTarget = fl.position.y - lowestHeigh;
        // The shadow shrinks with height above 1.5: at y 21.5 the divisor is 2, halving its base
        // scale to (1.25, 0.5, 0.4). It sits at Destination, with its up axis along vectorNomal.
        shadowPlane.localScale = origionalLocalScale / (heightMyShipMissFromTarget / 20 + 1);
        shadowPlane.position = Destination;
        shadowPlane.transform.up = vectorNomal;
    }

    /// <summary>
    /// Left empty so the plane keeps its orientation instead of turning along its path.
    /// </summary>
    protected override void LookatTarget(float turnSpeed, Vector3 destination, Transform myTransform)
    {
    }

    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        fl.localScale = normalSize;
        GameObject go = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position, 0.5f);
        EffectManager.HideImmediately(gameObject);

        if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f)
        {
            SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
        }
    }

    protected override void HitTarget(Car hittedTarget)
    {
        // Deals DamageAmount straight to the car, without going through the shooter, unless the
        // car blocks the back hit.
        hittedTarget.OnAssBackHit();
        if (!hittedTarget.HasBlockAssBack)
        {
            hittedTarget.InflictDamage(DamageAmount);
        }
    }
}
