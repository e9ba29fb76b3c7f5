/*
 * Flies a cannonball in two phases. In phase 0 it flies 0.5 seconds with no target toward
 * Destination, by default one unit above the launch point. When it arrives, the base class calls
 * ReachedDestinationWithNoTarget, which switches to phase 1. Phase 1 homes on phase1Target for 5
 * seconds. Within 100 units in phase 1, the target is warned and may dodge through MissTarget and
 * DodgeProcess.
 */
using UnityEngine;

public class GlobalCannonBall : BaseAmmunition {
	private int currentPhase;
	public Transform phase1Target;
	
	private float firstPhaseFlyDuration = 0.5f;
	private float secondPhaseFlyDuration = 5.0f;
	
	private float angleDodge;
	
	public override void Init () {
		// A zero Destination is treated as unset, so phase 0 just rises one unit.
		if (this.Destination == Vector3.zero) {
			this.Destination = this.fl.position + Vector3.up;
		}
		
		this.HasVerticalMovement = true;
		this.IsRequireTargetObject = false;
		
		this.FlyDuration = this.firstPhaseFlyDuration;
		this.currentPhase = 0;
		this.angleDodge = 0.0f;
		
		this.turnSpeed = 10.0f;
		this.isDampedTurning = true;
		
		base.Init ();
	}
	
	public override float GetIncomingCountdown(Car checkingTarget) {
		return this.FlyDuration;
	}
	
	/// <summary>
	/// The speed is set so that 1.5 times the straight distance is covered in FlyDuration. For
	/// example, 40 units give 40 × 1.5 / 5 = 12. A missing target or Car hides the ball.
	/// </summary>
	private void ChangeToPhase1 () {
		// Destination is reset to zero, so a later Init on this object picks the default rise
		// point again.
		this.Destination = Vector3.zero;
		this.currentPhase = 1;
		
		this.IsRequireTargetObject = true;
		this.Target = this.phase1Target;
		
		if (this.Target != null) {
			this.FlyDuration = this.secondPhaseFlyDuration;
			
			this.targetHitPoint = this.Target.FindChild ("hit_point");
			this.TargetEnemy = this.Target.GetComponentInChildren<Car>();
			
			if (this.TargetEnemy == null) {
				EffectManager.Hide (this.gameObject, 0.0f);
			} else if (this.TargetEnemy.ownerSide == 0) {
				this.TargetEnemy.AddTargetingAmmunitions (this);
			}
				
			if (this.targetHitPoint == null) {
				this.targetHitPoint = this.Target; 
			}
			
			this.FlyHorizontalSpeed = (this.targetHitPoint.position - this.fl.position).magnitude * 1.5f / this.FlyDuration;
		} else { //target is destroyed
			EffectManager.Hide (this.gameObject, 0.0f);
		}
	}
	
	protected override void Flying (float _deltaTime) {
		base.Flying (_deltaTime);
		
		if (this.currentPhase == 1 && this.TargetEnemy != null && Vector3.Distance (this.fl.position, this.TargetEnemy.carTransform.position) < 100.0f) { 		
			if (!this.TargetEnemy.HaveTargeted && !this.isReflected) {
				this.TargetEnemy.LookAtAmmo (this.fl);
				this.TargetEnemy.HaveTargeted = true;
			}
			
			this.MissTarget ();
		}
	}
	
	protected override void ReachedDestinationWithNoTarget () {
		if (this.currentPhase == 0) {
			this.ChangeToPhase1 ();
		}
	}
	
	protected override void ReachTargetAnimate (Car hittedTarget) {
		// Pulls the ball back one unit along its facing and up 0.1 before the effect.
		this.transform.position -= this.transform.forward - Vector3.up * 0.1f;
		
		if (hittedTarget.ownerSide == 0) {
			GamePresentation.staticScript.HideDodge ();
			this.isStartDodge = false;
		}
		
		hittedTarget.ResetBackCamera (this.fl);
		
		GameObject effect = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
		if (hittedTarget != null && hittedTarget.ownerSide == 0) {
			hittedTarget.RemoveTargetingAmmunitions (this);
		}
		
		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000.0f) {
			SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0.0f, hittedTarget.carTransform);
		}
		
		effect.transform.parent = hittedTarget.carTransform;
		
		EffectManager.HideImmediately (this.gameObject);
	}
	
	/// <summary>
	/// Damage and skill effects apply only if the car's OnGlobalHit response leaves
	/// HasBlockGlobalAbility false.
	/// </summary>
	protected override void HitTarget (Car hittedTarget) {
		if (this.isStartDodge && hittedTarget.ownerSide == 0) {
			GameManager.NumberDodSuccessSequence = 0; //target can't dodge
		}
		bool check = false;
		hittedTarget.OnGlobalHit (out check);
		if (!hittedTarget.HasBlockGlobalAbility) {
			base.HitTarget (hittedTarget);
			this.SourceSkill.OnHitEffect (hittedTarget, this);
		}
	}
	
	/// <summary>
	/// Keeps phase1Target in step with the reflected Target, so a later phase change aims at the
	/// new target.
	/// </summary>
	protected override void ReflectRequireTargetAmmo (Car hittedTarget) {
		base.ReflectRequireTargetAmmo (hittedTarget);
		
		this.phase1Target = this.Target;
	}
	
	private bool CheckCanMissTarget () {
		if (this.TargetEnemy.HaveTargeted) {
			return true;
		}
		
		return false;
	}
	
	private void MissTarget () {
		if (this.CheckCanMissTarget()) {
			if (Vector3.Distance (this.fl.position, this.TargetEnemy.carTransform.position) < 60.0f) {
				
				if (this.TargetEnemy.ownerSide == 0) {
					// The dodge side comes from the ball's forward against the car's down vector.
					GamePresentation.staticScript.LaunchDodge (this.DodgeProcess, LeftRightTest.AngleDir (this.fl.forward, TargetEnemy.carTransform.up * -1.0f, this.fl.forward)); 
					this.isStartDodge = true;
				}
			}
		}
	}
	
	private void DodgeProcess () {
		this.TargetEnemy.StartHideBackCamera = true;
		this.TargetEnemy.HaveTargeted = false;
		this.TargetEnemy.ResetBackCamera (this.fl);
		
		this.StartedFlying = false;
		this.FlyDuration = 0.0f;
					
		GameObject effect = EffectManager.ShowEffect (GraphicalEffect.HitByCannonBall, this.fl.position + 0.5f * Vector3.up, 0.5f);
		
		if ((effect.transform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 1600.0f) {
			SoundManager.PlayClipEnum (SoundClipEnum.explodemini, 0.0f, effect.transform);
		}
		
		this.TargetEnemy.RemoveTargetingAmmunitions (this);
		EffectManager.HideImmediately (this.gameObject);
	}
}
