/*
 * Defines a base class whose hooks do nothing, plus one subclass per effect. Ailment owns an
 * instance, sets parent, and forwards Init, Update and the add, remove, provoke, dying and dodge
 * events to it. Subclasses act on parent.unit, so unit must be set before any hook other than Init
 * runs. Effects that change a unit value on add undo the same change on remove, which keeps
 * repeated add and remove cycles balanced.
 */
using UnityEngine;

public class SpecifiedAilment
{
    /// <summary>
    /// Ailment.SetAilment sets this before it calls Init.
    /// </summary>
    public Ailment parent;

    public virtual void Init()
    {

    }

    public virtual void Update(float _deltaTime)
    {

    }

    public virtual void OnAddAilment()
    {

    }

    public virtual void OnRemoveAilment()
    {

    }

    public virtual void OnProvoked()
    {

    }

    /// <summary>
    /// call when car go dying
    /// </summary>
    public virtual void OnDying()
    {

    }

    public virtual void OnDodge()
    {

    }
}


public class SpinAilment : SpecifiedAilment
{
    Transform carTransform;

    public override void OnAddAilment()
    {
        carTransform = parent.unit.gameObject.transform;
    }
    public override void Update(float _deltaTime)
    {
        // Turns the car about its own up axis by an amount proportional to frame time.
        // carTransform must already be set by OnAddAilment.
        carTransform.RotateAround(carTransform.up, 10 * _deltaTime);
    }
}

//======Burn
public class BurnAilment : SpecifiedAilment
{
    float timeSinceLastUpdate = 0;
    float damagePerSecond = 1;
    float updateInterval = 0.5f;
    public override void Update(float _deltaTime)
    {
        // Accumulates time and deals damage every 0.5 seconds: 1 per second times 0.5 gives 0.5
        // damage per tick. Subtracting the interval carries any overflow into the next tick.
        if (timeSinceLastUpdate < updateInterval)
        {
            timeSinceLastUpdate += _deltaTime;
            if (timeSinceLastUpdate >= updateInterval)
            {
                timeSinceLastUpdate -= updateInterval;
                parent.unit.InflictDamage(damagePerSecond * updateInterval);
                if (parent.unit.IsDied || parent.unit.IsDying)
                {
                    if (parent.Attacker != null)
                    {
                        GamePresentation.staticScript.AddNotifications(parent.Attacker.carName + " has burned " + parent.unit.carName + " to death");
                        parent.Attacker.RewardGold(50);
                    }
                    else
                    {
                        GamePresentation.staticScript.AddNotifications(parent.unit.carName + " has been burned to death");
                    }
                    // Setting the timer to 1, above the 0.5 interval, makes the outer check fail
                    // from now on. This way the death notice and the gold reward happen only once.
                    timeSinceLastUpdate = 1;
                }
            }

        }
    }
}

//======Paralyzed
public class ParalysisAilment : SpecifiedAilment
{
    public override void OnAddAilment()
    {
        base.OnAddAilment();
        // Halves the speed, then also calls StopCar and strips every ailment numbered 5. Iterating
        // backwards avoids skipping entries if removal shrinks ailmentList.
        parent.unit.CurrentSpeed /= 2;
        parent.unit.StopCar();
        for (int i = parent.unit.ailmentList.Count - 1; i >= 0; i--)
        {
            if (parent.unit.ailmentList[i].ailmentNumber == 5)
            {
                parent.unit.RemoveAilment(parent.unit.ailmentList[i]);
            }
        }
    }
}

//======Frozen
public class FreezeAilment : SpecifiedAilment
{
    GameObject fxObj;
    public override void OnAddAilment()
    {
        parent.unit.CurrentSpeed = 0;
        parent.unit.StopCar();
        // The effect lasts for the ailment's duration and is parented to the car so it moves with
        // it.
        fxObj = EffectManager.ShowEffect(GraphicalEffect.Freeze, parent.unit.carTransform.position, parent.EffectDuration);
        fxObj.transform.parent = parent.unit.carTransform;
    }
}

//======Speed Boost
public class SpeedBoostAilment : SpecifiedAilment
{
    bool hasVisualEffect;
    float boostedAmount;
    GameObject speedBoostSoundObj;
    public override void OnAddAilment()
    {
        if (parent.unit.ownerSide == Car.AllianceSide.Player)
        {
            // The sound holder object is created once and reused on later adds of this same
            // instance.
            if (speedBoostSoundObj == null)
            {
                speedBoostSoundObj = new GameObject("SpeedBoostObj");
            }
            SoundManager.PlayClipEnum(SoundClipEnum.speed_boost_start, 0, speedBoostSoundObj.transform);
        }

        parent.unit.ModifierMaxSpeed += parent.PowerParameters[0];
        // Example: power 20 and maxEngineForce 100 add 20, giving 120. The exact amount is stored
        // so removal subtracts the same value even if maxEngineForce changed meanwhile.
        boostedAmount = parent.unit.maxEngineForce * parent.PowerParameters[0] / 100;
        parent.unit.maxEngineForce += boostedAmount;
        // Only a car with a PlayerController widens the camera field of view. The flag makes
        // removal restore it to 60.
        if (parent.unit.gameObject.transform.GetComponent<PlayerController>() != null)
        {
            hasVisualEffect = true;
            CameraControl.SmoothChangeFOV(80);

        }
    }

    public override void OnRemoveAilment()
    {
        parent.unit.ModifierMaxSpeed -= parent.PowerParameters[0];
        parent.unit.maxEngineForce -= boostedAmount;
        boostedAmount = 0;
        if (hasVisualEffect)
        {
            CameraControl.SmoothChangeFOV(60);

        }


    }
}

//======Speed Reduction
public class SpeedReductionAilment : SpecifiedAilment
{
    public override void Init()
    {
        // Resets the stack count to 1, as the throttle reduction and control lock effects also do.
        parent.NumberOfStacks = 1;
    }

    public override void OnAddAilment()
    {
        // Removal adds the same value back, so PowerParameters[0] must not change in between.
        parent.unit.ModifierMaxSpeed -= parent.PowerParameters[0];
    }
    public override void OnRemoveAilment()
    {
        parent.unit.ModifierMaxSpeed += parent.PowerParameters[0];
    }
}

//=======SlowDown
public class ThrottleReductionAilment : SpecifiedAilment
{
    public override void Init()
    {
        parent.NumberOfStacks = 1;
    }

    public override void OnAddAilment()
    {
        // Paired with the add in OnRemoveAilment, so the net change is zero after removal.
        parent.unit.ExtraThrottleForce -= parent.PowerParameters[0];
    }

    public override void OnRemoveAilment()
    {
        parent.unit.ExtraThrottleForce += parent.PowerParameters[0];
    }
}

//====block enginegas
public class ControlLockAilment : SpecifiedAilment
{
    public override void Init()
    {
        parent.NumberOfStacks = 1;
    }

    public override void OnAddAilment()
    {
        // Removal clears this flag unconditionally, even if something else had also set it.
        parent.unit.ReserveControl = true;
    }

    public override void OnRemoveAilment()
    {
        parent.unit.ReserveControl = false;
    }
}

public class SpinDodgeAilment : SpecifiedAilment
{
    Transform carTransform;

    public override void OnAddAilment()
    {
        carTransform = parent.unit.gameObject.transform;
    }
    public override void Update(float _deltaTime)
    {
        // The turn rate comes from PowerParameters[0] rather than the fixed 10 used by the other
        // spin effects.
        carTransform.RotateAround(carTransform.up, parent.PowerParameters[0] * _deltaTime);
    }

    public override void OnRemoveAilment()
    {
        parent.unit.WasActiveDodge = false;
    }
}

/// <summary>
/// Has no overrides, so it behaves like the base class. Number 10 maps here.
/// </summary>
public class PlaceholderAilment : SpecifiedAilment
{

}

public class SpinResetAilment : SpecifiedAilment
{
    Transform carTransform;

    public override void OnAddAilment()
    {
        carTransform = parent.unit.gameObject.transform;
    }
    public override void Update(float _deltaTime)
    {
        carTransform.RotateAround(carTransform.up, 10 * _deltaTime);
    }

    public override void OnRemoveAilment()
    {
        // Zeroes the local position and rotation, which undoes the spin and any offset relative to
        // the parent.
        carTransform.localPosition = Vector3.zero;
        carTransform.localEulerAngles = Vector3.zero;
    }
}
