/*
 * A short-lived gun round. Init resets its state and sets a 0.2 second flight. The first trigger
 * contact with a car other than the shooter reports a hit, slows that car and hides the round at
 * once. A round that reaches its end with no hit is simply hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmmoGun : BaseAmmunition
{
    float timeSinceStartedFly;
    public Vector3 flyDirection;
    public float moveSpeed;
    bool hadImpact;

    #region Implement
    public override void Init()
    {
        hittedCharacters = new List<GameObject>();
        HasVerticalMovement = false;
        IsRequireTargetObject = false;
        FlyDuration = 0.2f;
        StartedFlying = false;
        hadImpact = false;
        base.Init();
    }

    protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
        timeSinceStartedFly += _deltaTime;
    }

    protected override void _OnTriggerEnter(Collider other)
    {
        // hadImpact keeps this to a single hit even if several trigger events arrive before the
        // object is hidden.
        if (!hadImpact)
        {
            if (Shooter.carTransform != other.transform && other.tag.Equals("Car"))
            {
                hadImpact = true;
                Car carScript = other.transform.root.gameObject.GetComponent<Car>();
                Shooter.OnTargetHit(carScript, 1.0f, TypeAmmo.Gun);
                carScript.ReduceSpeed(10, 0.5f);

                GameObject sparksGun = EffectManager.ShowEffect(GraphicalEffect.SparksGun, fl.position, 1);

                EffectManager.HideImmediately(this.gameObject);
            }
        }
    }

    protected override void ReachedDestinationWithNoTarget()
    {
        EffectManager.Hide(this.gameObject, 0, 0);
    }
    #endregion
}
