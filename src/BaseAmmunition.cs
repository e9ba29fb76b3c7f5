/*
 * Drives a fired projectile from launch to impact and settles what the impact does. Init picks one
 * of two flight modes from IsRequireTargetObject: chasing a target transform's hit_point, or
 * flying to a fixed Destination with an optional gravity arc. Init must run after Target,
 * Destination, FlyDuration and the flags are set. FixedUpdate feeds _Update, which waits out
 * delay, calls StartFly, and steps Flying while FlyDuration counts down to zero. Trigger contacts
 * and arrival go through CheckHitCar to OnReachedTarget, which either reflects the shot back or
 * applies damage, effects and kill notifications, with subclasses overriding Init, _Update,
 * HitTarget and the animation hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseAmmunition : MonoBehaviour
{
    public enum TypeAmmo
    {
        None = 0,
        Normal = 1,
        Drop = 2,
        Homing = 3,
        Global = 4,
        Gun
    }

    /// <summary>
    /// Cached from transform in Awake and used for the per-frame position and rotation work.
    /// </summary>
    protected Transform fl;

    private Car shooter;
    private Car _targetEnemy;
    private int damageAmount;
    private Skill sourceSkill;
    private List<Ailment> _affectedAilments;

    /// <summary>
    /// Objects this shot has already hit; the trigger and arrival checks skip anything listed here,
    /// so one shot resolves once per object. Init and StartFly clear it.
    /// </summary>
    protected List<GameObject> hittedCharacters = new List<GameObject>();

    private bool _hasVerticalMovement;
    private bool _isDropAmmo;

    private Transform _target;
    /// <summary>
    /// Remaining flight time in seconds. Flying decrements it each step and divides by it to size
    /// the speed, so it reads as time left rather than a fixed length.
    /// </summary>
    private float _flyDuration = 0.2f;
    /// <summary>
    /// Seconds to wait before StartFly. With the default 0, the first _Update tick drops it below
    /// zero and launches at once.
    /// </summary>
    public float delay = 0f;

    /// <summary>
    /// Defaults to true, so a shot whose Init leaves it alone flies from its first tick; the
    /// subclasses here clear it in Init and wait for StartFly.
    /// </summary>
    private bool _startedFlying = true;
    public bool StartedFlying
    {
        get
        {
            return _startedFlying;
        }
        set
        {
            _startedFlying = value;
        }
    }

    protected float turnSpeed = 20f;
    protected float gravityForce = 10f;

    /// <summary>
    /// Copied into tempStopFlyCountdown on each hit. When positive, LateUpdate stops the flight
    /// that many seconds later; at 0 the shot keeps flying.
    /// </summary>
    protected float stopFlyCountdown = 0f;
    protected float tempStopFlyCountdown;

    protected Transform targetHitPoint;    

    public AudioSource[] sounds;

    protected Vector3 lastTargetPos;
    public bool isTrap = false;
    protected bool isReflected = false;
    protected bool cantBeReflected = false;

    #region MOVEMENT

    private Vector3 destination;
    public Vector3 Destination
    {
        get
        {
            return destination;
        }
        set
        {
            destination = value;
        }
    }

    protected bool isDampedTurning = false;
    protected bool isHomingFly = false;
    private Vector3 _flyDirection;
    public Vector3 FlyHozirontalDirection
    {
        get
        {
            return _flyDirection;
        }
        set
        {
            _flyDirection = value;
        }
    }
    /// <summary>
    /// Displacement applied in the last Flying step; LookatTarget aims along it.
    /// </summary>
    protected Vector3 lastFrameFlyDirection;

    private float _flySpeed;
    public float FlyHorizontalSpeed
    {
        get
        {
            return _flySpeed;
        }
        set
        {
            _flySpeed = value;
        }
    }
    /// <summary>
    /// Upward speed at launch, set by Init so the shot rises for timeToReachHighestPos seconds:
    /// with FlyDuration 1.4 and gravityForce 10, the peak comes at 1.0 s and this is 10.
    /// </summary>
    protected float firstVerticalVelocity;

    protected float currentVerticalVelocity;

    /// <summary>
    /// Counts down in Flying; while it is above zero the arc is rising, and after that it falls.
    /// </summary>
    protected float timeToReachHighestPos;
    private float timeToReachTarget;

    private bool _isRequireTargetObject;
    private TypeAmmo _typeAmmo;
    public bool IsRequireTargetObject
    {
        get
        {
            return _isRequireTargetObject;
        }
        set
        {
            _isRequireTargetObject = value;
        }
    }

    #endregion

    #region PROPERTIES

    public Car Shooter
    {
        get
        {
            return this.shooter;
        }
        set
        {
            this.shooter = value;
        }
    }

    public Car TargetEnemy
    {
        get
        {
            return this._targetEnemy;
        }
        set
        {
            this._targetEnemy = value;
        }
    }

    public int DamageAmount
    {
        get
        {
            return this.damageAmount;
        }
        set
        {
            this.damageAmount = value;
        }
    }

    public Skill SourceSkill
    {
        get
        {
            return this.sourceSkill;
        }
        set
        {
            this.sourceSkill = value;
        }
    }

    public List<Ailment> AffectedAilments
    {
        get
        {
            return this._affectedAilments;
        }
        set
        {
            this._affectedAilments = value;
        }
    }

    public bool HasVerticalMovement
    {
        get
        {
            return this._hasVerticalMovement;
        }
        set
        {
            this._hasVerticalMovement = value;
        }
    }
    
    public bool IsDropAmmo
    {
        get
        {
            return this._isDropAmmo;
        }
        set
        {
            this._isDropAmmo = value;
        }
    }

    public Transform Target
    {
        get
        {
            return this._target;
        }
        set
        {
            this._target = value;
        }
    }

    public float FlyDuration
    {
        get
        {
            return this._flyDuration;
        }
        set
        {
            this._flyDuration = value;
        }
    }

    public TypeAmmo TypeAmmunition
    {
        get
        {
            return this._typeAmmo;
        }
        set
        {
            this._typeAmmo = value;
        }
    }

    #endregion

    void Awake()
    {
        fl = transform;
    }


    public void Start()
    {

        this.gameObject.layer = 8;
        Init();
    }

    public bool isStartDodge = false;

    /// <summary>
    /// Detaches the shot so it moves in world space, which the arrival branch of _Update requires.
    /// A target shot steps one unit forward before flying, or is hidden after 0.2 s if it has no
    /// hit point.
    /// </summary>
    protected virtual void StartFly()
    {
        hittedCharacters.Clear();
        transform.parent = null;
        if (IsRequireTargetObject)
        {            
            if (targetHitPoint != null)
            {
                this.transform.position = this.transform.position + this.transform.forward;

                this.StartedFlying = true;
            }
            else
            {
                EffectManager.Hide(this.gameObject, 0.2f);
                
            }
        }
        else
        {
            this.StartedFlying = true;
        }
    }

    /// <summary>
    /// Computes launch speed and direction. A target shot gets 1.2 times the straight-line distance
    /// over FlyDuration (10 units in 0.2 s gives 60 per second), which Flying recomputes every
    /// step. A Destination shot gets distance over FlyDuration and, with vertical movement, its
    /// arc. Because isReflected is cleared here, reflect paths must set it after calling Init.
    /// </summary>
    public virtual void Init()
    {
        isReflected = false;
        hittedCharacters.Clear();

        if (IsRequireTargetObject)
        {
            if (Target != null)
            {
                targetHitPoint = Target.FindChild("hit_point");
                TargetEnemy = Target.GetComponentInChildren<Car>();
            }
            else
            {
                targetHitPoint = null;
                TargetEnemy = null;
                Debug.LogError("Lack target");
            }

            // Falls back to aiming at the target's own transform when it has no hit_point child.
            if (targetHitPoint == null)
            {
                targetHitPoint = Target;
            }

            FlyHorizontalSpeed = (targetHitPoint.position - this.gameObject.transform.position).magnitude * 1.2f / this.FlyDuration;
            FlyHozirontalDirection = targetHitPoint.position - fl.position;
        }
        else
        {
            // A Destination shot drops all target data so Flying and CheckHitCar take their
            // untargeted paths.
            Target = null;
            targetHitPoint = null;
            TargetEnemy = null;

            if (HasVerticalMovement)
            {
                timeToReachTarget = FlyDuration;
                timeToReachHighestPos = FlyDuration / 1.4f;
                firstVerticalVelocity = timeToReachHighestPos * gravityForce;
                currentVerticalVelocity = firstVerticalVelocity;
            }

            FlyHorizontalSpeed = (Destination - this.gameObject.transform.position).magnitude / this.FlyDuration;
            FlyHozirontalDirection = Destination - fl.position;
        }
    }

    private void FixedUpdate()
    {        
        // Movement advances by Time.fixedDeltaTime once per physics step.
        this._Update(Time.fixedDeltaTime);
    }
    
    private void LateUpdate()
    {
        // This timer runs on frame time, while flight runs on fixed time; it only counts once a
        // hit has loaded it.
        if (tempStopFlyCountdown > 0f)
        {
            tempStopFlyCountdown -= Time.deltaTime;
            if (tempStopFlyCountdown <= 0f)
            {
                StartedFlying = false;
            }
        }
    }

    protected virtual void _Update(float _deltaTime)
    {
        // Once delay goes negative, StartFly runs and delay is parked at 9999, which keeps this
        // branch from launching again during the flight.
        if (delay >= 0f)
        {
            delay -= _deltaTime;
            if (delay < 0f)
            {
                delay = 9999f;
                StartFly();
            }
        }

        if (StartedFlying)
        {
            // Positive FlyDuration means the shot is still in the air; Flying sets it to 0 when
            // within about 0.7 units of its goal.
            if (FlyDuration > 0f)
            {
                Flying(_deltaTime);
            }
            else if (FlyDuration <= 0f && transform.parent == null)
            {
                // A target shot snaps onto the target's hit point. If that car has
                // NeedDirectAmmoCalculate and has not been hit yet, the hit resolves here without
                // waiting for a trigger. With no target, an untargeted shot, or a target on layer
                // 10, the shot counts as a miss.
                if (Target != null && IsRequireTargetObject && Target.gameObject.layer != 10)
                {
                    Transform targetPoint = Target.FindChild("hit_point");
                    if (targetPoint == null)
                    {
                        targetPoint = Target;
                    }
                    fl.position = targetPoint.position;
                    if (TargetEnemy.NeedDirectAmmoCalculate && !hittedCharacters.Contains(Target.gameObject))
                    {
                        CheckHitCar(TargetEnemy);
                    }
                }
                else
                {
                    ReachedDestinationWithNoTarget();
                }
            }
        }
    }

    /// <summary>
    /// Reports the time left before arrival, which during flight is the remaining FlyDuration.
    /// </summary>
    public virtual float GetIncomingCountdown(Car checkingTarget)
    {
        return FlyDuration;
    }

    protected virtual void ReachedDestinationWithNoTarget()
    {
        // The miss explosion shows only within 100 units of the player's car (squared distance
        // 10000); the shot is hidden either way.
        if ((fl.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000f)
        {
            EffectManager.ShowEffect(GraphicalEffect.MissExplosion, fl.position, 1f);
        }
        EffectManager.HideImmediately(gameObject);
    }
    

    /// <summary>
    /// Advances the shot one step. Vertical speed follows v0 - g·t while rising and g·t' while
    /// falling, where t is time since launch and t' is time since the peak. A target shot re-aims
    /// at lastTargetPos every step and sets its speed to remaining distance over remaining
    /// FlyDuration, so it lands as the time runs out.
    /// </summary>
    protected virtual void Flying(float _deltaTime)
    {        
        Vector3 verticalVelocity = Vector3.zero;
        float distanceFromTarget = 0f;

        if (HasVerticalMovement)
        {
            if (timeToReachHighestPos > 0f)
            {
                timeToReachHighestPos -= _deltaTime;
                // With v0 10 and g 10, 0.5 s after launch this gives 5 upward.
                currentVerticalVelocity = firstVerticalVelocity - gravityForce * TimeSinceStartFlyingUp();
                verticalVelocity = Vector3.up * currentVerticalVelocity * _deltaTime;
            }
            else
            {
                // At 1.2 s, with the peak at 1.0 s, this gives 2 downward.
                currentVerticalVelocity = gravityForce * TimeSinceStartFlyingDown();
                verticalVelocity = Vector3.down * currentVerticalVelocity * _deltaTime;
            }
        }

        if (IsRequireTargetObject)
        {
            if (TargetEnemy != null)
            {
                // If the target dies mid-flight, the shot stops, clears the target's targeted flag
                // and hides; the steps below still run this tick.
                if (TargetEnemy.IsDying || TargetEnemy.IsDied)
                {
                    if (TargetEnemy.HaveTargeted)
                    {
                        if (TargetEnemy.ownerSide == 0)
                        {
                            TargetEnemy.StartHideBackCamera = true;
                        }
                        TargetEnemy.HaveTargeted = false;
                    }

                    StartedFlying = false;
                    EffectManager.Hide(gameObject, 0);
                }
            }

            UpdateLastTargetPos();

            // Squared distance, compared with 0.5 below, which is about 0.71 units.
            distanceFromTarget = (lastTargetPos - fl.position).sqrMagnitude;

            if (!isDampedTurning)
            {                
                FlyHozirontalDirection = lastTargetPos - fl.position;

            }
            else
            {
                Vector3 des = lastTargetPos - fl.position;
                float angleToTurn = Vector3.Angle(FlyHozirontalDirection, des);
                // The lerp fraction is turnSpeed / angle × deltaTime, capped at 1, so a wide angle
                // turns a smaller share per step: 20 / 40° × 0.02 gives 0.01. An angle of 0 gives
                // an infinite ratio, which is capped to 1.
                FlyHozirontalDirection = Vector3.Lerp(FlyHozirontalDirection, des, Mathf.Min(1f, (turnSpeed / (angleToTurn)) * _deltaTime));
            }
            // The direction is not yet normalized, so its length is the remaining distance, or the
            // lerped vector's length when turning is damped. Dividing by the remaining FlyDuration
            // keeps arrival on schedule.
            FlyHorizontalSpeed = FlyHozirontalDirection.magnitude / FlyDuration;
        }
        else if (Destination != Vector3.zero)
        {
            FlyHozirontalDirection = Destination - this.transform.position;
            distanceFromTarget = FlyHozirontalDirection.sqrMagnitude;            
        } 

        if (distanceFromTarget >= 0.5f)
        {
            FlyHozirontalDirection = FlyHozirontalDirection.normalized;
            float xzVelocity = FlyHorizontalSpeed * _deltaTime;
            lastFrameFlyDirection = FlyHozirontalDirection * xzVelocity + verticalVelocity;
            
            if (!isHomingFly)
            {
                fl.position += lastFrameFlyDirection;
            }
            else
            {
                // A homing shot moves along its own forward axis by the step length, so its path
                // bends only as fast as LookatTarget turns it.
                fl.position += fl.forward * lastFrameFlyDirection.magnitude;
            }

            FlyDuration -= _deltaTime;

            LookatTarget(turnSpeed, fl.position + lastFrameFlyDirection, fl);
        }
        else
        {
            // Zero FlyDuration hands control to the arrival branch of _Update on the next tick.
            FlyDuration = 0f;
        }
    }

    /// <summary>
    /// Turns myTransform toward its own position plus lastFrameFlyDirection at turnSpeed, through
    /// Utility.SmoothLookAt.
    /// </summary>
    protected virtual void LookatTarget(float turnSpeed, Vector3 destination, Transform myTransform)
    {
        Utility.SmoothLookAt(turnSpeed, myTransform.position + lastFrameFlyDirection, myTransform);
    }

    /// <summary>
    /// Time since launch, because FlyDuration counts down from timeToReachTarget.
    /// </summary>
    protected virtual float TimeSinceStartFlyingUp()
    {
        return (timeToReachTarget - FlyDuration);
    }

    /// <summary>
    /// Time since launch minus the rise time v0 / g, which is the time since the peak.
    /// </summary>
    protected virtual float TimeSinceStartFlyingDown()
    {
        return (timeToReachTarget - FlyDuration - firstVerticalVelocity / gravityForce);
    }

    /// <summary>
    /// Without a hit point, lastTargetPos keeps its previous value, so the shot keeps heading to
    /// the last known position.
    /// </summary>
    protected virtual void UpdateLastTargetPos()
    {
        if (targetHitPoint != null)
        {
            lastTargetPos = targetHitPoint.position;
        }
        else
        {
            Debug.LogError("LAck target pos");
        }
    }

    public void OnTriggerEnter(Collider other)
    {        
        _OnTriggerEnter(other);
    }

    protected virtual void _OnTriggerEnter(Collider other)
    {
        // Contacts are keyed by the collider's root, so several colliders on one car count as one;
        // the car check and the block check both run on the same contact.
        if (!hittedCharacters.Contains(other.transform.root.gameObject))
        {
            //CHECK HIT CAR
            CheckHitCar(other.transform.root.GetComponentInChildren<Car>());

            //CHECK HIT BLOCK     
            CheckHitBlock(other);
        }        
    }

    /// <summary>
    /// A drop shot meeting a car that can block drops is handed to that car instead of hitting it.
    /// Otherwise an untargeted shot hits any car not yet hit, and a targeted shot hits only its
    /// TargetEnemy. The shooter is excluded unless the shot is a trap or has been reflected.
    /// </summary>
    private void CheckHitCar(Car otherCharacter)
    {
        if (otherCharacter != null && IsDropAmmo && otherCharacter.HaveBlockDropAmmo())
        {
            otherCharacter.OnBlockDropAmmo(this);
        }
        else
        {
            if (!IsRequireTargetObject)
            {                
                if (otherCharacter != null && !hittedCharacters.Contains(otherCharacter.gameObject))
                {
                    if (otherCharacter != Shooter ||
                        ((isTrap || isReflected) && otherCharacter == Shooter))
                    {
                        hittedCharacters.Add(otherCharacter.gameObject);
                        OnReachedTarget(otherCharacter);
                    }
                }
            }
            else
            {
                if (otherCharacter != null && otherCharacter == TargetEnemy)
                {
                    if (otherCharacter != Shooter ||
                        ((isTrap || isReflected) && otherCharacter == Shooter))
                    {
                        hittedCharacters.Add(otherCharacter.gameObject);
                        OnReachedTarget(otherCharacter);
                    }
                }
            }
        }
    }

    private void CheckHitBlock(Collider other)
    {
        BlockEvent blockEvent = other.gameObject.GetComponent<BlockEvent>();
        if(blockEvent != null)
        {
            // Marks the block's root as hit so later contacts with it are ignored, then lets the
            // block react to the shooter and the impact point.
            hittedCharacters.Add(other.transform.root.gameObject);
            blockEvent.OnHit(Shooter, this.transform.position);
            SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, blockEvent.transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        _OnTriggerExit(other);
    }

    protected virtual void _OnTriggerExit(Collider other)
    {
    }

    /// <summary>
    /// Mirrors the flight direction about the impact normal n, which points from the car to the
    /// shot. With b = -forward and θ the angle between b and n, 2cosθ·n - b equals forward -
    /// 2(forward·n)n; a head-on hit (b = n, θ = 0) gives n, straight back out. The new Destination
    /// lies SourceSkill.Range along that unit vector, and FlyDuration is that distance over the
    /// current speed, so a range of 20 at 40 per second gives 0.5 s.
    /// </summary>
    protected virtual void Reflect(Car hittedTarget)
    {
        Vector3 fisrtHittedClosestDir = -fl.forward;
        Vector3 impactDirection = (fl.position - hittedTarget.carTransform.position).normalized;
        float firstAngle = Vector3.Angle(fisrtHittedClosestDir, impactDirection);        

        // The angle in degrees is converted to radians for Mathf.Cos.
        Vector3 secondHitedClosestPos = impactDirection * 2 * Mathf.Cos((firstAngle / 180) * Mathf.PI);
        Vector3 secondHitedClosetDir = secondHitedClosestPos - fisrtHittedClosestDir;

        Destination = (Vector3)fl.position + secondHitedClosetDir * this.SourceSkill.Range;
        FlyDuration = (Destination - fl.position).magnitude / FlyHorizontalSpeed;

        isReflected = true;

        // The reflect animation plays only within 50 units of the player's car.
        if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500f)
        {
            ReflectAnimate(hittedTarget);
        }
    }

    /// <summary>
    /// Turns a target-seeking shot back on its shooter. Target and hit point switch to the shooter,
    /// and Init recomputes speed and direction and clears hittedCharacters so the shooter can be
    /// hit. isReflected is set after Init because Init resets it, and CheckHitCar needs it to let
    /// the shooter be hit.
    /// </summary>
    protected virtual void ReflectRequireTargetAmmo(Car hittedTarget)
    {   

        Target = Shooter.carTransform;
        if (Target != null)
        {
            targetHitPoint = Target.FindChild("hit_point");
            TargetEnemy = Shooter;
        }
        else
        {
            Debug.LogError("Lack target");
        }

        if (targetHitPoint == null)
        {
            targetHitPoint = Target;
        }

        Init();

        this.isReflected = true;
        if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 2500f)
        {
            ReflectAnimate(hittedTarget);
        }
    }

    /// <summary>
    /// A shot with neither a Destination nor a target is reflected as an instant hit on the
    /// shooter, which is skipped if the shooter is already dying.
    /// </summary>
    protected virtual void ReflectBeam()
    {
        if (!Shooter.IsDying)
        {
            HitTarget(Shooter);
            ReachTargetAnimate(Shooter);

            if (Shooter.IsDying || Shooter.IsDied)
            {
                GamePresentation.staticScript.AddNotifications(Shooter.carName + " has been destroyed by it's own weapon");
            }
        }        
    }

    /// <summary>
    /// The effect is parented to the reflecting car so it moves with it; the sound plays only
    /// within 20 units of the player's car.
    /// </summary>
    protected void ReflectAnimate(Car hittedTarget)
    {
        if(Shooter != null && Shooter.ownerSide == 0)
        {
            Debug.Log("ReflectAnimate");
        }
        GameObject go = EffectManager.ShowEffect(GraphicalEffect.Reflect, hittedTarget.carTransform.position, 2f);
        go.transform.parent = hittedTarget.carTransform;        
        go.transform.forward = hittedTarget.transform.forward;
        if ((hittedTarget.carTransform.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 20f * 20f)
        {
            SoundManager.PlayClipEnum(SoundClipEnum.reflect, 0, hittedTarget.carTransform);
        }
    }

    /// <summary>
    /// Resolves a hit. A car with CanReflectAll sends back a shot that is not already reflected,
    /// not a trap and not unreflectable: Reflect when a Destination is set,
    /// ReflectRequireTargetAmmo for a target shot, otherwise ReflectBeam. Any other hit runs the
    /// car's OnAnythingHit, applies damage, animates the impact and raises kill notifications and
    /// gold rewards. A null car gets only the object impact effect.
    /// </summary>
    public void OnReachedTarget(Car hittedTarget)
    {
        // Loads the stop timer that LateUpdate counts down.
        this.tempStopFlyCountdown = this.stopFlyCountdown;

        if (hittedTarget != null)
        {
            if(hittedTarget.ownerSide == 0)
            {
                hittedTarget.RemoveTargetingAmmunitions(this);
            }

            hittedTarget.OnIncomingAmmunition(0.2f);

            if (hittedTarget.CanReflectAll && !isReflected && !isTrap && !cantBeReflected)
            {
                if(hittedTarget.ownerSide == 0)
                {
                    GamePresentation.staticScript.HideDodge();
                    isStartDodge = false;
                }
                if (Destination != Vector3.zero)
                {
                    this.Reflect(hittedTarget);
                }
                else if (IsRequireTargetObject)
                {
                    this.ReflectRequireTargetAmmo(hittedTarget);
                }
                else
                {
                    this.ReflectBeam();
                }

                hittedTarget.OnReflect();
            }
            else
            {
                bool isSupcessInflict = false;
                
                // Sampled before the hit, so the notifications and rewards below fire only for a
                // car this shot finished, not one that was already dying.
                bool hittedTargetIsDying = hittedTarget.IsDying;

                hittedTarget.OnAnythingHit(out isSupcessInflict);

                // When the out flag comes back true, or the car was already dying, no damage is
                // dealt; a side-0 car hides its back camera instead.
                if(!isSupcessInflict && !hittedTargetIsDying)
                {
                    HitTarget(hittedTarget);
                }
                else
                {
                    if(hittedTarget.ownerSide == 0)
                    {
                        hittedTarget.HideBackCamera();
                    }
                }
               
                ReachTargetAnimate(hittedTarget);

                if (!hittedTargetIsDying)
                {
                    if (isTrap)
                    {
                        if (hittedTarget.IsDying || hittedTarget.IsDied)
                        {
                            GamePresentation.staticScript.AddNotifications(Shooter.carName + " has been destroyed by TRAP");
                        }
                    }
                    else if (isReflected)
                    {
                        if (hittedTarget.IsDying || hittedTarget.IsDied)
                        {
                            GamePresentation.staticScript.AddNotifications(Shooter.carName + " has been destroy by reflected ammunition");

                            // Each kill credited to the shooter pays 50 gold.
                            Shooter.RewardGold(50);
                        }
                    }
                    else
                    {
                        if (Shooter != null && TargetEnemy !=null && TargetEnemy == hittedTarget)
                        {
                            if (hittedTarget.IsDying || hittedTarget.IsDied)
                            {
                                GamePresentation.staticScript.AddNotifications(Shooter.carName + " destroyed " + hittedTarget.carName);
                                Shooter.RewardGold(50);
                            }
                        }
                        else if (hittedTarget != null)
                        {
                            if (hittedTarget.IsDying || hittedTarget.IsDied)
                            {
                                if (Shooter != null)
                                {
                                    GamePresentation.staticScript.AddNotifications(hittedTarget.carName + " has been destroyed by " + Shooter.carName);
                                    Shooter.RewardGold(50);
                                }
                                else
                                {
                                    Debug.Log("die by " + gameObject.name);
                                    GamePresentation.staticScript.AddNotifications(hittedTarget.carName + " has been destroyed");
                                }
                            }                            
                        }
                    }
                }                

                // Every non-reflected hit clears the car's targeted flag, and a side-0 car is also
                // set to start hiding its back camera.
                if (hittedTarget.HaveTargeted)
                {
                    if (hittedTarget.ownerSide == 0)
                    {
                        hittedTarget.StartHideBackCamera = true;
                    }
                    hittedTarget.HaveTargeted = false;
                }
            }
        }
        else
        {
            ReachedObjectAnimate();
        }
    }

    /// <summary>
    /// Damage goes through the shooter's OnTargetHit and is skipped when there is no shooter or the
    /// damage is zero or negative.
    /// </summary>
    protected virtual void HitTarget(Car hittedTarget)
    {
        if (hittedTarget != null && damageAmount > 0 && Shooter != null)
        {
            Shooter.OnTargetHit(hittedTarget, DamageAmount, gameObject);
        }
    }

    /// <summary>
    /// Empty hook for a subclass's impact visuals; both the hit path and ReflectBeam call it.
    /// </summary>
    protected virtual void ReachTargetAnimate(Car hittedTarget)
    {
    }

    /// <summary>
    /// Impact effect and sound for a hit on something that is not a car, shown only within 100
    /// units of the player's car.
    /// </summary>
    private void ReachedObjectAnimate()
    {
        if ((fl.position - GameModel.PlayerCar.carTransform.position).sqrMagnitude < 10000)
        {
            GameObject go = EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall, fl.position, 2f);
            SoundManager.PlayClipEnum(SoundClipEnum.explodemini, 0, go.transform);
        }
    }

    /// <summary>
    /// Starts a looping iTween punch-scale on this object with the given axis amounts and time.
    /// </summary>
    public void PunchObject(float _x, float _y, float _z, float _time)
    {
        Hashtable t = new Hashtable();
        t.Add("x", _x);
        t.Add("y", _y);
        t.Add("z", _z);
        t.Add("time", _time);
        t.Add("looptype", iTween.LoopType.loop);
        iTween.PunchScale(gameObject, t);
    }
}
