using UnityEngine;

/// <summary>
/// Mine lobbed onto the road by physics; it stays on the track and hits any car that touches it.
/// </summary>
public class LandMine : BaseAmmunition
{
	public delegate void OnHitRoad(LandMine landmine);

	float timeSinceStartedFly;

	public bool hadActived;

	/// <summary>
	/// For 5 seconds after firing the shooter cannot trigger its own mine.
	/// </summary>
	private float shooterInvulCountdown = 5f;

	private Car tempShooter;

	public GameObject detectorDropObj;

	private RaycastHit hitInfo;

	public float lob = 1.0f;

	private int trackMask = 1 << 12; // track mask

	public Vector3 startingVelocity;

	public Vector3 desPost;

	public LineRenderer predictionLine;

	public Rigidbody projectile;

	public Transform spawnTarget;

	public LandMine otherLandMine;

	private Vector3 original;

	public OnHitRoad OnHitRoadCallBack;

	public override void Init()
	{
		base.Init();
		hadActived = false;
		HasVerticalMovement = false;
		IsRequireTargetObject = false;
		delay = -1f;
		StartedFlying = false;
		PunchObject(40f, 40f, 40f, 1f);
		IsDropAmmo = true;
		cantBeReflected = true;

		predictionLine.SetWidth(0.2f, 0.2f);
		gameObject.rigidbody.isKinematic = false;
		gameObject.transform.localScale *= .75f;
	}

	protected override void _Update(float _deltaTime)
	{
		if (shooterInvulCountdown > 0)
			shooterInvulCountdown -= _deltaTime;

		base._Update(_deltaTime);
	}

	protected override void _OnTriggerExit(Collider other)
	{
		// Shooter is cleared once the mine leaves the shooter's collider; it is restored in
		// HitTarget.
		if (Shooter != null && other.transform.root == Shooter.carTransform)
		{
			tempShooter = Shooter;
			Shooter = null;
		}
	}

	protected override void ReachTargetAnimate(Car hittedTarget)
	{
		hadActived = true;
		if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, hittedTarget.carTransform);
		}
		GameObject hitEffectPerfab = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, hittedTarget.carTransform.position + .5f * Vector3.up, .5f);
		hitEffectPerfab.transform.parent = hittedTarget.carTransform;
		EffectManager.HideImmediately(gameObject);
		EffectManager.HideImmediately(detectorDropObj);
	}

	protected override void HitTarget(Car hittedTarget)
	{
		if (tempShooter)
		{
			Shooter = tempShooter;
		}
		// The shooter is hit only after its grace time ends; any other car is hit at once.
		if (shooterInvulCountdown <= 0 || hittedTarget != Shooter)
		{
			base.HitTarget(hittedTarget);
			SourceSkill.OnHitEffect(hittedTarget, this);
		}
	}

	/// <summary>
	/// Launch velocity that reaches targetPosition after lob seconds, counted in physics steps.
	/// Example: fixedDeltaTime 0.02 and lob 1 give a 50-step flight.
	/// </summary>
	public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob, Vector3 gravity)
	{
		float timestep = Time.fixedDeltaTime;
		float physicsFramesPerSecond = Mathf.Ceil(1f / timestep);	
		float apexTime = lob * physicsFramesPerSecond; // frame
		Vector3 gravityScale = timestep * timestep * gravity;
		Vector3 p_T = targetPosition;
		Vector3 p_0 = startingPosition;
		// Discrete motion: p(n) = p0 + n*v*dt + (n*n+n)/2 * g*dt*dt, solved for v with n =
		// apexTime; the division turns the per-step displacement into a per-second velocity.
		Vector3 initialVelocity = (p_0 + (apexTime * apexTime + apexTime) * gravityScale / 2f - p_T) * -1f/apexTime;	// Projectile motion
		initialVelocity /= timestep;
		
		return initialVelocity;
	}

	public void FireProjectile()
	{
		shooterInvulCountdown = 5f;
		original = spawnTarget.position;
		startingVelocity = GetTrajectoryVelocity( spawnTarget.position, desPost, lob, Physics.gravity );

		gameObject.transform.position = spawnTarget.position;
		gameObject.rigidbody.AddForce(startingVelocity, ForceMode.VelocityChange);
	}

	private void UpdatePredictionLine()
	{
		// number of points on the trajectory which will be represented in the LineRenderer
		predictionLine.SetVertexCount(180);
		
		// the first position to be set is the starting point of the spawner
		Vector3 previousDrawPoint = spawnTarget.position;
		
		for (int ii = 0; ii < 180 ; ii++) {
			// grab a point on the trajectory arc
			Vector3 trajectoryPoint = GetTrajectoryPoint( spawnTarget.position, startingVelocity, ii, lob, Physics.gravity );
			
			// find out a vector between the old point and the newest one
			Vector3 discrepancy = trajectoryPoint - previousDrawPoint;
			discrepancy.Normalize();
			
			// here we'll do a raycast that goes from the last set position in the LineRenderer to the next different one, to check if we're about to hit something
			float distance = Vector3.Distance(trajectoryPoint, previousDrawPoint);
			RaycastHit hit ;
			hit = new RaycastHit();
			if (Physics.Raycast(previousDrawPoint, discrepancy, out hit, distance)) {
				// in case we hit something, we'll finish the line right there
				predictionLine.SetPosition(ii, hit.point);
				// Cut the line at the first hit so only the part before the obstacle is drawn.
				predictionLine.SetVertexCount(ii);
				break;
			}
			else {
				// if no obstacles were found, keep going
				previousDrawPoint = trajectoryPoint;
				
				// set new position to the line renderers
				predictionLine.SetPosition(ii, trajectoryPoint);
			}
		}
	}

	private Vector3 GetTrajectoryPoint( Vector3 startingPosition, Vector3 initialVelocity, float timestep, float lob, Vector3 gravity )
	{
		float physicsTimestep = Time.fixedDeltaTime;
		
		// v = v0 + a*t
		Vector3  stepVelocity = initialVelocity * physicsTimestep;
		
		// a = F/m
		Vector3 stepGravity = gravity * physicsTimestep * physicsTimestep;
		
		
		// Same discrete formula as GetTrajectoryVelocity, so the drawn line matches the launch;
		// timestep here counts physics steps, not seconds.
		return startingPosition + timestep * stepVelocity + (timestep * timestep + timestep) * stepGravity / 2;
	}

	protected override void _OnTriggerEnter(Collider other)
	{
		base._OnTriggerEnter(other);

		// Land only on first contact with the track layer (12) while still physical; the raycast
		// gives the road normal.
		if (!gameObject.rigidbody.isKinematic && other.gameObject.layer == 12
		    && Physics.Raycast(gameObject.transform.position + Vector3.up, Vector3.down, out hitInfo, 10f, trackMask))
		{
			gameObject.rigidbody.isKinematic = true;
			gameObject.transform.forward = hitInfo.normal;
			// Undo the 0.75 shrink from Init.
			gameObject.transform.localScale /= .75f;
			detectorDropObj = EffectManager.ShowEffect(GraphicalEffect.DetectorDrop, transform.position, 9999f);
			DetectorDropAmmo detectorDrop = detectorDropObj.GetComponent<DetectorDropAmmo>();
			detectorDrop.dropTransform = transform;

			// The callback runs only once the paired mine has landed as well.
			if (OnHitRoadCallBack != null && otherLandMine.rigidbody.isKinematic)
			{
				OnHitRoadCallBack(this);
			}
		}
	}
}
