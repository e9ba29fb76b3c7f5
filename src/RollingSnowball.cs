/*
 * Drives a snowball that rolls along the track checkpoints toward a target car and grows as it
 * goes. Init sets up the target and path through _Init and then resets the size; Reflect calls
 * only _Init, so a reflected snowball keeps its current size. Flying follows rollingPath one
 * checkpoint at a time and rebuilds it when the target changes checkpoint. On a hit, damage scales
 * with size: small balls burst, large ones flatten the car, slow down and roll on along the next
 * ten checkpoints.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollingSnowball : BaseAmmunition
{
    public Transform modelTransform;
    float timeToTravelToNextPoint;
    public int targetCheckPointIndex;
    public int startCheckPointIndex;
    List<Vector3> rollingPath = new List<Vector3>();
    float lastFlypathDistance = 1;
    float currentSize = 1;
    /// <summary>
    /// Seconds the snowball is left before it is hidden once its target is dying or dead.
    /// </summary>
    float lastFlyingPartDuration = 5;
    /// <summary>
    /// Growth per second; each 0.1 second tick adds 0.05 up to maxSize, so going from size 1 to
    /// size 5 takes 80 ticks, or about 8 seconds.
    /// </summary>
    float growSpeed = 0.5f;
    float maxSize = 5;
    float growInterval = 0.1f;
    float timeSinceLastGrow = 0.1f;
    float changedHeight = 0;
    #region properties
    bool isSlowingDown;
    #endregion
    #region Methods
    private Vector3 sameHeightLastTargetPos;
    public override void Init()
    {
        _Init();
        currentSize = 1;
        fl.localScale = Vector3.one;
        timeSinceLastGrow = 0.1f;
		changedHeight = 0;
		// ReachTargetAnimate disables the collider, so it is switched back on here for reuse.
		collider.enabled = true;
    }
    private void _Init()
    {
        isReflected = false;
        tempStopFlyCountdown = 0;
        fl = transform;
        hittedCharacters.Clear();
        IsRequireTargetObject = true;
        stopFlyCountdown = 1;
        // A delay of one frame.
        delay = Time.deltaTime;

        if (Target != null)
        {
            targetHitPoint = Target.FindChild("hit_point");
            TargetEnemy = Target.GetComponentInChildren<Car>();
            // isReflected was cleared at the top of this method, so this line always marks the
            // target as targeted.
            if (!isReflected)
                TargetEnemy.HaveTargeted = true;
        }
        else
        {
            TargetEnemy = null;
            Debug.LogError("Lack target");
            return;
        }

        if (targetHitPoint == null)
            targetHitPoint = Target;

        FlyHorizontalSpeed = 50;
        FlyDuration = 9999;
        CalculateStartCheckPoint();
        CalculateRollingPath();
        if (rollingPath.Count > 0)
        {
            Destination = rollingPath[0];
            lastFlypathDistance = (Destination - fl.position).magnitude;
        }
        else
            lastFlypathDistance = (Target.position - fl.position).magnitude;

        isSlowingDown = false;

        if (TargetEnemy.ownerSide == 0)
            TargetEnemy.AddTargetingAmmunitions(this);
    }

    /// <summary>
    /// Starts from the shooter's checkpoint and moves forward while that checkpoint is within 15
    /// units of the shooter, wrapping at the array end and stopping after 10 steps. Example:
    /// checkpoints 5, 12 and 20 units away move the start forward twice.
    /// </summary>
    void CalculateStartCheckPoint()
    {
        startCheckPointIndex = Shooter.CheckPointTranform.ShooterIndex;
        Debug.Log("startCheckPointIndex: " + startCheckPointIndex);
        float distance = (TrackManager.checkPointTransforms[startCheckPointIndex].position - Shooter.carTransform.position).magnitude;
        for (int i = 10; distance < 15 && i > 0; i--)
        {
            startCheckPointIndex++;
            if (startCheckPointIndex >= TrackManager.checkPointTransforms.Length)
                startCheckPointIndex -= TrackManager.checkPointTransforms.Length;
            distance = (TrackManager.checkPointTransforms[startCheckPointIndex].position - Shooter.carTransform.position).magnitude;
        }
    }

    /// <summary>
    /// Unlike the rocket, every checkpoint is used, raised 0.5 units. Example: start 3, target 6
    /// gives CheckPointPoses[3], [4] and [5]; equal indices give an empty path.
    /// </summary>
    void CalculateRollingPath()
    {
        rollingPath = new List<Vector3>();
        Checkpoint targetCheckpoint = TargetEnemy.CheckPointTranform;
        if (startCheckPointIndex < targetCheckpoint.OfficialIndex)
        {
            for (int i = startCheckPointIndex + 1; i <= targetCheckpoint.OfficialIndex; i++)
            {
                rollingPath.Add(TrackManager.CheckPointPoses[i-1] + Vector3.up * 0.5f);
            }
        }
        else if (startCheckPointIndex > targetCheckpoint.OfficialIndex)
        {
            for (int i = startCheckPointIndex + 1; i < TrackManager.checkPointTransforms.Length; i++)
            {
                rollingPath.Add(TrackManager.CheckPointPoses[i-1] + Vector3.up * 0.5f);
            }
            for (int i = 1; i <= targetCheckpoint.OfficialIndex; i++)
            {
                rollingPath.Add(TrackManager.CheckPointPoses[i-1] + Vector3.up * 0.5f);
            }
        }
		targetCheckPointIndex = TargetEnemy.CheckPointTranform.OfficialIndex;
    }

    /// <summary>
    /// Same estimate as the homing rocket but with 0.1 weights. Example: 200 units, 5 waypoints,
    /// half a leg gives 2 + 0.5 + 0.05 = 2.55.
    /// </summary>
    public override float GetIncomingCountdown(Car checkingTarget)
    {
        float result = 0;
        if (rollingPath.Count > 0)
        {
            result = (checkingTarget.carTransform.position - rollingPath[rollingPath.Count - 1]).magnitude;
        }
        return result * 0.01f + rollingPath.Count * 0.1f + (Destination - fl.position).magnitude / lastFlypathDistance * 0.1f;
    }

    /// <summary>
    /// Ten checkpoints after startCheckPointIndex, used after a large ball has flattened a car; the
    /// index wraps once by the array length.
    /// </summary>
    void CalculateFreeRolling()
    {
        rollingPath = new List<Vector3>();
        for (int i = startCheckPointIndex + 1; i <= startCheckPointIndex + 10; i++)
        {
            int num = i;
            if (i >= TrackManager.CheckPointPoses.Length)
                num = num - TrackManager.CheckPointPoses.Length;
            rollingPath.Add(TrackManager.CheckPointPoses[num] + Vector3.up * 0.5f);
        }
    }

    protected override void _Update(float _deltaTime)
    {
        base._Update(_deltaTime);
        if (currentSize < maxSize)
        {
            timeSinceLastGrow += _deltaTime;
            if (timeSinceLastGrow >= growInterval)
            {
                timeSinceLastGrow -= growInterval;
                currentSize += growSpeed * growInterval;

                fl.localScale = currentSize * Vector3.one;
            }
        }
        // Revolutions per second for a ball of diameter currentSize, from speed divided by its
        // circumference. Example: speed 50, size 1 gives about 15.9 turns, or about 5730 degrees
        // per second.
        float RotateTimeInSec2PI = FlyHorizontalSpeed / (currentSize * Mathf.PI);
        modelTransform.RotateAroundLocal(Vector3.right, RotateTimeInSec2PI * 360 * _deltaTime);
        if (isSlowingDown)
        {
            // After a large hit, speed drops by 50 every second.
            FlyHorizontalSpeed -= _deltaTime * 50;
        }
    }

    protected override void Flying(float _deltaTime)
    {
        if (TargetEnemy != null)
        {
            if (!isReflected)
            {
                TargetEnemy.HaveTargeted = true;
            }

            // A dying target gets a 5 second fade-out; the method does not return, so the snowball
            // still moves this frame.
            if (TargetEnemy.IsDying || TargetEnemy.IsDied)
            {
                StartedFlying = false;
                FlyDuration = lastFlyingPartDuration;
                EffectManager.Hide(gameObject, lastFlyingPartDuration);
                if (TargetEnemy.ownerSide == 0)
                {
                    TargetEnemy.RemoveTargetingAmmunitions(this);
                }
            }
        }

        UpdateLastTargetPos();
        // Measured from the bottom of the ball, half its size below the centre, so the ball stays
        // on the ground as it grows.
        FlyHozirontalDirection = lastTargetPos - (fl.position - currentSize / 2 * Vector3.up);

        sameHeightLastTargetPos = lastTargetPos;
        // The look target is flattened to the ball's height so turning never pitches the ball.
        sameHeightLastTargetPos.y = fl.position.y;
        Utility.SmoothLookAt(20, sameHeightLastTargetPos, transform);

        bool canLookAt = false;
        // True when this frame's step would pass the waypoint; the waypoint is then handled as
        // reached rather than overshot.
        if (FlyHorizontalSpeed * _deltaTime > FlyHozirontalDirection.magnitude)
        {
            canLookAt = true;
        }

        if (FlyHozirontalDirection.sqrMagnitude >= 2 && !canLookAt)
        {
            FlyHozirontalDirection = FlyHozirontalDirection.normalized;
            lastFrameFlyDirection = FlyHozirontalDirection * FlyHorizontalSpeed * _deltaTime;
            fl.position += lastFrameFlyDirection;
        }
        else
        {
            // Keeps rolling by the previous step while the next leg is chosen.
            fl.position += lastFrameFlyDirection;
            // Here the check is true whenever the target's checkpoint differs from the one the
            // path was built for.
            bool isSlopeTerrain = IsSeparatedCheckPoint(targetCheckPointIndex, TargetEnemy.CheckPointTranform.OfficialIndex);
            if (rollingPath.Count > 0)
            {
                rollingPath.RemoveAt(0);
            }
            // If the target is still on that checkpoint, Destination becomes the car itself.
            if (!isSlopeTerrain)
            {
                Destination = TargetEnemy.carTransform.position;
                lastFlypathDistance = (Destination - fl.position).magnitude;
                StartNextPath();
            }
            else if (rollingPath.Count > 0)
            {
                Destination = rollingPath[0];
                lastFlypathDistance = (Destination - fl.position).magnitude;
                StartNextPath();
                // The rolling sound plays only when the next waypoint is within 20 units of the
                // player's car.
                if ((Destination - GameModel.PlayerCar.transform.position).sqrMagnitude < 20*20)
                {
                    SoundManager.PlayClipEnum(SoundClipEnum.snowball, 0, fl);
                }
            }
            else
            {
                // Out of waypoints while the target has moved on, so a new path is built from the
                // old target checkpoint.
                startCheckPointIndex = targetCheckPointIndex;
                CalculateRollingPath();
                if (rollingPath.Count > 0)
                {
                    Destination = rollingPath[0];
                    lastFlypathDistance = (Destination - fl.position).magnitude;
                }
                else
                    lastFlypathDistance = (Target.position - fl.position).magnitude;
            }
        }
    }

    private void StartNextPath()
    {
        timeToTravelToNextPoint = (Destination - transform.position).magnitude / FlyHorizontalSpeed;
    }

    bool IsSeparatedCheckPoint(int firstIndex, int secondIndex)
    {
        if (Mathf.Abs(secondIndex - firstIndex) < 1)
        {
            return false;
        }
        if (Mathf.Abs(secondIndex - firstIndex) >= TrackManager.checkPointTransforms.Length)
        {
            return false;
        }
        return true;
    }
    protected override void UpdateLastTargetPos()
    {
        if (rollingPath.Count == 0)
        {
            base.UpdateLastTargetPos();
        }
        else
        {
            lastTargetPos = rollingPath[0];
        }
    }
    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        // Hidden after one second; disabling the collider stops further contacts until Init runs
        // again.
        EffectManager.Hide(gameObject, 1);

        if (TargetEnemy != null && TargetEnemy.ownerSide == 0)
        {
            TargetEnemy.RemoveTargetingAmmunitions(this);
        }
        collider.enabled = false;
		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 50 * 50)
			SoundManager.PlayClipEnum(SoundClipEnum.snowball_hit, 0, hittedTarget.carTransform);
    }
    protected override void HitTarget(Car hittedTarget)
    {
        hittedTarget.OnAssBackHit();
        hittedTarget.OnSnowBallHit();
        // Damage counts only when neither block flag is set; it goes through Shooter.OnTargetHit
        // instead of the base hit.
        if (!hittedTarget.HasBlockSnowBall
            && !hittedTarget.HasBlockAssBack)
        {
            // Scales from 0.4 times DamageAmount at size 1 to 2 times at size 5. Example:
            // DamageAmount 100 at size 2.5 gives 100.
            int damageAmount = (int)(DamageAmount * currentSize / maxSize * 2);
            Shooter.OnTargetHit(hittedTarget, damageAmount, this.gameObject);
            // Balls smaller than 3 burst on the car; larger ones flatten it for 5 seconds and roll
            // on.
            if (currentSize < 3)
            {
                SourceSkill.OnHitEffect(hittedTarget, this);
                EffectManager.HideImmediately(gameObject);
                GameObject effect = EffectManager.ShowEffect(GraphicalEffect.SnowBallExplode, hittedTarget.carTransform.position + 0.2f * Vector3.up, 1);
                if (TargetEnemy != null && TargetEnemy.ownerSide == 0)
                {
                    TargetEnemy.RemoveTargetingAmmunitions(this);
                }
                tempStopFlyCountdown = 0;

            }
            else
            {
                hittedTarget.HammerDown(5.0f);
                isSlowingDown = true;
                startCheckPointIndex = hittedTarget.CheckPointTranform.OfficialIndex;
                CalculateFreeRolling();
                if (rollingPath.Count > 0)
                {
                    Destination = rollingPath[0];
                }
                else
                {
                    Destination = fl.position + fl.forward;
                }
            }
        }
       
    }
    protected override void Reflect(Car hittedTarget)
    {
        // Shooter is briefly swapped for the car that reflected the snowball, so
        // CalculateStartCheckPoint inside _Init starts from that car's position; isReflected is
        // set afterwards because _Init clears it.
        Target = Shooter.carTransform;
        Car tempShooter = Shooter;
        Shooter = hittedTarget;
        _Init();
        Shooter = tempShooter;
        
        isReflected = true;

        if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 50 * 50)
            ReflectAnimate(hittedTarget);
	}

    #endregion Methods
}
