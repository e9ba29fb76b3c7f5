/*
 * Steers a homing cannonball along the track toward a target car, and if needed on to a second
 * car. Init and LaunchFly find the target's Car and hit point. CalculateFlyingPath then turns
 * every other checkpoint between the launcher and the target into a waypoint one unit up. Each
 * Flying step aims at the first waypoint through UpdateLastTargetPos and drops it once within
 * reach. Near the end it warns the target and lets it dodge. Reflect swaps Target, secondTarget
 * and Shooter and runs Init again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoundTargetCannonBall : BaseAmmunition {
	private float nextPathDistance = 1.0f;
	private float timeSinceStartFlyingUp;
	private float timeSinceStartFlyingDown;
	private float timeToTravelToNextPoint;
	/// <summary>
	/// Target's checkpoint index when the path was last built; Flying compares it with the target's
	/// current index to decide whether to rebuild the path.
	/// </summary>
	private int targetCheckPointIndex;
	/// <summary>
	/// Index the waypoint walk starts after: the launcher's ShooterIndex in LaunchFly, or the
	/// previous targetCheckPointIndex when Flying rebuilds the path.
	/// </summary>
	private int startCheckPointIndex;
	private bool isLastFlyPart;
	/// <summary>
	/// When true and secondTarget is set, a hit relaunches the ball at secondTarget instead of
	/// hiding it; the relaunch clears this flag, so there is at most one extra leg per launch.
	/// </summary>
	public bool multiTarget;
	public Transform secondTarget;
	public Transform modelTransform;
	/// <summary>
	/// Seconds of extra climb at 2 units per second, counted down in Flying; Init does not reset
	/// it.
	/// </summary>
	public float forceFlyUpDuration;
	
	private List<Vector3> flyingPath;
	/// <summary>
	/// Set by Reflect to the car that was being targeted; Init launches from it once and then
	/// clears it, so later Init calls use Shooter again.
	/// </summary>
	private Car reflectShooter;
	/// <summary>
	/// Angle recorded when a dodge first becomes possible; 0 means nothing is recorded yet.
	/// LaunchFly resets it.
	/// </summary>
	private float angleDodge;
	
	public override void Init () {
		this.isReflected = false;
		this.gravityForce = 10.0f;

		this.hittedCharacters.Clear ();
		this.IsRequireTargetObject = true;
		this.HasVerticalMovement = true;
		
		// A reflected ball starts its path from the reflecting car's checkpoint, not the original
		// shooter's.
		if (this.reflectShooter != null) {
			this.LaunchFly (this.reflectShooter, Target);
		} else {
			this.LaunchFly (Shooter, Target);
		}
		
		this.reflectShooter = null;
		
		// The ball is registered on TargetEnemy when either TargetEnemy or the car on secondTarget
		// has ownerSide 0. HideRocket, ReachTargetAnimate and DodgeProcess remove it again.
		if (this.TargetEnemy.ownerSide == 0) {
			this.TargetEnemy.AddTargetingAmmunitions (this);
		} else if (this.secondTarget != null) {
			if (this.secondTarget.GetComponent<Car>().ownerSide == 0) {
				this.TargetEnemy.AddTargetingAmmunitions (this);
			}
		}
	}
	
	/// <summary>
	/// Resolves the hit point and target Car, resets the vertical motion values, and builds the
	/// waypoint list. Without a target it logs and returns; if the target has no Car the ball is
	/// hidden at once.
	/// </summary>
	private void LaunchFly (Car _shooter, Transform _target) {
		if (_target != null) {
			this.targetHitPoint = _target.FindChild ("hit_point");
			this.TargetEnemy = _target.GetComponentInChildren<Car>();
		} else {
			this.TargetEnemy = null;
			Debug.LogError ("Lack target");
			return;
		}
		
		// Without a "hit_point" child, the target transform itself is used as the aim point.
		if (this.targetHitPoint == null) {
			this.targetHitPoint = _target; 
		}
		
		if (this.TargetEnemy == null) {
			EffectManager.HideImmediately (this.gameObject);
			return;
		}
		
		this.FlyDuration = 9999.0f; //temporarily set too big flightTime, and hide rocket if it be out of time when hit target prior to
		this.angleDodge = 0.0f;
		
		this.timeToReachHighestPos = 0.0f;
		this.firstVerticalVelocity = 0.0f;
		this.currentVerticalVelocity = this.firstVerticalVelocity;
		
		this.startCheckPointIndex = _shooter.CheckPointTranform.ShooterIndex;
		this.CalculateFlyingPath ();
		
		// With no waypoints, Destination keeps its earlier value; UpdateLastTargetPos then falls
		// back to the base target position.
		if (this.flyingPath.Count > 0) {
			this.Destination = this.flyingPath[0];
		}
	}
	
	/// <summary>
	/// For the start index 3 and the target index 8, i runs from 4 to 8, and the toggle adds the
	/// poses at 4 and 6. Every second checkpoint becomes a waypoint. If the two indices are equal,
	/// the path stays empty.
	/// </summary>
	private void CalculateFlyingPath () {
		this.flyingPath = new List<Vector3>();
		if (this.TargetEnemy == null) {
			Debug.LogError ("TargetEnemy is null");
		}
		
		Checkpoint targetCheckPoint = this.TargetEnemy.CheckPointTranform;
		
		if (this.startCheckPointIndex < targetCheckPoint.OfficialIndex) {
			
			bool isUseCheckPoint = false;
			
			for (int i = this.startCheckPointIndex + 1; i <= targetCheckPoint.OfficialIndex; i++) {
				
				if (isUseCheckPoint) {
					this.flyingPath.Add (TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1.0f);
				}
				
				isUseCheckPoint = !isUseCheckPoint;
			}
			
		} else if (this.startCheckPointIndex > targetCheckPoint.OfficialIndex) {
			bool isUseCheckPoint = false;
			
			// The target is behind on the track, so the walk goes to the last checkpoint and then
			// wraps to index 1. The toggle carries over between the two loops, so alternation
			// continues across the wrap.
			for (int i = this.startCheckPointIndex + 1; i < TrackManager.checkPointTransforms.Length; i++) {
				
				if (isUseCheckPoint) {
					this.flyingPath.Add (TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1.0f);
				}
				
				isUseCheckPoint = !isUseCheckPoint;
			}
			
			for (int i = 1; i <= targetCheckPoint.OfficialIndex; i++) {
				if (isUseCheckPoint) {
					this.flyingPath.Add (TrackManager.CheckPointPoses[i - 1] + Vector3.up * 1.0f);
				}
				
				isUseCheckPoint = !isUseCheckPoint;
			}
		}
		
		this.targetCheckPointIndex = this.TargetEnemy.CheckPointTranform.OfficialIndex;
	}
	
	/// <summary>
	/// Each step may lift the ball and stops it if the target is gone or dying. It moves the ball
	/// along its facing while the aim point is at least √3 units away (sqrMagnitude 3). Otherwise
	/// it advances to the next waypoint or replans.
	/// </summary>
	protected override void Flying (float _deltaTime) {
		if (this.forceFlyUpDuration > 0.0f) {
			this.fl.position = this.fl.position + 2.0f * Vector3.up * _deltaTime; //force fly up at first to avoid objects above (for example trees)
			this.forceFlyUpDuration -= _deltaTime;
		}
		
		if (this.TargetEnemy != null) {
			if (this.TargetEnemy.IsDying || this.TargetEnemy.IsDied) {
				this.StartedFlying = false;
				this.FlyDuration = 0.0f;
				this.HideRocket ();
			}
		} else {
			this.StartedFlying = false;
			this.FlyDuration = 0.0f;
			this.HideRocket ();
		}
		
		if (this.Target == null && this.secondTarget == null) {
			this.StartedFlying = false;
			this.FlyDuration = 0.0f;
			this.HideRocket ();
		}
		
		this.UpdateLastTargetPos ();
		
		// FlyHozirontalDirection holds the offset to the aim point. Movement uses fl.forward,
		// which SmoothLookAt turns gradually, so the ball curves instead of snapping.
		this.FlyHozirontalDirection = (this.lastTargetPos - this.fl.position);
		
		Utility.SmoothLookAt (30.0f, this.lastTargetPos, this.fl);
		this.MissTarget ();
		
		if (this.FlyHozirontalDirection.sqrMagnitude >= 3) {
			this.FlyHozirontalDirection = this.FlyHozirontalDirection.normalized;
			this.lastFrameFlyDirection = this.FlyHozirontalDirection * this.FlyHorizontalSpeed * _deltaTime;
			
			this.fl.position = this.fl.position + this.FlyHorizontalSpeed * _deltaTime * this.fl.forward;
		} else {
			// Within about 1.73 units of the waypoint, it is consumed and the next one becomes the
			// aim.
			if (this.flyingPath.Count > 0) {
				this.flyingPath.RemoveAt(0);
			}
			
			if (this.flyingPath.Count > 0) {
				this.Destination = flyingPath[0];
				this.nextPathDistance = (this.Destination - this.fl.position).magnitude;
				this.StartNextPath ();
				
				// With 15 or fewer waypoints left, the target is warned, with 0.2 seconds per
				// waypoint; for example, 10 waypoints give a countdown of 2.0.
				if (this.flyingPath.Count <= 15) {
					this.CheckNearTarget (this.flyingPath.Count * 0.2f);
				}
			} else {
				this.CheckNearTarget (0.2f);
				
				// Path exhausted: if the target has moved far along the track since planning, a
				// new path starts from the old target checkpoint; otherwise the ball homes on the
				// car's position.
				if (this.IsSeparatedCheckPoint (this.targetCheckPointIndex, this.TargetEnemy.CheckPointTranform.OfficialIndex)) {
					this.startCheckPointIndex = this.targetCheckPointIndex;
					this.CalculateFlyingPath ();
					
					if (this.flyingPath.Count > 0) {
						this.Destination = this.flyingPath[0];	
						this.nextPathDistance = (this.Destination - this.fl.position).magnitude;
					}
				} else {
					this.Destination = this.TargetEnemy.carTransform.position;
					this.StartNextPath();
				}
			}
		}
	}
	
	/// <summary>
	/// Countdown is 0.2 per unit of distance, so a car 50 units away gets 10.
	/// </summary>
	public override float GetIncomingCountdown(Car checkingTarget) {
		return (checkingTarget.carTransform.position - this.fl.position).magnitude * 0.2f;
	}
	
	/// <summary>
	/// Makes the target look at the ball once per targeting, but not for a reflected ball, and
	/// reports the countdown each time.
	/// </summary>
	private void CheckNearTarget (float comingCountdown) {
		if (!this.TargetEnemy.HaveTargeted && !this.isReflected) {
			this.TargetEnemy.LookAtAmmo (this.fl);
			this.TargetEnemy.HaveTargeted = true;
		}
			
		this.TargetEnemy.OnIncomingAmmunition (comingCountdown);
	}
	
	private void StartNextPath () {
		// Travel time is the distance to Destination divided by horizontal speed; it is measured
		// from transform, while movement uses fl.
		this.timeToTravelToNextPoint = (this.Destination - this.transform.position).magnitude / this.FlyHorizontalSpeed;
	}

	/// <summary>
	/// Indices count as separated when they are at least 5 apart but less than the checkpoint count
	/// minus 4 apart. With 40 checkpoints, gaps of 3 and 37 give false and 20 gives true. Gaps near
	/// the full length count as close because the track wraps.
	/// </summary>
	private bool IsSeparatedCheckPoint (int firstIndex, int secondIndex) {
		if (Mathf.Abs (secondIndex - firstIndex) < 5) {
			return false;
		}
			
		if (Mathf.Abs (secondIndex - firstIndex) >= TrackManager.checkPointTransforms.Length - 4) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// While waypoints remain, the aim is the next waypoint; only afterwards does the base class
	/// supply the target position.
	/// </summary>
	protected override void UpdateLastTargetPos() {
		if (this.flyingPath.Count == 0) {
			base.UpdateLastTargetPos ();
		} else {
			this.lastTargetPos = this.flyingPath[0];
		}
	}
	
	/// <summary>
	/// Shows the hit effect attached to the car. The explosion sound plays only within 100 units of
	/// the player car (sqrMagnitude 10000).
	/// </summary>
	protected override void ReachTargetAnimate (Car hittedTarget) {
		if (hittedTarget.ownerSide == 0) {
			hittedTarget.RemoveTargetingAmmunitions (this);
			GamePresentation.staticScript.HideDodge ();
			this.isStartDodge = false;
		}
		
		GameObject effect = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
		
		if ((this.fl.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000.0f) {
			SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0.0f, hittedTarget.carTransform);
		}
		
		effect.transform.parent = hittedTarget.carTransform;
			
		hittedTarget.ResetBackCamera (this.fl);
			
		// A multi-target ball relaunches from the car just hit toward secondTarget, re-enabling
		// target and vertical movement for the new leg.
		if (!this.multiTarget) {
			this.HideRocket ();
		} else {
			if (this.secondTarget != null) {
				this.multiTarget = false;
				
				this.IsRequireTargetObject = true;
				this.HasVerticalMovement = true;
				
				this.delay = Time.fixedDeltaTime;
				
				this.LaunchFly (hittedTarget, this.secondTarget);
				
			} else {
				this.HideRocket();
			}
		}
	}
	
	private void HideRocket () {
		// Unregisters from whichever tracked car has ownerSide 0, then hides the object and clears
		// the dodge flag.
		if (this.TargetEnemy != null && this.TargetEnemy.ownerSide == 0) {
			this.TargetEnemy.RemoveTargetingAmmunitions (this);
		} else if (this.secondTarget != null) {
			if (this.secondTarget.GetComponent<Car>().ownerSide == 0) {
				this.secondTarget.GetComponent<Car>().RemoveTargetingAmmunitions (this);
			}
		}
		
		EffectManager.HideImmediately (this.gameObject);
		this.isStartDodge = false;
	}
	
	/// <summary>
	/// Damage and skill effects apply only if the car's OnAssBackHit response leaves
	/// HasBlockAssBack false.
	/// </summary>
	protected override void HitTarget (Car hittedTarget) {
		if (this.isStartDodge && hittedTarget.ownerSide == 0) {
			GameManager.NumberDodSuccessSequence = 0; //target can't dodge
		}
		
		hittedTarget.OnAssBackHit ();
		if (!hittedTarget.HasBlockAssBack) {
			base.HitTarget (hittedTarget);
			this.SourceSkill.OnHitEffect (hittedTarget, this);
		}
	}
	
	/// <summary>
	/// Checks whether secondTarget and Shooter are still alive, then picks a new route. With both,
	/// it flies to secondTarget and then back to Shooter. With one, it flies only to that one. With
	/// neither, the ball is hidden. The reflect animation plays only within 50 units of the player
	/// car.
	/// </summary>
	protected override void Reflect (Car hittedTarget) {
		this.reflectShooter = this.Target.GetComponentInChildren<Car>();
		
		bool isTargetExist = true;
		bool isShooterExist = true;
		
		//check if reflect requirement is satisfied
		if (this.secondTarget == null) {
			isTargetExist = false;
		} else {
			Car secondHolder = this.secondTarget.GetComponentInChildren<Car>();
			if (secondHolder.IsDied || secondHolder.IsDying) {
				isTargetExist = false;
			}
		}
		
		if (this.Shooter == null) {
			isShooterExist = false;
		} else {
			if (this.Shooter.IsDied || this.Shooter.IsDying) {
				isShooterExist = false;
			}
		}
		
		if (isTargetExist && isShooterExist) {
			this.Target = this.secondTarget;
			this.secondTarget = this.Shooter.carTransform;
			this.multiTarget = true;
			
			this.Init ();
			this.isReflected = true;
		} else if (!isTargetExist && isShooterExist) {
			this.Target = this.Shooter.carTransform;
			this.multiTarget = false;
			
			this.Init ();
			this.isReflected = true;
		} else if (isTargetExist && !isShooterExist) {
			this.Target = this.secondTarget;
			this.multiTarget = false;
			
			this.Init ();
			this.isReflected = true;
		} else {
			this.HideRocket ();
		}
		
		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500) {
			this.ReflectAnimate (hittedTarget);
		}
	}
	
	private bool CheckCanMissTarget () {
		if (this.TargetEnemy.HaveTargeted) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Once the target has looked at the ball and is within 60 units, a dodge prompt is offered for
	/// ownerSide 0 cars. The first approach angle is stored. If the angle later differs from it by
	/// more than 90 degrees, the ball explodes in place, with sound within 40 units of the player.
	/// </summary>
	private void MissTarget () {
		if (this.CheckCanMissTarget()) {
			if (Vector3.Distance (this.fl.position, this.TargetEnemy.carTransform.position) < 60.0f) {
				
				if (this.TargetEnemy.ownerSide == 0) {				
					GamePresentation.staticScript.LaunchDodge (this.DodgeProcess, LeftRightTest.AngleDir (this.fl.forward, TargetEnemy.carTransform.forward, this.fl.up)); 
					this.isStartDodge = true;
				}
				
				if (this.angleDodge != 0.0f && Mathf.Abs (this.angleDodge - Vector3.Angle (TargetEnemy.carTransform.forward * -1.0f, this.fl.forward)) > 90.0f) {
					if (this.TargetEnemy.ownerSide == 0) {
						GamePresentation.staticScript.HideDodge ();
						this.isStartDodge = false;
					}

					this.StartedFlying = false;
					this.FlyDuration = 0.0f;
				
					GameObject effect = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, this.fl.position + 0.5f * Vector3.up, 0.5f);
					
					if ((this.fl.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 1600.0f) {
						SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0.0f, this.fl);
					}
					
					this.HideRocket();
				} else if (this.angleDodge == 0.0f) {
					this.angleDodge = Vector3.Angle (TargetEnemy.carTransform.forward * -1.0f, this.fl.forward);
				}
			}
		}
	}

	/// <summary>
	/// Called back when a dodge succeeds. It releases the target's camera and targeting state,
	/// stops the flight and explodes the ball where it is.
	/// </summary>
	private void DodgeProcess () {
		this.TargetEnemy.RemoveTargetingAmmunitions (this);
		this.TargetEnemy.StartHideBackCamera = true;
		this.TargetEnemy.HaveTargeted = false;
		this.TargetEnemy.ResetBackCamera (this.fl);
		
		this.StartedFlying = false;
		this.FlyDuration = 0.0f;
					
		GameObject effect = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, this.fl.position + 0.5f * Vector3.up, 0.5f);
		
		if ((this.fl.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 1600.0f) {
			SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0.0f, this.fl);
		}
		
		this.HideRocket();
	}
}
