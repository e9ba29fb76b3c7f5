/*
 * A cannonball that hops along the track's checkpoints toward a target car. On launch it builds
 * jumpingPath from every other checkpoint between the shooter's checkpoint and the target's,
 * raised one unit. Each frame, Flying moves it horizontally toward the head of that list at a
 * fixed speed, while a gravity-driven vertical velocity makes each hop an arc: it rises for half
 * the hop time, then falls. When a point is reached, the point is removed and the next hop starts.
 * When the list runs out, the path is rebuilt if the target has moved several checkpoints away;
 * otherwise the ball aims at the car itself. Player-owned targets get incoming warnings and a
 * dodge prompt, and a multiTarget ball chains once to the car ahead.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpingCannonBall : BaseAmmunition
{
	/// <summary>
	/// True during the rising half of a hop and false during the falling half.
	/// </summary>
	private bool isFlyingUp;
	private float timeSinceStartFlyingUp;
	private float timeSinceStartFlyingDown;
	/// <summary>
	/// Horizontal travel time of the current hop, computed as distance divided by
	/// FlyHorizontalSpeed; the rise lasts half of it.
	/// </summary>
	private float timeToTravelToNextPoint;
	/// <summary>
	/// The target's checkpoint index when the path was last built, compared later with its current
	/// index to decide whether to rebuild.
	/// </summary>
	private int targetCheckPointIndex;
	private int startCheckPointIndex;
	/// <summary>
	/// Once set, the vertical arc stops, and the flight direction keeps its vertical part, so the
	/// ball flies straight at the target.
	/// </summary>
	private bool isLastFlyPart;
	/// <summary>
	/// When true at impact, the ball relaunches once at the car ahead of the one it hit, and the
	/// flag is cleared.
	/// </summary>
	public bool multiTarget;

	/// <summary>
	/// Queue of hop points; index 0 is the current aim point, and Flying removes it once it is
	/// reached.
	/// </summary>
	private List<Vector3> jumpingPath;
	private float angleDodge;

	/// <summary>
	/// Flying grows the scale toward this value at 1 unit per second, and a hit restores it at
	/// once.
	/// </summary>
	private Vector3 normalSize = new Vector3(2f, 2f, 2f);
	/// <summary>
	/// Shooter and Target must be set before calling. Player-owned targets get this ball
	/// registered, and it is removed again in ReachTargetAnimate or DodgeProcess.
	/// </summary>
	public override void Init()
	{
		isReflected = false;
		gravityForce = 100.0f;
		hittedCharacters.Clear();
		IsRequireTargetObject = true;
		HasVerticalMovement = true;
		isLastFlyPart = false;

		LaunchFly(Shooter, Target);
		if (TargetEnemy.ownerSide == (int)OwnerSide.Player)
		{
			TargetEnemy.AddTargetingAmmunitions(this);
		}
	}

	/// <summary>
	/// With a null target, this only logs and returns, leaving the earlier target and path in
	/// place. Zero vertical velocity means the ball flies level until the first StartFlyUp.
	/// </summary>
	void LaunchFly(Car _shooter, Transform _target)
	{
		if (_target != null)
		{
			targetHitPoint = _target.FindChild("hit_point");
			TargetEnemy = _target.GetComponentInChildren<Car>();
		}
		else
		{
			Debug.LogError("Lack target");
			return;
		}

		if (targetHitPoint == null)
		{
			targetHitPoint = _target;
		}

		FlyHorizontalSpeed = 80.0f;
		FlyDuration = 9999f;
		angleDodge = 0;

		timeToReachHighestPos = 0;
		firstVerticalVelocity = 0;
		currentVerticalVelocity = firstVerticalVelocity;

		//Set up jump path
		startCheckPointIndex = _shooter.CheckPointTranform.ShooterIndex;
		// If the path is empty, Destination keeps its previous value.
		CalculateJumpingPath();
		if (jumpingPath.Count > 0)
		{
			Destination = jumpingPath[0];
		}
	}

	/// <summary>
	/// Example: start index 3 and target index 10 make i run from 5 to 10 with the flag toggling,
	/// so raised points are added for checkpoints 5, 7 and 9. Equal indices leave the path empty.
	/// </summary>
	void CalculateJumpingPath()
	{
		jumpingPath = new List<Vector3>();
		if (TargetEnemy == null)
		{
			Debug.LogError("TargetEnemy is null");
		}
		Checkpoint targetCheckPoint = TargetEnemy.CheckPointTranform;
		if (startCheckPointIndex < targetCheckPoint.OfficialIndex)
		{
			bool isJumpPoint = false;
			for (int i = startCheckPointIndex + 2; i <= targetCheckPoint.OfficialIndex; i++)
			{
				if (isJumpPoint)
				{
					jumpingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1.0f);
				}
				isJumpPoint = !isJumpPoint;
			}
		}
		else if (startCheckPointIndex > targetCheckPoint.OfficialIndex)
		{
			// The target is behind in index order, so the path wraps: it runs to the end of the
			// track, then from 1 onward, and the alternation flag carries across the wrap.
			bool isJumpPoint = false;
			for (int i = startCheckPointIndex + 2; i < TrackManager.checkPointTransforms.Length; i++)
			{
				if (isJumpPoint)
				{
					jumpingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1.0f);
				}
				isJumpPoint = !isJumpPoint;
			}


			for (int i = 1; i <= targetCheckPoint.OfficialIndex; i++)
			{
				if (isJumpPoint)
				{
					jumpingPath.Add(TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1.0f);
				}
				isJumpPoint = !isJumpPoint;
			}
		}
		targetCheckPointIndex = TargetEnemy.CheckPointTranform.OfficialIndex;
	}

	/// <summary>
	/// The starting velocity g·T/2 makes the vertical speed reach zero exactly at half the hop
	/// time. Example: distance 40 at speed 80 gives T = 0.5 and v0 = 0.25 × 100 = 25.
	/// </summary>
	void StartFlyUp()
	{
		float distanceFly = (Destination - fl.position).magnitude;
		timeToTravelToNextPoint = distanceFly / FlyHorizontalSpeed;

		firstVerticalVelocity = timeToTravelToNextPoint / 2 * gravityForce;
		currentVerticalVelocity = firstVerticalVelocity;
		isFlyingUp = true;
		timeSinceStartFlyingUp = 0;
	}

	void StartFlyDown()
	{
		isFlyingUp = false;
		timeSinceStartFlyingDown = 0;
	}

	/// <summary>
	/// Vertical and horizontal parts are added into one step. Reaching a hop point pops it and
	/// starts the next hop from exactly that point.
	/// </summary>
	protected override void Flying(float _deltaTime)
	{
		Vector3 verticalCurrentDistance = Vector3.zero;
		if (HasVerticalMovement && !isLastFlyPart)
		{
			if (isFlyingUp)
			{
				timeSinceStartFlyingUp += _deltaTime;
				currentVerticalVelocity = firstVerticalVelocity - gravityForce * timeSinceStartFlyingUp;
				// At the apex, if no more hop points remain, the rest of the flight is a straight
				// approach.
				if (timeSinceStartFlyingUp >= timeToTravelToNextPoint / 2)
				{
					if (jumpingPath.Count == 0)
					{
						isLastFlyPart = true;
					}
					StartFlyDown();
				}
				verticalCurrentDistance = Vector3.up * currentVerticalVelocity * _deltaTime;
			}
			else
			{
				timeSinceStartFlyingDown += _deltaTime;
				float preVerticalVelocity = currentVerticalVelocity;
				currentVerticalVelocity = gravityForce * timeSinceStartFlyingDown;
				// Predicts the height the ball would have on arrival at the current speed. If that
				// height is below the aim point, the previous frame's speed is kept instead of
				// accelerating, which limits the descent.
				float targetToStartPointDistance = (lastTargetPos - transform.position).magnitude;

				float eachFrameTimeTravelModel = targetToStartPointDistance / FlyHorizontalSpeed;
				float estimateFinalHeight = fl.position.y - eachFrameTimeTravelModel * currentVerticalVelocity;
				if (estimateFinalHeight < lastTargetPos.y)
				{
					currentVerticalVelocity = preVerticalVelocity;
				}
				verticalCurrentDistance = Vector3.down * currentVerticalVelocity * _deltaTime;
			}
		}

		// A dying target hides the ball, but the rest of this frame still runs.
		if (TargetEnemy != null)
		{
			if (TargetEnemy.IsDying || TargetEnemy.IsDied)
			{
				StartedFlying = false;
				EffectManager.Hide(gameObject, 0f);
			}
		}

		UpdateLastTargetPos();
		FlyHozirontalDirection = lastTargetPos - transform.position;
		// Hop flights are steered only in the horizontal plane; the arc supplies the height.
		if (!isLastFlyPart)
		{
			FlyHozirontalDirection -= Vector3.up * FlyHozirontalDirection.y;
		}
		Utility.SmoothLookAt(20f, lastTargetPos, transform);
		// Checked every frame, so the dodge prompt can be relaunched while the ball stays within
		// range.
		MissTarget();
		// A squared distance under 2 (about 1.41 units) counts as having reached the aim point.
		if (FlyHozirontalDirection.sqrMagnitude >= 2f)
		{
			FlyHozirontalDirection = FlyHozirontalDirection.normalized;
			lastFrameFlyDirection = FlyHozirontalDirection * FlyHorizontalSpeed * _deltaTime + verticalCurrentDistance;
			transform.position += lastFrameFlyDirection;
		}
		else
		{
			if (jumpingPath.Count > 0)
			{
				jumpingPath.RemoveAt(0);
			}
			if (jumpingPath.Count > 0)
			{
				// Snaps to the reached point so the next hop's distance and timing start from it.
				fl.position = Destination;
				Destination = jumpingPath[0];
				StartFlyUp();
				// When 15 or fewer hops remain, the target is warned 0.2 seconds per hop; for
				// example, 10 hops gives 2.0.
				if (jumpingPath.Count <= 15)
				{
					CheckNearTarget(jumpingPath.Count * 0.2f);
				}
			}
			else
			{
				if (IsSeparatedCheckPoint(targetCheckPointIndex, TargetEnemy.CheckPointTranform.OfficialIndex))//Khoang cach di xa nua, ko dap len xe
				{
					// Rebuilds from the old target checkpoint to the target's current one.
					startCheckPointIndex = targetCheckPointIndex;
					CalculateJumpingPath();
					if (jumpingPath.Count > 0)
					{
						Destination = jumpingPath[0];
					}
					StartFlyUp();
				}
				else//Neu gan do
				{
					// With the path empty, UpdateLastTargetPos falls back to the base target
					// tracking, so this last hop homes on the car.
					CheckNearTarget(0.2f);
					Destination = TargetEnemy.carTransform.position;
					StartFlyUp();
				}

			}
		}
		// Scale grows by 1 per second and is clamped to normalSize. For example, growing from 1 to
		// 2 takes one second.
		if (fl.localScale.x < normalSize.x)
		{
			fl.localScale += 1 * _deltaTime * Vector3.one;
			if (fl.localScale.x > normalSize.x)
			{
				fl.localScale = normalSize;
			}

		}
	}

	/// <summary>
	/// Uses 0.2 seconds per unit of distance; for example, 50 units gives 10.
	/// </summary>
	public override float GetIncomingCountdown(Car checkingTarget)
	{
		return (checkingTarget.carTransform.position - fl.position).magnitude * .2f;
	}

	/// <summary>
	/// The first warning, unless the ball is reflected, turns the target toward the ball and sets
	/// HaveTargeted. Later calls only pass the countdown.
	/// </summary>
	void CheckNearTarget(float comingCountdown)
	{
		if (!TargetEnemy.HaveTargeted && !isReflected)
		{
			TargetEnemy.LookAtAmmo(fl);
			TargetEnemy.HaveTargeted = true;
		}
		TargetEnemy.OnIncomingAmmunition(comingCountdown);
	}

	/// <summary>
	/// Returns true only when the index gap is at least 5. A gap of track length minus 4 or more
	/// also counts as near, because indices wrap. Example with 30 checkpoints: a gap of 3 is false,
	/// 10 is true, and 27 is false.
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
	/// While hops remain, the aim point is the head of the path.
	/// </summary>
	protected override void UpdateLastTargetPos()
	{
		if (jumpingPath.Count == 0)
		{
			base.UpdateLastTargetPos();
			return;
		}
		else
		{
			lastTargetPos = jumpingPath[0];
		}

	}


	/// <summary>
	/// The effect is parented to the car so it moves with it. Sound plays only within 100 units of
	/// the player car.
	/// </summary>
	protected override void ReachTargetAnimate(Car hittedTarget)
	{
		fl.localScale = normalSize;
		if (hittedTarget.ownerSide == (int)OwnerSide.Player)
		{
			hittedTarget.RemoveTargetingAmmunitions(this);
			GamePresentation.staticScript.HideDodge();
			isStartDodge = false;
		}
		hittedTarget.ResetBackCamera(fl);

		GameObject hitEffectPerfab = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + .5f * Vector3.up, .5f);
		hitEffectPerfab.transform.parent = hittedTarget.carTransform;
		if (!multiTarget)
		{
			EffectManager.HideImmediately(gameObject);
		}
		else
		{
			multiTarget = false;
			Vector3 targetForward = hittedTarget.carTransform.forward;
			// LaunchFly replaces this Destination whenever the new path is non-empty.
			Destination = gameObject.transform.position + SourceSkill.Range * targetForward;
			LaunchFly(hittedTarget, GameModel.GetAheadCar(hittedTarget).carTransform);
		}

		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
		}

	}

	protected override void HitTarget(Car hittedTarget)
	{
		// A player hit after a dodge prompt started, outside the tutorial, resets the current
		// map's dodge success count to 0.
		if (isStartDodge && hittedTarget.ownerSide == (int)OwnerSide.Player && !GameModel.IsInGameTutorial)
		{
			GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID] = 0;
		}
		// Called before HasBlockAssBack is read; damage and the skill effect apply only when it is
		// not set.
		hittedTarget.OnAssBackHit();
		if (!hittedTarget.HasBlockAssBack)
		{
			base.HitTarget(hittedTarget);
			SourceSkill.OnHitEffect(hittedTarget, this);
		}
	}

	protected override void Reflect(Car hittedTarget)
	{
		Target = Shooter.carTransform;
		Init();
		// Set after Init, because Init clears it.
		isReflected = true;
		// The reflect animation plays only within 50 units of the player car.
		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500f)
		{
			ReflectAnimate(hittedTarget);
		}
	}

	/// <summary>
	/// A miss is possible only once the target has been warned.
	/// </summary>
	bool CheckCanMissTarget()
	{
		if (TargetEnemy.HaveTargeted)
		{
			return true;
		}
		return false;
	}

	void MissTarget()
	{
		if (CheckCanMissTarget())
		{
			// Launches the dodge prompt when within 60 units of a player-owned target, with the
			// side taken from AngleDir.
			if (Vector3.Distance(fl.position, TargetEnemy.carTransform.position) < 60
				&& TargetEnemy.ownerSide == (int)OwnerSide.Player)
			{
				GamePresentation.staticScript.LaunchDodge(DodgeProcess, LeftRightTest.AngleDir(fl.forward, TargetEnemy.carTransform.forward, fl.up));
				isStartDodge = true;

			}
		}
	}

	/// <summary>
	/// The dodge UI calls this on a successful dodge. Clearing HaveTargeted lets later ammunition
	/// warn the target again; the explosion is shown at the ball's own position, with sound within
	/// 40 units of the player.
	/// </summary>
	void DodgeProcess()
	{
		TargetEnemy.RemoveTargetingAmmunitions(this);
		TargetEnemy.StartHideBackCamera = true;
		TargetEnemy.HaveTargeted = false;
		TargetEnemy.ResetBackCamera(fl);
				
		StartedFlying = false;

		FlyDuration = 0;
		GameObject hitEffectPerfab = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, fl.position + .5f * Vector3.up, .5f);
		if ((hitEffectPerfab.transform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 1600f)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hitEffectPerfab.transform);
		}
		EffectManager.HideImmediately(gameObject);
	}
}
