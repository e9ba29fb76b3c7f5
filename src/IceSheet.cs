/*
 * A thrown ice sheet that is fired as a physics projectile on a lob toward desPost. On landing on
 * layer 12 it becomes kinematic, sits on the ground and switches visuals. A car it hits loses
 * speed and gets an Exhausted ailment.
 */
using UnityEngine;

public class IceSheet : BaseAmmunition {
	private float timeSinceStartedFly;
	private Car tempShooter;
	public float lob = 0.8f;
	public GameObject obEnableAfter;
	public GameObject obEnableBefore;
	RaycastHit hitInfo;
	/// <summary>
	/// Bit mask for layer 12, used by the ground raycast in _OnTriggerEnter.
	/// </summary>
	int trackMask = 1 << 12;
	public Vector3 startingVelocity;
	public Vector3 desPost;
	
	public Rigidbody projectile; //rigidbody projectile to be instaniated
	public Transform spawnTarget;  //spawn point for projectile
	private Vector3 original;
	
	public override void Init () {
		base.Init ();
		
		this.HasVerticalMovement = false;
		this.IsRequireTargetObject = false;
		this.delay = -1.0f; //an other solution to show effect immediate after be instantiated (other solution is set StartedFlying = false)
		this.StartedFlying = false;
		this.cantBeReflected = true;
		
		this.obEnableAfter.SetActive(false);
		this.obEnableBefore.SetActive(true);

		gameObject.rigidbody.isKinematic = false;
	}
	
	protected override void _OnTriggerExit(Collider other)
	{		
		// Shooter is cleared once the sheet leaves the shooter's collider, so the shooter can be
		// hit by it later; HitTarget restores it.
		if (this.Shooter != null && other.transform.root == this.Shooter.carTransform) {
			this.tempShooter = this.Shooter;
			this.Shooter = null; //be temporary will not affect shooter until recieve hit callback
		}
	}
	
	protected override void ReachTargetAnimate (Car hittedTarget) {
		GameObject effect = EffectManager.ShowEffect (GraphicalEffect.SlowByIce, hittedTarget.carTransform.position - 0.4f * Vector3.up, 3.0f);
		effect.transform.parent = hittedTarget.carTransform;
		effect.GetComponent<KeepParentUpVector>().carTransform = hittedTarget.carTransform;
	}
	
	protected override void HitTarget (Car hittedTarget) {
		if (hittedTarget != this.Shooter) {
			if (this.tempShooter) {
				this.Shooter = this.tempShooter;
			}
			
			base.HitTarget (hittedTarget);
			
			// The slow (15, 3) and the 3-second Exhausted ailment with power 8000 are applied
			// together.
			hittedTarget.ReduceSpeed (15.0f, 3.0f);
			Ailment ailment = new Ailment (AilmentType.Exhausted);
			ailment.EffectDuration = 3.0f;
			ailment.PowerParameters.Add (8000.0f);
			hittedTarget.AddAilment (ailment);
		}
	}
	
	/// <summary>
	/// Solves start + n·v·dt + (n² + n)/2 · g·dt² = target for v, where n is lob times fixed
	/// updates per second. With a dt of 0.02 and a lob of 0.8, n = 0.8 × 50 = 40 steps.
	/// </summary>
	public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob, Vector3 gravity) {
		
		float dt =  Time.fixedDeltaTime;
		float fixedUpdatesPerSecond = Mathf.Ceil(1 / dt);
		float updatesToLob = lob * fixedUpdatesPerSecond;
		Vector3 gravityPerUpdate = dt * dt * gravity;
		Vector3 targetDist = targetPosition;
		Vector3 sourceResting = startingPosition;

		Vector3 velocity =  (sourceResting
		                     + ((updatesToLob * updatesToLob) + updatesToLob) * gravityPerUpdate / 2
		                     - targetDist) * -1 / updatesToLob;

		velocity /= dt;
		return velocity;
	}
	

	public void FireProjectile()
	{
		original = spawnTarget.position;
		startingVelocity = GetTrajectoryVelocity(spawnTarget.position, desPost, lob, Physics.gravity);
		gameObject.transform.position = spawnTarget.position;
		fl.forward = startingVelocity;
		// ForceMode.Impulse changes velocity by startingVelocity divided by the rigidbody's mass,
		// then a spin is added about the sheet's up axis.
		fl.rigidbody.AddForce(startingVelocity,ForceMode.Impulse);
		fl.rigidbody.AddTorque(fl.up * 20000);
	}
	
	protected override void _OnTriggerEnter(Collider other)
	{
		base._OnTriggerEnter(other);
		// Only a moving sheet touching layer 12 lands. The ray starts one unit above and looks
		// down 10 units for the surface point and normal.
		if(!gameObject.rigidbody.isKinematic && 
		   other.gameObject.layer == 12 &&
		   Physics.Raycast(gameObject.transform.position + Vector3.up,Vector3.down, out hitInfo, 10, trackMask))
		{
			{
				gameObject.rigidbody.isKinematic = true;
				gameObject.transform.up = hitInfo.normal;
				gameObject.transform.position = hitInfo.point;
				obEnableAfter.SetActive(true);
				obEnableBefore.SetActive(false);
			}
		}
	}
}
