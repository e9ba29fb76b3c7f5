/*
 * Child rocket that homes on its own once released from a parent rocket, keeping a short flight
 * duration refreshed while it has a target.
 */
using UnityEngine;

public class RocketHomingSmall : BaseAmmunition
{
    public Vector3 flyDirection;
    public float moveSpeed;
	private float timeSinceStartedFly = 0;
    #region properties
    #endregion
    #region Methods


    public override void Init()
    {
        fl = transform;
        HasVerticalMovement = false;
        StartedFlying = false;
        FlyDuration = 0.1f;
        FlyHorizontalSpeed = 100;
        hittedCharacters.Clear();
        base.Init();
    }
    protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
		// Topping the duration back up to 0.1 each frame keeps the flight going for as long as
		// Target is set.
		if(Target)
			FlyDuration = 0.1f;
		timeSinceStartedFly += _deltaTime;
        // After the first 0.1 seconds the model faces its last movement step; a zero step is
        // skipped so the facing is never set from a zero vector.
        if (FlyDuration > 0 && timeSinceStartedFly > 0.1f && lastFrameFlyDirection != Vector3.zero)
		{
			transform.forward = lastFrameFlyDirection;
		}
    }

    #endregion Methods
}
