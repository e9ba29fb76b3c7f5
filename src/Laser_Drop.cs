/*
 * A laser trap that is thrown in an arc toward desPost. On touching the track layer it becomes
 * kinematic, aligns to the surface, spreads its left and right markers apart and spawns a
 * detector. Each update pushes it sideways while either marker's downward ray misses the track.
 * The first hit on a car other than the shooter switches the laser on, and 30 seconds later the
 * trap and its detector are hidden.
 */
using UnityEngine;

public class Laser_Drop : BaseAmmunition
{
	public Transform laserDrop;

	public GameObject right;

	public GameObject left;

	public Transform laser;

	private bool isStarting;


	/// <summary>
	/// Seconds since activation; once past 30, the trap is hidden.
	/// </summary>
	private float TIMEDESTROY = 0;


	private RaycastHit hitInfo;

	public GameObject detectorDropObj;

	private float shooterInvulCountdown = 5f;

	/// <summary>
	/// Bit for layer 12, used by the landing raycast.
	/// </summary>
	private int trackMask = 1 << 12; // track mask

	public Vector3 startingVelocity;

	public Vector3 desPost;

	/// <summary>
	/// Flight time to desPost in seconds, counted as fixed physics steps.
	/// </summary>
	private float lob = 1.0f;

	public Rigidbody projectile;

	public Transform spawnTarget;

	private Vector3 original;
	public override void Init()
	{
		IsDropAmmo = true;
		laserDrop = transform;
		right.SetActive(false);
		left.transform.localPosition = new Vector3(0, 0, 0);
		gameObject.rigidbody.isKinematic = false;
		isStarting = false;
		laser.gameObject.SetActive(false);
		TIMEDESTROY = 0;
		hittedCharacters.Clear();
		cantBeReflected = true;
	}

	protected override void _Update(float _deltaTime)
	{
		if (shooterInvulCountdown > 0)
			shooterInvulCountdown -= _deltaTime;

		// Runs before the activation check, so repositioning happens even before the laser is
		// switched on.
		UpdatePos();

		if (isStarting != true)
		{
			return;
		}

		TIMEDESTROY += _deltaTime;

		if (TIMEDESTROY > 30f)
		{
			EffectManager.Hide(gameObject,0);
			EffectManager.Hide(detectorDropObj,0);
		}
	}

	protected override void ReachTargetAnimate(Car hittedTarget)
	{
		if (hittedTarget == Shooter)
			return;

		// Moves the trap one unit back along its forward axis and 0.1 up.
		transform.position -= transform.forward - Vector3.up * .1f;

		GameObject hitEffectPerfab =  EffectManager.ShowEffect(GraphicalEffect.Burn, hittedTarget.carTransform.position + .5f * Vector3.up, 10f);
		hitEffectPerfab.transform.parent = hittedTarget.carTransform;
	}

	protected override void HitTarget(Car hittedTarget)
	{
		if (hittedTarget == Shooter)
			return;

		if (!isStarting)
		{
			laser.gameObject.SetActive(true);
			isStarting = true;

			// Sound plays only within 40 units of the player car.
			if ((fl.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 1600f)
			{
				SoundManager.PlayClipEnum(SoundClipEnum.laser_bomb_activated, 0, fl);
			}
		}
		// Applies on every hit, not only the first.
		SourceSkill.OnHitEffect(hittedTarget, this);
	}

	/// <summary>
	/// If only the right marker is off the track, the trap shifts one unit to its left, and the
	/// reverse for the left marker. If both are off, the shifts cancel.
	/// </summary>
	private void UpdatePos()
	{
		if (CheckBoundR())
		{
			laserDrop.position += laserDrop.right * -1.0f;
		}
		if (CheckBoundL())
		{
			laserDrop.position += laserDrop.right * 1.0f;
		}
	}

	/// <summary>
	/// True when the downward ray from the right marker hits nothing, or hits something outside
	/// layer 12.
	/// </summary>
	private bool CheckBoundR()
	{
		RaycastHit hit;
		hit = new RaycastHit();
		if (Physics.Raycast(right.transform.position, right.transform.up * -1, out hit) && hit.transform.gameObject.layer == 12)
		{
			return false;
		}
		return true;
	}

	private bool CheckBoundL()
	{
		RaycastHit hit;
		hit = new RaycastHit();
		if (Physics.Raycast(left.transform.position, left.transform.up * -1, out hit) && hit.transform.gameObject.layer == 12)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// N = lob × steps per second, the number of fixed steps to reach the target. Solving p_T = p_0
	/// + N·v·dt + (N²+N)/2·g·dt² for v gives the result. Example: fixedDeltaTime 0.02 and lob 1
	/// give N = 50.
	/// </summary>
	public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob, Vector3 gravity)
	{
		float timestep = Time.fixedDeltaTime;
		float physicsFramesPerSecond = Mathf.Ceil(1f / timestep);	
		float apexTime = lob * physicsFramesPerSecond;
		Vector3 gravityScale = timestep * timestep * gravity;
		Vector3 p_T = targetPosition;
		Vector3 p_0 = startingPosition;
		Vector3 initialVelocity = (p_0 + (apexTime * apexTime + apexTime) * gravityScale / 2f - p_T) * -1f/apexTime;	// Projectile motion
		initialVelocity /= timestep;
		
		return initialVelocity;
	}

	/// <summary>
	/// desPost must be set first. VelocityChange sets the velocity regardless of mass.
	/// </summary>
	public void FireProjectile()
	{
		original = spawnTarget.position;
		startingVelocity = GetTrajectoryVelocity( spawnTarget.position, desPost, lob, Physics.gravity );
		
		gameObject.transform.position = spawnTarget.position;
		gameObject.rigidbody.AddForce(startingVelocity, ForceMode.VelocityChange);
	}

	protected override void _OnTriggerEnter(Collider other)
	{
		base._OnTriggerEnter(other);
		// Handles only the first landing while not yet kinematic, confirmed by a 10-unit downward
		// ray against the track mask.
		if (!gameObject.rigidbody.isKinematic && other.gameObject.layer == 12
		    && Physics.Raycast(gameObject.transform.position + Vector3.up, Vector3.down, out hitInfo, 10f, trackMask))
		{
			gameObject.rigidbody.isKinematic = true;
			gameObject.transform.up = hitInfo.normal;
			gameObject.transform.position = hitInfo.point;
			right.SetActive(true);
			// Moves the left marker 11 units out so the two markers straddle the trap.
			left.transform.localPosition = new Vector3(11, 0, 0);
			detectorDropObj = EffectManager.ShowEffect(GraphicalEffect.DetectorDrop, transform.position, 9999f);
			DetectorDropAmmo detectorDrop = detectorDropObj.GetComponent<DetectorDropAmmo>();
			detectorDrop.dropTransform = transform;
			detectorDropObj.GetComponent<SphereCollider>().radius = 0.2f;
		}
	}
}
