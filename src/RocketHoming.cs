/*
 * Drives a homing rocket that follows the race track to a target car instead of flying straight at
 * it. Init resets the rocket and calls LaunchFly, which resolves the target car and builds a
 * waypoint list from checkpoint positions with CalculateFlyingPath. Each Flying call steers toward
 * the first waypoint, removes it on arrival, and rebuilds the path if the target has moved well
 * away from the checkpoint the path was built for. Once the waypoints run out, the rocket chases
 * the car itself, and MissTarget measures how the rocket's heading changes so a dodge can end the
 * flight. Small child rockets can ride on the model via AttachChild and are released again by
 * DetachAllChildren.
 */
using UnityEngine;
using System.Collections.Generic;

public class RocketHoming : BaseAmmunition
{
    /// <summary>
    /// Leg distance divided by horizontal speed, recomputed by StartNextPath whenever a new
    /// destination is chosen.
    /// </summary>
    private float timeToTravelToNextPoint;
    /// <summary>
    /// Checkpoint index the target was on when the path was last built; Flying compares it with the
    /// target's current index to decide whether to rebuild.
    /// </summary>
    private int targetCheckPointIndex;
    /// <summary>
    /// Checkpoint the path starts from: the shooter's ShooterIndex at launch, then the previous
    /// target checkpoint after each rebuild.
    /// </summary>
    private int startCheckPointIndex;
    public Transform modelTransform;
    /// <summary>
    /// Seconds of forced climb at 2 units per second; Flying counts this field down and Init does
    /// not restore it.
    /// </summary>
    public float forceFlyUpDuration;
    List<Transform> childRocketTransforms = new List<Transform>();
    private Vector3[] childRocketLocalPoses;
    /// <summary>
    /// Waypoints still to visit; element 0 is always the current steering point.
    /// </summary>
    List<Vector3> flyingPath;
    public bool isGlobal;
    /// <summary>
    /// Length of the current leg, used to normalise the remaining distance in GetIncomingCountdown;
    /// it starts at 1 so that division is defined before any leg exists.
    /// </summary>
    float lastFlypathDistance = 1;
    /// <summary>
    /// Angle recorded when the dodge check starts; 0 means nothing has been recorded yet.
    /// </summary>
    float angleDodge = 0;
    #region properties
    #endregion
    #region Methods

    public override void Init()
    {
        isReflected = false;
		// Children from an earlier launch are released before they are hidden, so their own
		// RocketHomingSmall components are re-enabled first.
		DetachAllChildren();
		for (int i =0;i < childRocketTransforms.Count; i++)
			EffectManager.HideImmediately(childRocketTransforms[i].gameObject);
		childRocketTransforms.Clear();
		gravityForce = 10;
        hittedCharacters.Clear();
        IsRequireTargetObject = true;
        HasVerticalMovement = true;
        LaunchFly(Shooter, Target);

		// Three slot offsets for AttachChild; they are created here, so children can only be
		// attached after Init, and at most three of them.
		childRocketLocalPoses = new Vector3[3];
		childRocketLocalPoses[0] =  new Vector3( 1,  0.5f, 0);
		childRocketLocalPoses[1] =  new Vector3(-1,  0.5f, 0);
		childRocketLocalPoses[2] =  new Vector3( 0, -1.1f, 0);
    }

    void LaunchFly(Car _shooter, Transform _target)
    {
        if (_target != null)
        {
            // A child named "hit_point" is the preferred aim point; the null check below falls
            // back to the target transform itself.
            targetHitPoint = _target.FindChild("hit_point");
            TargetEnemy = _target.GetComponentInChildren<Car>();
        }
        else
        {
            // With no target the method returns before FlyDuration or the path are set.
            Debug.LogError("Lack target");
            return;
        }

        if (targetHitPoint == null)
            targetHitPoint = _target;

        if (TargetEnemy == null)
        {
            EffectManager.HideImmediately(gameObject);
        }
        else
        {
            // A very large duration keeps the flight going; it ends when a later branch sets
            // FlyDuration to 0.
            FlyDuration = 9999;
            angleDodge = 0;
            timeToReachHighestPos = 0;
            firstVerticalVelocity = 0;
            currentVerticalVelocity = firstVerticalVelocity;

            // The path starts from the shooter's checkpoint, so the rocket follows the track from
            // behind the shooter toward the target.
            startCheckPointIndex = _shooter.CheckPointTranform.ShooterIndex;
            CalculateFlyingPath();
            if (flyingPath.Count > 0)
            {
                Destination = flyingPath[0];
                lastFlypathDistance = (Destination - fl.position).magnitude;
            }
            else
                lastFlypathDistance = (Target.position - fl.position).magnitude;

            // Only cars with ownerSide 0 keep a list of rockets aimed at them, and HideRocket
            // removes the entry again under the same condition.
            if (TargetEnemy.ownerSide == 0)
                TargetEnemy.AddTargetingAmmunitions(this);
        }

    }

    /// <summary>
    /// Adds every second checkpoint between the start and the target, raised 1 unit. Example: start
    /// 2, target 9: the flag is false at i=4, so i=5, 7 and 9 add CheckPointPoses[4], [6] and [8].
    /// When the indices are equal the path stays empty and the rocket chases the car directly.
    /// </summary>
    void CalculateFlyingPath()
    {
        flyingPath = new List<Vector3>();
        if (TargetEnemy == null)
        {
            Debug.LogError("TargetEnemy is null");
        }

        Checkpoint targetCheckpoint = TargetEnemy.CheckPointTranform;
        if (startCheckPointIndex < targetCheckpoint.OfficialIndex)
        {
            bool isAvailable = false;
            for (int i = startCheckPointIndex + 2; i <= targetCheckpoint.OfficialIndex; i++)
            {
                if (isAvailable)
                    flyingPath.Add(TrackManager.CheckPointPoses[i-1] + Vector3.up * 1);
                isAvailable = !isAvailable;
            }
        }
        else if (startCheckPointIndex > targetCheckpoint.OfficialIndex)
        {
            // The start is ahead of the target in index order, so the path runs to the end of the
            // checkpoint array and then wraps from index 1; the flag carries over between the two
            // loops, so the alternation continues across the wrap.
            bool isAvailable = false;
            for (int i = startCheckPointIndex + 2; i < TrackManager.checkPointTransforms.Length; i++)
            {
                if (isAvailable)
                    flyingPath.Add(TrackManager.CheckPointPoses[i-1] + Vector3.up * 1);
                isAvailable = !isAvailable;
            }
            for (int i = 1; i <= targetCheckpoint.OfficialIndex; i++)
            {
                if (isAvailable)
                    flyingPath.Add(TrackManager.CheckPointPoses[i-1] + Vector3.up * 1);
                isAvailable = !isAvailable;
            }
        }
        targetCheckPointIndex = TargetEnemy.CheckPointTranform.OfficialIndex;
    }

    /// <summary>
    /// Estimates how soon the rocket arrives: 0.01 per unit from the last waypoint to the car, 0.5
    /// per waypoint left, and up to 0.5 for the unfinished leg. Example: 200 units, 3 waypoints,
    /// half the leg done gives 2 + 1.5 + 0.25 = 3.75.
    /// </summary>
    public override float GetIncomingCountdown(Car checkingTarget)
    {
        float result = 0;
        if (flyingPath.Count > 0)
        {
            result = (checkingTarget.carTransform.position - flyingPath[flyingPath.Count - 1]).magnitude;
        }
        return result * 0.01f + flyingPath.Count * 0.5f + (Destination - fl.position).magnitude / lastFlypathDistance * 0.5f; 
    }

    protected override void Flying(float _deltaTime)
    {
        // The climb applies on top of the normal movement below and does not skip it.
        if (forceFlyUpDuration > 0)
        {
            fl.position += 2 * Vector3.up * _deltaTime;
            forceFlyUpDuration -= _deltaTime;
        }
        // A missing, dying or dead target ends the flight at once and hides the rocket along with
        // its children.
        if (TargetEnemy != null)
        {
            if (TargetEnemy.IsDying || TargetEnemy.IsDied)
            {
                StartedFlying = false;
                FlyDuration = 0;
                HideRocket();
                return;
            }
       }
        else{
            StartedFlying = false;
            FlyDuration = 0;
            HideRocket();
            return;
        }
        #region update last target pos


        UpdateLastTargetPos();


        #endregion

        FlyHozirontalDirection = lastTargetPos - fl.position;
        Debug.DrawLine(fl.position, lastTargetPos, Color.red);
        // The rocket moves along fl.forward, so it reaches the target by turning toward it at rate
        // 20 rather than by moving along the direction vector.
        Utility.SmoothLookAt(20, lastTargetPos, fl);
        MissTarget();
        // A squared distance of 2 is about 1.41 units; anything closer counts as reaching the
        // current waypoint.
        if (FlyHozirontalDirection.sqrMagnitude >= 2)
        {
            FlyHozirontalDirection = FlyHozirontalDirection.normalized;
            lastFrameFlyDirection = FlyHozirontalDirection * FlyHorizontalSpeed * _deltaTime;
            fl.position += FlyHorizontalSpeed * _deltaTime * fl.forward;
        }
        else
        {
            if (flyingPath.Count > 0)
            {
                flyingPath.RemoveAt(0);
            }
            if (flyingPath.Count > 0)
            {
                Destination = flyingPath[0];
                lastFlypathDistance = (Destination - fl.position).magnitude;
                StartNextPath();
            }
            else if (IsSeparatedCheckPoint(targetCheckPointIndex, TargetEnemy.CheckPointTranform.OfficialIndex))
            {
                startCheckPointIndex = targetCheckPointIndex;
                CalculateFlyingPath();
                if (flyingPath.Count > 0)
                {
                    Destination = flyingPath[0];
                    lastFlypathDistance = (Destination - fl.position).magnitude;
                }
            }
            else
            {
                // The final approach tells the target car about the rocket once; HaveTargeted also
                // turns on the dodge check in MissTarget, and reflected rockets skip the notice.
                if (!TargetEnemy.HaveTargeted && !isReflected)
                {
                    TargetEnemy.LookAtAmmo(fl);
                    TargetEnemy.HaveTargeted = true;
                }
                Destination = TargetEnemy.carTransform.position;
                lastFlypathDistance = (Destination - fl.position).magnitude;
                StartNextPath();
            }
        }
    }

    private void StartNextPath()
    {
        timeToTravelToNextPoint = (Destination - transform.position).magnitude / FlyHorizontalSpeed;
    }

    /// <summary>
    /// Treats indices as separated only when they are 5 or more apart and not merely close across
    /// the wrap. Example with 40 checkpoints: a gap of 3 is false, 10 is true, and 37 is false
    /// because the limit is 36.
    /// </summary>
    bool IsSeparatedCheckPoint(int firstIndex, int secondIndex)
    {
        if (Mathf.Abs(secondIndex - firstIndex) < 5)
        {
            return false;
        }
        if (Mathf.Abs(secondIndex - firstIndex) >= TrackManager.checkPointTransforms.Length - 4)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// While waypoints remain, the steering point is the next waypoint; otherwise the base class
    /// picks it.
    /// </summary>
    protected override void UpdateLastTargetPos()
    {
        if (flyingPath.Count == 0)
        {
            base.UpdateLastTargetPos();
        }
        else
        {
            lastTargetPos = flyingPath[0];
        }
    }
    protected override void ReachTargetAnimate(Car hittedTarget)
    {
        if (hittedTarget == TargetEnemy)
        {
			// Closes the dodge prompt for an ownerSide 0 car because the rocket has arrived.
			if (TargetEnemy.ownerSide == 0)
			{
				GamePresentation.staticScript.HideDodge();
				isStartDodge = false;
			}
            hittedTarget.ResetBackCamera(fl);
            if (!hittedTarget.HasBlockGlobalAbility
                && !hittedTarget.HasBlockRockets)
            {
                // An unblocked hit parents the effect to the car so it moves with it; a blocked
                // hit leaves the effect in place, 1 unit up.
                GameObject effect = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
                effect.transform.parent = hittedTarget.carTransform;
            }
            else
            {
                EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 1f * Vector3.up, 0.5f);
            }

            // continue to end sequence
            HideRocket();
            // Sound plays only within 100 units of the player's car, compared by squared distance.
            if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100)
                SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
		}
        else
        {
            Debug.LogError("sai cmnr " + hittedTarget.name + ", " + TargetEnemy.name);
        }
    }
    /// <summary>
    /// Unregisters from the target, releases the children so their own homing takes over, hides
    /// them, then hides this rocket.
    /// </summary>
    void HideRocket()
    {
        if (TargetEnemy != null && TargetEnemy.ownerSide == 0)
        {
            TargetEnemy.RemoveTargetingAmmunitions(this);
        }
        DetachAllChildren();
        for (int i = 0; i < childRocketTransforms.Count; i++)
            EffectManager.HideImmediately(childRocketTransforms[i].gameObject);
        childRocketTransforms.Clear();
        EffectManager.HideImmediately(gameObject);
    }
    protected override void HitTarget(Car hittedTarget)
    {
        // A rocket that reaches an ownerSide 0 car after a dodge started resets the dodge success
        // streak.
        if (isStartDodge && hittedTarget.ownerSide == 0)
        {
            GameManager.NumberDodSuccessSequence = 0;
        }
        if (hittedTarget == TargetEnemy)
        {
            if (isGlobal)
            {
                bool v;
                // The out value is discarded.
                hittedTarget.OnGlobalHit(out v);
            }

            hittedTarget.OnRocketsHit();
            hittedTarget.OnAssBackHit();
            // The block flags are read after the three notifications above, and damage plus the
            // skill's hit effect apply only when none of the three is set.
            if (!hittedTarget.HasBlockGlobalAbility
                && !hittedTarget.HasBlockRockets
                && !hittedTarget.HasBlockAssBack)
            {
                base.HitTarget(hittedTarget);
                SourceSkill.OnHitEffect(hittedTarget, this);
            }
		}
    }
	/// <summary>
	/// Parents a child rocket to the model in the next free slot and disables its own homing, so it
	/// rides along until DetachAllChildren.
	/// </summary>
	public void AttachChild(Transform childTranform)
	{
		childRocketTransforms.Add(childTranform);
		childTranform.GetComponent<RocketHomingSmall>().enabled = false;
		childTranform.parent = modelTransform;
		childTranform.localRotation = Quaternion.Euler(Vector3.zero);
		// Dividing by the scale's magnitude shrinks the offset for a scaled model. Example: scale
		// (1,1,1) has magnitude about 1.732, so slot (1, 0.5, 0) becomes about (0.577, 0.289, 0).
		childTranform.localPosition = childRocketLocalPoses[childRocketTransforms.Count - 1] / modelTransform.localScale.magnitude;
	}
	private void DetachAllChildren()
	{
		for (int i = 0; i < childRocketTransforms.Count; i++)
		{
			childRocketTransforms[i].GetComponent<RocketHomingSmall>().enabled = true;
			childRocketTransforms[i].parent = null;
		}
	}
    protected override void Reflect(Car hittedTarget)
    {
        // Sends the rocket back at its shooter. Init clears isReflected, so the flag is set
        // afterwards, and it stops the final approach from notifying the shooter.
        Target = Shooter.carTransform;
        Init();
        
        isReflected = true;

		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 50 * 50)
			ReflectAnimate(hittedTarget);
	}
	
	bool CheckCanMissTarget()
	{
		if (TargetEnemy.HaveTargeted)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Runs every frame within 60 units of a car that has been notified. For ownerSide 0 it shows
	/// the dodge prompt, with DodgeProcess as the callback and the side taken from AngleDir. It
	/// records the angle between the car's backward direction and the rocket's heading; a later
	/// change of more than 90 degrees, for example from 20 to 130, counts as a dodge.
	/// </summary>
	void MissTarget()
	{
		if (CheckCanMissTarget())
		{
			if (Vector3.Distance(fl.position, TargetEnemy.carTransform.position) < 60)
			{
				if (TargetEnemy.ownerSide == 0)
				{
                    GamePresentation.staticScript.LaunchDodge(DodgeProcess, LeftRightTest.AngleDir(fl.forward, TargetEnemy.carTransform.forward, fl.up));
					isStartDodge = true;
				}
				if (angleDodge != 0 && Mathf.Abs(angleDodge - Vector3.Angle(TargetEnemy.carTransform.forward * -1, fl.forward)) > 90)
				{
					if (TargetEnemy.ownerSide == 0)
					{
						GamePresentation.staticScript.HideDodge();
						isStartDodge = false;
					}
					DodgeProcess();
				}
				else if (angleDodge == 0)
				{
					angleDodge = Vector3.Angle(TargetEnemy.carTransform.forward * -1, fl.forward);
				}
			}
		}
	}

	/// <summary>
	/// Ends the flight as a miss: clears the car's targeting state, explodes where the rocket is,
	/// and hides it; the dodge prompt can trigger it too.
	/// </summary>
	void DodgeProcess()
	{
		TargetEnemy.StartHideBackCamera = true;
		TargetEnemy.HaveTargeted = false;
		TargetEnemy.ResetBackCamera(fl);
		StartedFlying = false;
		FlyDuration = 0;
		GameObject effect = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, fl.position + 0.5f * Vector3.up, 0.5f);
		if ((effect.transform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 100 * 100)
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, effect.transform);
		HideRocket();
	}

    #endregion Methods
}
