/*
 * Drives a thrown drop weapon. FireProjectile launches the body on a ballistic arc toward desPost;
 * when it touches the environment layer it snaps to the ground, spawns a drop detector and parks
 * the shooter reference. When a car sets it off, ReachTargetAnimate hits every car within 20 units
 * and hides the barrel and its detector. For five seconds after launch, HitTarget spares the
 * shooter.
 */
using System.Collections.Generic;
using UnityEngine;
public class WeaponsBarrel : BaseAmmunition
{
/// <summary>
/// Restarted by FireProjectile and counted down in _Update; while positive, HitTarget skips the
/// shooter.
/// </summary>
private float shooterInvulCountdown = 5.0f;
private float timeSinceStartedFly = 0f;
public bool hadActived = false;
/// <summary>
/// Keeps Shooter while the barrel lies on the ground so HitTarget can put it back.
/// </summary>
private Car tempShooter;
public GameObject detectorDropObj;
private RaycastHit hitInfo;
public Vector3 startingVelocity;
public Vector3 desPost;
public Rigidbody projectile;
public Transform spawnTarget;
/// <summary>
/// Layer mask for the ground raycast in _OnTriggerEnter.
/// </summary>
private int trackMask = 1 << LoadingManager.ENVIRONMENT_LAYER;
private Vector3 original;
public float lob = 0.8f;

    public override void Init()
    {
        IsDropAmmo = true;

        base.Init();
        hadActived = false;
        HasVerticalMovement = false;
        IsRequireTargetObject = false;
        delay = -1f;
        StartedFlying = false;
        cantBeReflected = true;
        // Non-kinematic so the impulse in FireProjectile moves it; landing makes it kinematic
        // again.
        gameObject.rigidbody.isKinematic = false;
    }

    protected override void _Update(float _deltaTime){
        base._Update(_deltaTime);

        if(shooterInvulCountdown>0f){
            shooterInvulCountdown -= _deltaTime;
        }
    }

    protected override void ReachTargetAnimate(Car hittedTarget){
        hadActived = true;
        
        GameObject  effect  = EffectManager.ShowEffect(GraphicalEffect.HugeExplosion, hittedTarget.carTransform.position + 0.5f * Vector3.up, 0.5f);
        effect.transform.parent = hittedTarget.carTransform;

        // Player plus every AI car, each tested by distance from fl's position.
        List<Car> allCar = new List<Car>();
        allCar.Add(GameModel.PlayerCar);
        allCar.AddRange(GameModel.AICars);
        for(int i = 0; i < allCar.Count; i++)
        {
            if(Vector3.Distance(fl.position, allCar[i].carTransform.position) < 20)
            {
                effect  = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, allCar[i].carTransform.position + 0.5f * Vector3.up, 0.5f);
                effect.transform.parent = allCar[i].carTransform;

                // The car that set it off was already hit by OnReachedTarget.
                if(allCar[i] != hittedTarget)
                {
                    HitTarget(allCar[i]);
                }
            
                // The sound plays once per car in range when the triggering car is within 100
                // units of the player, as 10000 is 100 squared.
                if((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f)
                {
                    SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0f, hittedTarget.carTransform);
                }
            }
        }
        EffectManager.HideImmediately(gameObject);
        EffectManager.HideImmediately(detectorDropObj);
    }

    protected override void HitTarget(Car hittedTarget){
        // Restores the shooter cleared on landing, so the self-hit test and base hit use it.
        if(tempShooter) {
            Shooter = tempShooter;
        }
        // The shooter is hit only once the countdown reaches zero; any other car is hit at once.
        if(shooterInvulCountdown <= 0f || hittedTarget != Shooter){
            base.HitTarget(hittedTarget);
            SourceSkill.OnHitEffect(hittedTarget, this);
        }
    }
 
    /// <summary>
    /// Inverts GetTrajectoryPoint for the start velocity: target = start + n·v·dt + (n²+n)·g·dt²/2,
    /// solved for v. Flight is lob times the steps per second; with fixedDeltaTime 0.02,
    /// ceil(1/0.02) is 50 steps, and lob 0.8 gives n = 40 steps, 0.8 s.
    /// </summary>
    public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob,
                                                Vector3 gravity) {
        float fixedTimeStep = Time.fixedDeltaTime;
        float simSize = Mathf.Ceil(1 / fixedTimeStep);
        float timestep = lob * simSize;
        Vector3 offset = (fixedTimeStep) * (fixedTimeStep) * gravity;
        Vector3 targetOffset = targetPosition;
        Vector3 modOffset = startingPosition;
        Vector3 v2 = (modOffset + (timestep * timestep + timestep) * offset / 2f - targetOffset) * (-1) / (timestep);
        v2 /= fixedTimeStep;
        return v2;
    }

    public void FireProjectile()
    {
        shooterInvulCountdown = 5.0f;
        original = spawnTarget.position;
        startingVelocity = GetTrajectoryVelocity(spawnTarget.position, desPost, lob, Physics.gravity);
        this.gameObject.transform.position = spawnTarget.position;
        // The computed velocity is applied as an impulse from the spawn point.
        this.gameObject.rigidbody.AddForce(startingVelocity, ForceMode.Impulse);

        fl.rigidbody.AddTorque(fl.right * 20000f);
    }

    /// <summary>
    /// Position after timestep fixed steps; the (n²+n)/2 gravity term matches step-by-step
    /// integration rather than the continuous n²/2.
    /// </summary>
    private Vector3 GetTrajectoryPoint(Vector3 startingPosition, Vector3 initialVelocity, float timestep, float lob, 
                                      Vector3 gravity) {
        float fixedTimeStep = Time.fixedDeltaTime;
        Vector3 offset = initialVelocity * fixedTimeStep;
                        
        Vector3 offset_y = gravity * fixedTimeStep * fixedTimeStep;
 
        return startingPosition + timestep * offset + ((timestep * timestep + timestep) * offset_y / 2f);            
    }

    protected override void _OnTriggerEnter(Collider other){
        base._OnTriggerEnter(other);
        // Only a flying barrel reacts; once landed it is kinematic, so later environment contacts
        // are ignored.
        if(!gameObject.rigidbody.isKinematic)
        {
            if(other.gameObject.layer == LoadingManager.ENVIRONMENT_LAYER)
            {
                // Casts from 1 unit above, down to 10 units, against the environment layer to find
                // the ground point.
                if(Physics.Raycast(this.gameObject.transform.position + Vector3.up, Vector3.down, out hitInfo, 10, trackMask))
                {
                    this.gameObject.rigidbody.isKinematic = true;

                    // Aligns the barrel with the ground normal and sets it on the hit point.
                    this.gameObject.transform.up = hitInfo.normal;
                    this.gameObject.transform.position = hitInfo.point;
                    // Long-lived detector linked back to this barrel through dropTransform.
                    detectorDropObj = EffectManager.ShowEffect(GraphicalEffect.DetectorDrop, transform.position, 9999f);
                    DetectorDropAmmo ddrop = detectorDropObj.GetComponent<DetectorDropAmmo>();
                    ddrop.dropTransform = transform;
                    PunchObject(2f, 2f, 2f, 1f);

                    // Shooter is cleared while the barrel lies; HitTarget puts it back from
                    // tempShooter.
                    if(Shooter != null) {
                        tempShooter = Shooter;
                        Shooter = null;
                    }
                }
            }
        }
    }
}
