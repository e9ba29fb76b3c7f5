/*
 * Simulates one racing tank on top of a Unity Rigidbody and four WheelColliders, and also keeps
 * its race, combat and reward state. Awake and SetCar cache components, load materials and attach
 * gadgets. Update runs timers, ailments, mana, stuck detection and gadget ticks once the race has
 * started. FixedUpdate turns the throttle and steering values stored by TurnLeft, TurnRight, Brake
 * and BoostSpeed into forces, then checks grounding, landing, death and skid marks. Triggers and
 * collisions feed checkpoints, laps, pickups and hazards into shared static state in GameModel and
 * GameManager, where ownerSide 0 marks the locally driven car.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Lives on the car root and expects the four wheel colliders, carRenderers, carModel and the trail
/// renderers under each wheel to be assigned or present as children before Awake runs.
/// </summary>
public class Car : MonoBehaviour {
	/// <summary>
	/// Side number of the local player; the class itself compares ownerSide with the literal 0
	/// rather than with this constant.
	/// </summary>
	public static class AllianceSide {
		public const int Player = 0;
	}
	public Transform warningNotification;
    public Transform carTransform;
	public Transform carIcon;
	public Transform turretTransform;
	public Transform centerOfMass;
	public GameObject backCamera;
	public Controller carController;
	/// <summary>
	/// Zero marks the local player car: it gates engine sounds, camera resets, distance tracking
	/// and achievements, while any other value gets 10% more engine force in SetCarSpeed.
	/// SetOwnerSide writes it together with networkNumber.
	/// </summary>
	public int ownerSide = 0;
	public Rigidbody carRigidbody;
	public WheelCollider lfWheelCollider;
	public WheelCollider rfWheelCollider;
	public WheelCollider lbWheelCollider;
	public WheelCollider rbWheelCollider;
	/// <summary>
	/// Filled in SetCar in the order right-back, left-back, right-front, left-front, the same order
	/// as trailRenderers and skidMarkObjs, so indices 0 and 1 are always the back wheels.
	/// </summary>
	private WheelCollider[] allWheels;
	/// <summary>
	/// Grounding state from the previous physics step; a landing sound plays only on a step where
	/// the car was fully airborne before and now has a wheel down.
	/// </summary>
	private bool lastFlying = false;
	private bool lastGrounded = true;
	/// <summary>
	/// Gadget components created by SetCarGadget; every On* relay method and the per-frame gadget
	/// update loop walk this list.
	/// </summary>
	private List<TankGadgetBase> allTankGadgets = new List<TankGadgetBase>();
	public float carWidth = 1.6f;
	/// <summary>
	/// Static, so the shader lookups in Awake happen once and are shared by every car.
	/// </summary>
	private static Shader gunUnlitShader;
	private static Shader gunTransShader;
	private GameObject carEngineSoundPlayer;
	public Renderer[] carRenderers;
	public Transform transformerTransform;
	/// <summary>
	/// Length of the transform animation; IETransform copies it into transformFinishCountdown,
	/// which Update counts down before bringing the static model back.
	/// </summary>
	public float transformDuration = 0f;
	public bool isTransformer = false;
	private bool isTransforming = false;
	/// <summary>
	/// Held at 9999 by SetActive until IETransform replaces it after its four-second wait, which
	/// keeps Update from finishing the transformation early.
	/// </summary>
	private float transformFinishCountdown = 0f;

    public bool isTestingTorque;
	public bool isTestingTrail;
	private bool isTrailing = false;
	private TrailRenderer[] trailRenderers;
	/// <summary>
	/// One slot per wheel; a non-null entry means a skid mark copy is currently attached and
	/// drawing for that wheel.
	/// </summary>
	private GameObject[] skidMarkObjs;
	private GameObject dustTrailObj;
	private Renderer[] wheelRenderers;
	/// <summary>
	/// Set to 2 when a dust trail starts; FixedUpdate removes the dust once it runs out or the car
	/// is no longer fully grounded.
	/// </summary>
	private float disableDustCountdown = 0f;
	private Material trailOilMaterials;
	private Material skidMarkMaterial;
	private Material trailNitroMaterials;
	public int carNumber;
	public int carGoldCollec;
    public string carName;
    public string carType;
	public int carUpgrade;
	public int currentRank = 0;
	public int networkNumber;
	/// <summary>
	/// Guards ChangeDirtyTex so the damaged texture is swapped in only once per car.
	/// </summary>
	private bool isDirtyTex = false;
	public bool IsDirtyTex {
		get {
			return isDirtyTex;
		}
		set {
			isDirtyTex = value;
		}
	}
	/// <summary>
	/// Placeholder value; SetCarHealth overwrites it in Awake with the table value for this car and
	/// upgrade.
	/// </summary>
	private float _currentHealth = 50f;
	public float CurrentHealth {
		get {
			return _currentHealth;
		}
		// Setter clamps through the property itself: with MaxHealth 200, assigning 250 re-enters
		// the setter with 200, which passes. InflictDamage writes the backing field directly and
		// so skips this clamp.
		set {
			_currentHealth = value;
			if (_currentHealth > MaxHealth) {
				CurrentHealth = MaxHealth;
			}
		}
	}
	/// <summary>
	/// Read from the table on every access; carNumber is 1-based here (index carNumber - 1) while
	/// carUpgrade is used as is.
	/// </summary>
	public int MaxHealth {
		get {
			return Common.HealthCars [carNumber - 1] [carUpgrade];
		}
	}
	private int _attackDamage = 10;
	public int AttackDamage {
		get {
			return _attackDamage;
		}
		set {
			_attackDamage = value;
		}
	}
	/// <summary>
	/// Starts at zero; Update adds one unit per second through RestoreMana, which clamps to the
	/// range from 0 to MaxMana, while CostMana subtracts without clamping.
	/// </summary>
	protected float _currentMana;
	public float CurrentMana {
		get {
			return _currentMana;
		}
	}
	/// <summary>
	/// LearnSkill replaces this with the learned skill's ManaCost, so a full bar equals exactly one
	/// use of that skill.
	/// </summary>
	protected float _maxMana = 100f;
	public float MaxMana {
		get {
			return _maxMana;
		}
		set {
			_maxMana = value;
		}
	}

	private bool _hasBlockSnowBall = false;
	public bool HasBlockSnowBall {
		get {
			return _hasBlockSnowBall;
		}
		set {
			_hasBlockSnowBall = value;
		}
	}
	
	private bool _hasBlockAssBack = false;
	public bool HasBlockAssBack {
		get {
			return _hasBlockAssBack;
		}
		set {
			_hasBlockAssBack = value;
		}
	}

	/// <summary>
	/// Set in SetCar for car 1 upgrade 1 and nowhere else in this class.
	/// </summary>
	private bool _hasReflectAbility = false;
	public bool HasReflectAbility {
		get {
			return _hasReflectAbility;
		}
	}

	private float reflectCooldown = 30f;
	/// <summary>
	/// Starts equal to the cooldown so the first reflection is available at once; Update advances
	/// it only while the ability is present and OnReflect sets it back to zero.
	/// </summary>
	private float timeSinceLastReflection = 30f;
	public bool CanReflectAll {
		get {
			return _hasReflectAbility && timeSinceLastReflection >= reflectCooldown;
		}
	}

	/// <summary>
	/// Whole seconds left in the cooldown, truncated toward zero: 30 - 12.7 = 17.3 gives 17.
	/// </summary>
	public int ReflectCountdown {
		get {
			return (int) (reflectCooldown - timeSinceLastReflection);
		}
	}

	private bool _hasBlockGlobalAbility = false;
	public bool HasBlockGlobalAbility {
		get {
			return _hasBlockGlobalAbility;
		}
		set {
			_hasBlockGlobalAbility = value;
		}
	}

	private bool _hasBlockSnowGlobal = false;
	public bool HasBlockSnowGlobal {
		get {
			return _hasBlockSnowGlobal;
		}
		set {
			_hasBlockSnowGlobal = value;
		}
	}

	private bool _hasBlockRockets = false;
	public bool HasBlockRockets {
		get {
			return _hasBlockRockets;
		}
		set {
			_hasBlockRockets = value;
		}
	}

	private bool _hasBlockEffectOfAmmo = false;
	public bool HasBlockEffectOfAmmo {
		get {
			return _hasBlockEffectOfAmmo;
		}
		set {
			_hasBlockEffectOfAmmo = value;
		}
	}

	/// <summary>
	/// Set in SetCar for car 1 upgrade 1 and for car 3 upgrades 1 or 3.
	/// </summary>
	private bool _hasAutoFillNitro = false;
	public bool HasAutoFillNitro {
		get {
			return _hasAutoFillNitro;
		}
	}

	private float nitroFillDuration = 30f;
	/// <summary>
	/// Starts at the fill duration, so an auto-fill car gets its first nitro after 30 seconds of
	/// race; Update keeps setting nitroNo to 1 while this is at or below zero, and LaunchNitro
	/// restarts it for the player car.
	/// </summary>
	private float nitroFullCountdown = 30f;
	public float NitroFullCountdown {
		get {
			return nitroFullCountdown;
		}
	}

	/// <summary>
	/// SetCar learns exactly one skill, numbered after carNumber.
	/// </summary>
	private List<Skill> _learnedSkill = new List<Skill>();
	public List<Skill> LearnedSkill {
		get {
			return _learnedSkill;
		}
		set {
			_learnedSkill = value;
		}
	}

	/// <summary>
	/// Collected ammunition forms in pickup order; UseSkill removes the entry at indexSkillForm and
	/// then promotes whatever is now at index 0.
	/// </summary>
	private List<SkillForm> _skillFormList = new List<SkillForm>();
	public List<SkillForm> SkillFormList {
		get {
			return _skillFormList;
		}
		set {
			_skillFormList = value;
		}
	}

	private SkillForm _currentSkillForm = SkillForm.Normal;
	public SkillForm CurrentSkillForm {
		get {
			return _currentSkillForm;
		}
		set {
			_currentSkillForm = value;
		}
	}

	/// <summary>
	/// Form shown while the lottery animation runs; LottoringSkillForm cycles it and finally sets
	/// it to the destination.
	/// </summary>
	public SkillForm lottoingSkillForm;
	public int indexSkillForm = -1;
	/// <summary>
	/// True from RandomizeSkillForm until the lottery ends or LockForm runs; while set, GainItem
	/// does not pick a current form from a list the lottery has not added to yet.
	/// </summary>
	public bool isSkillChangedForm = false;
	public bool isLottoringForm = false;
	public SkillForm destinateSkillForm = SkillForm.Drop;
	/// <summary>
	/// Both counters feed GetRandomizeSkillForm, which doubles the Global band when Global has come
	/// up rarely compared with the boxes taken.
	/// </summary>
	private int globalGotTimes = 0;
	private int totalRandomBoxGotten = 0;

	public float CurrentSpeed {
		get {
			return _currentSpeed;
		}
		set {
			_currentSpeed = value;
		}
	}
	private float _currentSpeed = 0f;

	/// <summary>
	/// Added to every steering step in TurnLeft and TurnRight; nothing in this class adds it to the
	/// forward throttle.
	/// </summary>
	private float _extraThrottleForce = 0f;
	public float ExtraThrottleForce {
		get {
			return _extraThrottleForce;
		}
		set {
			_extraThrottleForce = value;
		}
	}

	private float lastVerticalSpeed = 0f;
	/// <summary>
	/// Added to the fixed maxSpeed to give FinalMaxSpeed, the speed above which throttle no longer
	/// builds or gets applied.
	/// </summary>
	private float _modifierMaxSpeed = 0f;
	public float ModifierMaxSpeed {
		get {
			return _modifierMaxSpeed;
		}
		set {
			_modifierMaxSpeed = value;
		}
	}
	public float FinalMaxSpeed {
		get {
			return maxSpeed + ModifierMaxSpeed;
		}
	}
	private int _lap = 1;
	public int Lap {
		get {
			return _lap;
		}
		set {
			_lap = value;
		}
	}
	/// <summary>
	/// Last checkpoint accepted by OnTriggerEnter; resets, rank updates, the Drop chance and
	/// FinishMatchAI all read it.
	/// </summary>
	private Checkpoint _checkPointTranform;
	public Checkpoint CheckPointTranform {
		get {
			return _checkPointTranform;
		}
		set {
			_checkPointTranform = value;
		}
	}
	//Object (Transform) that the car is inside  eg: Safe Zone
	private Transform _blockParentTransform = null;
	public Transform BlockParentTransform {
		get {
			return _blockParentTransform;
		}
		// Only a non-null value notifies the controller; assigning null just clears the field.
		set {
			_blockParentTransform = value;
			if (_blockParentTransform != null) {
				carController.OnEnterBlockDetectionZone ();
			}
		}
	}

	/// <summary>
	/// Marks an end checkpoint reached without passing the checkpoint just before it; while set,
	/// that trigger is not counted.
	/// </summary>
	private bool isHackLap = false;
	private int finishTime;
	public int FinishTime {
		get {
			return finishTime;
		}
		set {
			finishTime = value;
		}
	}
	private bool isFinished = false;
	public bool IsFinished {
		get {
			return isFinished;
		}
		set {
			isFinished = value;
		}
	}
	private bool isGoBack = false;
	public bool IsGoBack {
		get {
			return isGoBack;
		}
		set {
			isGoBack = value;
		}
	}
	/// <summary>
	/// Highest official checkpoint reached; a new checkpoint more than 5 behind it raises IsGoBack.
	/// </summary>
	private Checkpoint _checkPointGreatestGain;
	private Transform nextImportantCheckPoint;
	/// <summary>
	/// Counts down as important checkpoints are crossed in the order TrackManager gives; a lap is
	/// counted only once it reaches zero.
	/// </summary>
	private int numberOfImportantCheckpointRemain = 0;
	private bool isHammered = false;
	private bool isBeingSucked = false;
	private Transform suckingObject;
	public Transform shadowTransform;
	private bool isCrossingSwamp = false;
	/// <summary>
	/// Incoming ammunition aimed at this car, kept sorted by time to impact so index 0 is the one
	/// shown in the warning.
	/// </summary>
	private List<BaseAmmunition> _targetingAmmunitions = new List<BaseAmmunition>();
	public List<BaseAmmunition> TargetingAmmunitions {
		get {
			return _targetingAmmunitions;
		}
	}
	private float timeSinceLastUpdateAmmunitionList = 0f;
	/// <summary>
	/// The list is re-sorted at least once per second even when no ammunition is added or removed.
	/// </summary>
	private float ammunitionListUpdateInterval = 1f;
	private float TIMERESETCAR = 0; //Thoi gian de car duoc reset - diem dat check point
	/// <summary>
	/// Blocks new ResetCar calls and new ailments while a reset is running; IERestartEngine clears
	/// it at the end of the reset.
	/// </summary>
	private bool isReseting = false;
	public bool IsReseting {
		get {
			return isReseting;
		}
		set {
			isReseting = value;
		}
	}

    private bool _startHideBackCamera;
    public bool StartHideBackCamera
    {
        get { return _startHideBackCamera; }
        set { _startHideBackCamera = value; }
    }
	
	private bool _haveTargeted;
	public bool HaveTargeted
	{
		get { return _haveTargeted; }
		set { _haveTargeted = value; }
	}

	private bool _reserveControl = false;
	public bool ReserveControl{
		get { return _reserveControl; }
		set { _reserveControl = value; }
	}

	private bool haveGun = false;
	/// <summary>
	/// True when the gadget gun was launched; on expiry the gadgets are told instead of hiding
	/// gunTransform.
	/// </summary>
	private bool isFireGun = false;
	/// <summary>
	/// Seconds of gun time left, set to 15 by both launch coroutines and counted down in Update.
	/// </summary>
	private float timeGun = 0f;
	public Transform caseGunTransform; //This gun covered by plastic button on cars
	public Transform gunTransform;
	public Transform[] gunsRotate;
	public Transform[] gunsFlash;
	public Transform[] gunsTwinkling;
	/// <summary>
	/// In this class it is only ever 0 or 1: pickups and auto-fill set it to 1 and LaunchNitro sets
	/// it back to 0.
	/// </summary>
	private int nitroNo = 0;
	public int NitroNo {
		get {
			return nitroNo;
		}
		set {
			nitroNo = value;
		}
	}
	/// <summary>
	/// Ceiling for throttleForce; CalculateThrotleForce clamps to this minus the current brake
	/// force.
	/// </summary>
	public float maxEngineForce = 300000f;
	private float maxSpeed = 35f;
	/// <summary>
	/// Grows a little every physics step while the engine runs below top speed, so the car
	/// accelerates gradually rather than getting a fixed force.
	/// </summary>
	private float throttleForce = 0f;
	/// <summary>
	/// World-space force for the next ApplyThrotleForce, recomputed each physics step from the
	/// car's forward direction, the sucking pull or zero in a swamp.
	/// </summary>
	private Vector3 throttleDirection = new Vector3();
	/// <summary>
	/// Percentage of throttle taken away each step while brakeCountdown is positive; FixedUpdate
	/// zeroes it once the countdown runs out.
	/// </summary>
	private float brakeForce = 0f;
	private float brakeCountdown = 0f;

	/// <summary>
	/// Steering input accumulates here between physics steps; ApplyTorqueForce applies and zeroes
	/// it, so steering has to be sent again every step.
	/// </summary>
	private float torqueForce = 0;
	public float TorqueForce {
		get {
			return torqueForce;
		}
		set {
			torqueForce = value;
		}
	}
	private bool isEngineStarted = false; //true when start running (when the countdown finish)
	private bool isMovingBack = false;

	private bool _isBangingWall = false;
	public bool IsBangingWall {
		get {
			return _isBangingWall;
		}
		set {
			_isBangingWall = value;
		}
	}
	/// <summary>
	/// Set from outside after a wall hit; while it stays positive IsBangingWall is true, which
	/// stops throttle being applied and adds extra turn per steering step.
	/// </summary>
	public float stopBangingWallCountdown = 0f;
	/// <summary>
	/// Set by Die; the car keeps rolling until FixedUpdate sees it settled or the burn-out timer in
	/// Update calls LeaveCorpse.
	/// </summary>
	private bool _isDying = false;
	public bool IsDying {
		get {
			return _isDying;
		}
		set {
			_isDying = value;
		}
	}
	private bool _isDied = false;
	public bool IsDied {
		get {
			return _isDied;
		}
		set {
			_isDied = value;
		}
	}
	/// <summary>
	/// Set by OnTargetHit to the car whose hit landed, except when a car hits itself.
	/// </summary>
	public Car lastAttacker;
	private GameObject carAccelSoundObj;

	private GameObject sandSplashObj;
	/// <summary>
	/// Active timed effects, each ticked by Update; IsLostControl, IsStunned, CanUseSkill and
	/// HasSpeedBoost all scan it by ailmentNumber.
	/// </summary>
	public List<Ailment> ailmentList = new List<Ailment>();
	private bool _needDirectAmmoCalculate = false;
	public bool NeedDirectAmmoCalculate {
		get {
			return _needDirectAmmoCalculate;
		}
		set {
			_needDirectAmmoCalculate = value;
		}
	}
	/// <summary>
	/// Position with y forced to 0, so climbing or falling adds nothing to the distance total.
	/// </summary>
	private Vector3 tempPositionOfCar = Vector3.zero;
	private int killedNo = 0;
	public int KilledNo {
		get {
			return killedNo;
		}
		set {
			killedNo = value;
		}
	}

	private float recordedMaxSpeed = 0;

	/// <summary>
	/// Runs the setup in an order that matters: transform and rigidbody are cached before SetCar
	/// and SetCarGadget read them, and the accel sound anchor exists before any engine sound
	/// coroutine plays on it.
	/// </summary>
	void Awake() {

        if (gunUnlitShader == null)
        {
            gunUnlitShader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
        }
        if (gunTransShader == null)
        {
            gunTransShader = Shader.Find("Mobile/Transparent/Vertex Color");
        }
		carTransform = transform;
		carRigidbody = rigidbody;
		SetCar();
		SetCarGadget();
		carAccelSoundObj = new GameObject("CarAccelSoundObj");
		carAccelSoundObj.transform.parent = carTransform;
		carAccelSoundObj.transform.localPosition = Vector3.zero;
        // A Controller is created only on clients or offline; on other peer types carController
        // keeps whatever the inspector assigned.
        if (Network.peerType == NetworkPeerType.Client || Network.peerType == NetworkPeerType.Disconnected)
		{
			carController = gameObject.AddComponent<Controller>();
		}
		if (centerOfMass != null) {
			// localPosition equals the offset in rigidbody space only when the marker is a direct
			// child of the car root.
			carRigidbody.centerOfMass = centerOfMass.localPosition;
		}
	}

    
	/// <summary>
	/// Runs after Awake, so carTransform is already cached for the child lookups by name.
	/// </summary>
	void Start() {
        if (!carIcon)
        {
            carIcon = carTransform.FindChild("AvatarMinimap");
        }
        if (!shadowTransform)
        {
            shadowTransform = carTransform.FindChild("ShadowPlane");
        }
		_currentSpeed = 0;
        // Caps spin at 2 radians per second so the steering torque applied every step cannot spin
        // the car faster.
        carRigidbody.SetMaxAngularVelocity(2f);
		if (TrackManager.checkPointTransforms != null) {
			// Every car starts attached to the first checkpoint of the track, which resets and
			// ranking rely on before any trigger is crossed.
			CheckPointTranform = TrackManager.checkPointTransforms [0].GetComponent<Checkpoint> ();
		}
		numberOfImportantCheckpointRemain = TrackManager.ImportantCheckpointCount ();
		// Passing null asks TrackManager for the first important checkpoint of the lap.
		nextImportantCheckPoint = TrackManager.GetNextImportantCheckPoint (null);
		if (GameManager.IsDebugMode) {
			// Outside debug mode the engine stays off, so throttle does not build, until something
			// else calls StartEngine.
			StartEngine ();
		}

		//Check modifier give speed up
		isSpeedUpHG = false;
	}

	/// <summary>
	/// Builds per-car state from carNumber and carUpgrade: health, speed, the fixed wheel order,
	/// wheel renderers, disabled trail templates, materials, texture and the special abilities.
	/// </summary>
	private void SetCar() {
		LearnSkill(carNumber);
		SetCarHealth();
		SetCarSpeed();
		allWheels = new WheelCollider[4];
				
		allWheels[0] = rbWheelCollider;
		allWheels[1] = lbWheelCollider;
		allWheels[2] = rfWheelCollider;
		allWheels[3] = lfWheelCollider;
		skidMarkObjs = new GameObject[4];

		if (!isTransformer) {
			// Transformer cars skip this here because their static model is hidden;
			// EnableStaticModel collects the wheel renderers later.
			WheelPresentation[] allWheelPres = carTransform.GetComponentsInChildren<WheelPresentation>();
			wheelRenderers = new Renderer[4];
			if (allWheelPres.Length == 0) {
				Debug.Log("Assign wheel presentation for car " + name);
			}
			// Takes the first four WheelPresentation renderers in hierarchy order; the loop
			// expects at least four to exist.
			for (int i = 0; i < wheelRenderers.Length; i++) {
				wheelRenderers[i] = allWheelPres[i].renderer;
			}
		}

		// The original trail renderers stay disabled and serve only as templates that the skid,
		// oil and nitro methods clone.
		trailRenderers = new TrailRenderer[4];
		trailRenderers[0] = rbWheelCollider.transform.GetComponentInChildren<TrailRenderer>();
		trailRenderers[0].enabled = false;

		trailRenderers[1] = lbWheelCollider.transform.GetComponentInChildren<TrailRenderer>();
		trailRenderers[1].enabled = false;

		trailRenderers[2] = rfWheelCollider.transform.GetComponentInChildren<TrailRenderer>();
		trailRenderers[2].enabled = false;

		trailRenderers[3] = lfWheelCollider.transform.GetComponentInChildren<TrailRenderer>();
		trailRenderers[3].enabled = false;

		trailOilMaterials = Resources.Load("Materials/Black") as Material;
        skidMarkMaterial = Resources.Load("Materials/skid_mark") as Material;
		trailNitroMaterials = Resources.Load("Materials/vet_banh_nitro") as Material;

		if (!GameManager.IsDebugMode) {
			// The main texture is swapped only when the texture manager reports it loaded;
			// otherwise the prefab texture stays.
			if (TankTextureManager.IsTextureLoaded (carNumber, carUpgrade)) {
				for (int i = 0; i < carRenderers.Length; i++) {
					carRenderers [i].material.mainTexture = TankTextureManager.tankTexture [carNumber] [carUpgrade];
				}
			}
		}
		// && binds tighter than ||, so this reads as car 1 upgrade 1, or car 3 with upgrade 1 or
		// 3.
		if (carNumber == 1 && carUpgrade == 1 || carNumber == 3 && (carUpgrade == 1 || carUpgrade == 3)) {
			_hasAutoFillNitro = true;
		}


		if (carNumber == 1 && carUpgrade == 1) {
			_hasReflectAbility = true;
		}
		// Keeps carModel's starting local rotation, since Update rolls the model around the car's
		// forward axis while isSpeedUpHG is set.
		initRotateCarModel = carModel.localRotation;
	}

	//This function is for adding gadget to tank
	private void SetCarGadget() {
		Vector3 posGadget = Vector3.zero;
		Vector3 rotateGadget = Vector3.zero;
		switch (carNumber*100 + carUpgrade) {
			case 101:
				posGadget = 0.5f * Vector3.down;
				break;
			case 103:
				posGadget = new Vector3(0f, -0.21f, 0.9f);
				rotateGadget = new Vector3(-77.97275f, 0f, 30f);
				break;

			case 201:
				posGadget = 0.5f * Vector3.down;
				rotateGadget = new Vector3(0f, 270f, 0f);
				break;
			case 202:
				posGadget = 0.5f * Vector3.down;
				rotateGadget = new Vector3(0f, 180f, 0f);
				break;
			case 203:
				posGadget = 0.5f * Vector3.down;
				break;
			case 204:
				posGadget = Vector3.zero;
				break;
		
			case 301:
				posGadget = new Vector3(0f, -0.5f, -0.2f);
				break;

			case 401:
				posGadget = 0.5f * Vector3.down;
				rotateGadget = new Vector3(0f, 180f, 0f);
				break;
			case 403:
				posGadget = Vector3.zero;
				break;

			case 502:
				posGadget = Vector3.zero;
				rotateGadget = new Vector3(0f, 0f ,0f);
				break;
			default:
				posGadget = 0.5f * Vector3.down;
				break;
		
		}
		// This table is indexed by carNumber directly, unlike the health table, which uses
		// carNumber - 1; an empty or null path means the car has no gadget.
		string gadgetResPath = Common.tankGadgetsPrefab[carNumber][carUpgrade];

		if (!string.IsNullOrEmpty (gadgetResPath))
		{
			GameObject t = (GameObject) Instantiate(Resources.Load(gadgetResPath), carTransform.position + posGadget, Quaternion.identity);
			TankGadgetBase  pos = t.GetComponent<TankGadgetBase>();
			// The gadget gets its owner before it is parented, so OnSetGadget sees the gadget at
			// its world spawn point.
			pos.OnSetGadget(this);
			t.transform.parent = carTransform; //parent phai gep dang truoc thi localRotation moi chung vang
			t.transform.localRotation = Quaternion.Euler(rotateGadget);
			// Assigned again after parenting so the offset is measured in the car's local space
			// rather than the world.
			t.transform.localPosition = posGadget;
			allTankGadgets.Add (pos);
		}
		
	}

	private void SetCarHealth() {
		// Starting health comes straight from the health table, so a new car always starts at
		// MaxHealth.
		CurrentHealth = Common.HealthCars [carNumber - 1] [carUpgrade];
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			CurrentHealth *= 2;
		}
	}
	private void SetCarSpeed() {
		if (ownerSide != 0) { //Ai Car se nhanh hon ve speed
			// An engine force of 300000 becomes 330000 for every non-player car.
			maxEngineForce *= 1.1f;
		}
	}
	/// <summary>
	/// Links the car to a network slot; the car whose number matches the local one becomes
	/// GameModel.PlayerCar and gets the first minimap icon, every other car the second.
	/// </summary>
	public void SetOwnerSide(int side) {
		ownerSide = side;
		networkNumber = side;
		if (networkNumber == GameManager.NetworkNumber) {
			GameModel.PlayerCar = this;
			carIcon.renderer.material.mainTexture = Resources.Load("Textures/icons/tanks/point_1") as Texture;
		} else {
			carIcon.renderer.material.mainTexture = Resources.Load("Textures/icons/tanks/point_2") as Texture;
		}
		// On a client, each remote car is registered in NetworkCars so it is tracked separately
		// from the local car.
		if (Network.isClient && networkNumber != GameManager.NetworkNumber)
		{
			GameModel.NetworkCars.Add(this);
		}

	}
	public static bool isUseSkill = false;
	public bool isSpeedUpHG = false;
	public Transform carModel;
	public Quaternion initRotateCarModel;
	/// <summary>
	/// Frame-rate work: effects and timers run every frame, while ailments, mana, reset checks, gun
	/// and gadget updates only run once the race has started or a race test is on.
	/// </summary>
	void Update() {
		if (isSpeedUpHG)
		{
			// 360 degrees per second rolls the model once around the car's forward axis every
			// second.
			carModel.RotateAround(carTransform.position, carTransform.forward, 360 * Time.deltaTime);
		}
		if (timeNitroExist > 0) {
			// Counts down the two-second window after a player nitro; CheckUseNitroAgain reads it
			// to detect a second nitro inside that window.
			timeNitroExist -= Time.deltaTime;
		} else {
			timeNitroExist = 0;
		}
		if (isTransforming) {
			transformFinishCountdown -= Time.deltaTime;
			// Finishing the transformation shows the static model again and turns the transformer
			// object off.
			if (transformFinishCountdown <= 0) {
				isTransforming = false;
				StartCoroutine(EnableStaticModel());
				transformerTransform.gameObject.SetActive(false);
			}
		}
		if (GameModel.IsGameStarted || GameManager.IsInRaceTest) {
			if (ailmentList.Count > 0) {
				for (int i = 0; i < ailmentList.Count; i++) {
					// Each ailment gets the frame time so it can run its effect and expire by
					// itself.
					ailmentList [i].Update (Time.deltaTime);
				}
			}
			RegenerateMana(Time.deltaTime);
			// A dying car burns out one second after Die by default, then LeaveCorpse disables
			// this component, which stops Update and FixedUpdate.
			if (IsDying) {
				if (burnOutCountdown > 0f) {
					burnOutCountdown -= Time.deltaTime;
					if (burnOutCountdown <= 0f) {
						LeaveCorpse();
					}
				}
			}
			if (isTestingTrail && !isTrailing) {
				isTrailing = true;
				EnableSkidMark (2);
				EnableSkidMark (3);
			}
			// Only the local player car, before finishing and outside the tutorial, adds its
			// distance to the shared total.
			if (ownerSide == 0 && !isFinished && !InGameTutorialManager.IsTutorial()) { //Check player car meter
				tempPositionOfCar = new Vector3 (gameObject.transform.position.x, 0f, gameObject.transform.position.z);
				GameManager.DistanceCoverIndex  += GetDistanceCurrentAndPrev (tempPositionOfCar);
				// Saved after adding, so the next frame measures only the distance covered since
				// this frame.
				oldPositionOfCar = tempPositionOfCar;
				CheckAchievementTotalMeter(GameManager.DistanceCoverIndex);
			}

			//Update Shadow Plane:
			UpdateShadowPlane();

			// The back camera keeps looking at the first ammunition registered through LookAtAmmo
			// until ResetBackCamera removes it.
			if (backCameraTransform != null && lookAtTransforms.Count > 0) {
				backCameraTransform.LookAt(lookAtTransforms[0]);
			}
		
			// Stuck detection: under 1 m/s, with a checkpoint, not under a control-loss ailment,
			// hammered, sucked, in a swamp or torque testing; after more than 2 seconds the car is
			// reset with no delay.
			if (carRigidbody.velocity.sqrMagnitude < 1f && CheckPointTranform != null && !IsLostControl() && !IsHammered() && !isBeingSucked && !isCrossingSwamp && GameModel.IsGameStarted && !isTestingTorque) {
				TIMERESETCAR += Time.deltaTime;
				if (TIMERESETCAR > 2.0f) {
					ResetCar (0);
				}
			} else {			
				// Any frame the car moves or is legitimately held stops the count from the
				// beginning.
				TIMERESETCAR = 0;
			}

			// A car that falls below y = -20 is treated as off the track and reset to its
			// checkpoint.
			if (this.transform.position.y < -20) {
				ResetCar(0);
			}
		
			if (haveGun && timeGun > 0) {
				timeGun -= Time.deltaTime;
				RotateGun();
				// Checked after the decrement, so expiry is seen on the first frame the timer goes
				// below zero.
				if (timeGun < 0) {
					haveGun = false;
					if (!isFireGun) {
						gunTransform.gameObject.SetActive(false);
					} else {
						foreach (TankGadgetBase gadget in allTankGadgets) {
							gadget.OnActivated (TankGadgetBase.GadgetType.UpgradeGun, null);
						}
					}
				}
			}
			if (HasAutoFillNitro) {
				nitroFullCountdown -= Time.deltaTime;
				// Once the countdown is used up, nitro is refilled every frame until LaunchNitro
				// restarts the countdown.
				if (NitroFullCountdown <= 0) {
					nitroNo = 1;
				}
			}
			if (_hasReflectAbility) {
				timeSinceLastReflection += Time.deltaTime;
			}
			foreach (TankGadgetBase gadget in allTankGadgets) {
				gadget.OnUpdate (Time.deltaTime);
			}
			timeSinceLastUpdateAmmunitionList += Time.deltaTime;
			if (timeSinceLastUpdateAmmunitionList > ammunitionListUpdateInterval) {
				// Subtracting the interval instead of zeroing keeps the cadence: 1.02 seconds
				// leaves 0.02 toward the next refresh.
				timeSinceLastUpdateAmmunitionList -= ammunitionListUpdateInterval;
				CheckUpdateDisplayComingAmmunition();
			}
			
		}
	}

	/// <summary>
	/// Physics-rate work: builds and applies throttle and steering, adds leveling and down forces,
	/// records speed, settles a dying car, and updates skid marks and dust.
	/// </summary>
	void FixedUpdate() {
		
		float _fixedDeltaTime = Time.fixedDeltaTime;
		// Reads as (a back wheel grounded and the car alive) or a speed boost ailment present, so
		// a boosted car keeps its throttle even in the air.
		if ((lbWheelCollider.isGrounded || rbWheelCollider.isGrounded) && (!IsDying && !IsDied) || HasSpeedBoost()) {
			if (!isTestingTorque) {
				CalculateThrotleForce(); //Vector of Forward and HorizontalMove
				// A player car holding brake still builds throttle but does not apply it, so
				// releasing brake resumes at the built-up force.
				if (ownerSide != 0 || !InputManager.IsBrake) {
					ApplyThrotleForce(); //ApplyForceForward and ApplyHorizonalMove
				}
			}
		}
		if (brakeCountdown > 0f) {
			brakeCountdown -= _fixedDeltaTime;
		}
		// Brake lasts only while the countdown is positive; after that throttle builds without
		// reduction.
		if (brakeCountdown <= 0f) {
			brakeForce = 0f;
		}
		if (!IsDying && !IsDied) {
			// Steering needs a front wheel on the ground; with both front wheels off, torqueForce
			// is not applied or zeroed, so steering calls keep adding to it until a front wheel
			// lands.
			if (lfWheelCollider.isGrounded || rfWheelCollider.isGrounded) {
				ApplyTorqueForce(_fixedDeltaTime);
			}
		}
		if (!IsDied) {
			// When only the right side touches, extra downward force on the left wheels pulls the
			// car back onto all four; the next check does the same for the other side.
			if (!lfWheelCollider.isGrounded && !lbWheelCollider.isGrounded
				&& rfWheelCollider.isGrounded && rbWheelCollider.isGrounded) {
				AddLeftPressureForce();
			}
			if (!rfWheelCollider.isGrounded && !rbWheelCollider.isGrounded
				&& lfWheelCollider.isGrounded && lbWheelCollider.isGrounded) {
				AddRightPressureForce();
			}

 	
            if (!carRigidbody.isKinematic) {
                // Landing sound only when falling faster than 2 m/s and within 10 m of the player
                // (squared distance under 100); volume grows with fall speed, so -7.5 m/s gives
                // 1.5.
                if (lastFlying && !IsCarFlying() && lastVerticalSpeed < -2f) {
                    if ((carTransform.position - (GameModel.PlayerCar.carTransform.position)).sqrMagnitude < 100)
                    {
                        SoundManager.PlayClipEnum(SoundClipEnum.bounce_car, 0, carTransform, lastVerticalSpeed / -5f);
                    }
                }
                lastFlying = IsCarFlying();
                lastGrounded = IsCarGrounded();
                // All four wheels down adds speed-scaled down force for grip; any other state,
                // including partly grounded, adds extra gravity.
                if (lastGrounded) {
                    AddDownPressureForce();
                } else {
                    AddExtraGravity();
                }
            }
		}
		// Recorded after forces are added, so this is the speed Update and the collision code read
		// until the next step.
		CurrentSpeed = carRigidbody.velocity.magnitude;
		
		lastVerticalSpeed = carRigidbody.velocity.y;

		// A dying car counts as dead once it is nearly still, barely spinning and on all four
		// wheels; it then turns kinematic and stops reacting to physics.
		if (IsDying && CurrentSpeed < 1f) {
			if (carRigidbody.angularVelocity.sqrMagnitude < 1f && IsCarGrounded()) {
				IsDied = true;
				carRigidbody.isKinematic = true;
			}
		}
		if (isBeingSucked) {
			// Sucking hazards trigger the shrink below 2 m/s and swamps below 0.5 m/s; the flags
			// are cleared in CheckShrinkDown so it runs once per entry.
			CheckShrinkDown(2f);
		}
		if (isCrossingSwamp) {
			CheckShrinkDown(0.5f);
		}
		if (isEngineStarted && wheelRenderers[0].isVisible) { //We need to update even when wheels dont touch the ground to avoid bug when car spawned from helicopter
			CheckSkidMark(0);
			CheckSkidMark(1);
		}

		if (disableDustCountdown > 0f) {
			disableDustCountdown -= Time.fixedDeltaTime;
			// Reads as (timer ran out and dust exists) or car not fully grounded, so leaving the
			// ground ends the dust at once.
			if (disableDustCountdown <= 0f && dustTrailObj != null || !lastGrounded) {
				DisableDustTrail();
			}
		}

		// Decremented every step; IsBangingWall stays true only while fresh wall hits keep pushing
		// it above zero.
		stopBangingWallCountdown -= Time.fixedDeltaTime;
		if (stopBangingWallCountdown > 0f) {
			IsBangingWall = true;
		} else {
			IsBangingWall = false;
		}
	}

	private void AddExtraGravity() {
		// Force of 10 times mass gives an extra 10 m/s² downward acceleration on top of normal
		// gravity while not fully grounded.
		carRigidbody.AddForce(Vector3.down * 10f * carRigidbody.mass);
	}

	/// <summary>
	/// Gain on tilt input for accelerometer steering: a reading of 0.5 scales the base turn by 1 +
	/// 1.2 * 0.5 = 1.6.
	/// </summary>
	public static float accelAccel = 1.2f;

	private void AddDownPressureForce() {
		Vector3 horizontalVelocity = new Vector3(carRigidbody.velocity.x, 0, carRigidbody.velocity.z);
		// Grows with the square of horizontal speed: at 10 m/s with a 0.02 s step each wheel gets
		// 5 * 101 * 9.8 * 0.02 ≈ 99 downward.
		Vector3 force = Vector3.down * 5f * (horizontalVelocity.sqrMagnitude + 1f) * 9.8f * (Time.fixedDeltaTime);
		// Car 1 gets five times the down force except in scene index 9.
		if (carNumber == 1 && GameManager.CurrentSceneIndex != 9) {
			force *= 5f;
		}
		carRigidbody.AddForceAtPosition(force, lfWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(force, rfWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(force, lbWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(force, rbWheelCollider.transform.position);
	}
	private void AddLeftPressureForce() {
		Vector3 horizontalVelocity = new Vector3(carRigidbody.velocity.x, 0, carRigidbody.velocity.z);
		// Much stronger than the normal down force and scaled by the wheel's distance from the car
		// origin: at rest, 0.02 s step and 1.5 m, 50 * 5 * 9.8 * 0.02 = 49 becomes 49 * 7.5 =
		// 367.5 per wheel.
		Vector3 force =  Vector3.down * 50f *  (horizontalVelocity.sqrMagnitude + 5f) * 9.8f * Time.fixedDeltaTime;
		force *= 5f * (lbWheelCollider.transform.position - carTransform.position).magnitude;
		carRigidbody.AddForceAtPosition(force, lfWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(force, lbWheelCollider.transform.position);
	}
	private void AddRightPressureForce() {
		Vector3 horizontalVelocity = new Vector3(carRigidbody.velocity.x, 0, carRigidbody.velocity.z);
		Vector3 force = Vector3.down * 50f * (horizontalVelocity.sqrMagnitude + 5f) * 9.8f * Time.fixedDeltaTime;
		force *= 5f * (rbWheelCollider.transform.position - carTransform.position).magnitude;
		carRigidbody.AddForceAtPosition(force, rfWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(force, rbWheelCollider.transform.position);
	}
	/// <summary>
	/// Same formula as the side pressure methods but pushes down both front wheels, with the lever
	/// from the left-front wheel.
	/// </summary>
	private void AddFrontPressureForce() {
		Vector3 horizontalVelocity = new Vector3(carRigidbody.velocity.x, 0, carRigidbody.velocity.z);
		Vector3 force = Vector3.down * 50f *(horizontalVelocity.sqrMagnitude + 5f) * 9.8f * Time.fixedDeltaTime;
		force *= 5f * (lfWheelCollider.transform.position - carTransform.position).magnitude;
		carRigidbody.AddForceAtPosition(force, lfWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(force, rfWheelCollider.transform.position);
	}
	/// <summary>
	/// Pushes down both back wheels, with the lever taken from the left-back wheel.
	/// </summary>
	private void AddBackPressureForce() {
		Vector3 horizontalVelocity = new Vector3(carRigidbody.velocity.x, 0, carRigidbody.velocity.z);
		Vector3 force = Vector3.down * 50f * (horizontalVelocity.sqrMagnitude + 5f) * 9.8f * Time.fixedDeltaTime;
		force *= 5f * (lbWheelCollider.transform.position - carTransform.position).magnitude;
		carRigidbody.AddForceAtPosition(force, lbWheelCollider.transform.position);
		carRigidbody.AddForceAtPosition(force, rbWheelCollider.transform.position);
	}

	/// <summary>
	/// Uses the sideways part of the tire point velocity in car space: above 12 m/s a skid mark
	/// starts if none is attached, above 17 m/s a dust trail starts once, and a grounded wheel at
	/// or below 12 ends the mark.
	/// </summary>
	private void CheckSkidMark(int wheelIndex){
		Vector3 tireVelocity = carRigidbody.GetPointVelocity(allWheels[wheelIndex].transform.position);
		Vector3 localVelocity = carTransform.InverseTransformDirection(tireVelocity);
		// An airborne wheel changes nothing, so a mark already attached keeps its state until the
		// wheel lands.
		if (allWheels[wheelIndex].isGrounded) {
			if (Mathf.Abs(localVelocity.x) > 12f) {  //Skid or drift
				if (skidMarkObjs[wheelIndex] == null) {
					EnableSkidMark(wheelIndex);
				}

				if (Mathf.Abs(localVelocity.x) > 17f && dustTrailObj == null) {
					EnableDustTrail();
				}
            } else {
                if (skidMarkObjs[wheelIndex] != null) {
                    DisableSkidMark(wheelIndex);
                }
			}
		}
	}

	/// <summary>
	/// True only with all four wheels down; IsCarFlying is true only with none, so a partly
	/// grounded car is neither.
	/// </summary>
	public bool IsCarGrounded(){
		bool result = lfWheelCollider.isGrounded && lbWheelCollider.isGrounded
		&& rfWheelCollider.isGrounded && rbWheelCollider.isGrounded;
		return result;
	}
    private bool IsCarFlying() {
        return !lfWheelCollider.isGrounded && !lbWheelCollider.isGrounded
			&& !rfWheelCollider.isGrounded && !rbWheelCollider.isGrounded;
    }
	

	/// <summary>
	/// Remembers the last steering side; switching sides zeroes angular velocity so the car does
	/// not fight its own spin.
	/// </summary>
	private bool isLastTurnedLeft = false;

	/// <summary>
	/// Subtracts from torqueForce, which turns the car left about its up axis; the fixed button
	/// step is used in the editor, for non-tilt control types and for every non-player car, and the
	/// tilt step otherwise.
	/// </summary>
	public void TurnLeft(float accelerationValue){
		if (!isLastTurnedLeft && ! carRigidbody.isKinematic) {
			carRigidbody.angularVelocity = Vector3.zero;
		}
		if (Application.platform == RuntimePlatform.WindowsEditor || InputManager.ControlType != 1 || ownerSide != 0) {
			torqueForce -= Common.turnValueButton[0] + ExtraThrottleForce;
			if (IsBangingWall) {
				torqueForce -= Common.turnValueButton[1];
			}
		}
		else {
			// Tilt path: the base step grows with the tilt reading, and while hitting a wall the
			// extra step and ExtraThrottleForce are added once more.
			torqueForce -= Common.turnValueAccelation[0] * (1f + accelAccel * accelerationValue) + ExtraThrottleForce;
			if (IsBangingWall) {
				torqueForce -= Common.turnValueAccelation[1] + ExtraThrottleForce;
			}
		}
		isLastTurnedLeft = true;
	}
	/// <summary>
	/// Mirror of TurnLeft with the opposite sign; repeated calls within one physics step add up in
	/// torqueForce.
	/// </summary>
	public void TurnRight(float accelerationValue){
		if (isLastTurnedLeft && ! carRigidbody.isKinematic) {
			carRigidbody.angularVelocity = Vector3.zero;
		}
		if (Application.platform == RuntimePlatform.WindowsEditor || InputManager.ControlType != 1 || ownerSide != 0) {
			torqueForce += Common.turnValueButton[0] + ExtraThrottleForce;
			if (IsBangingWall) {
				torqueForce += Common.turnValueButton[1];
			}
		}
		else {
			torqueForce += Common.turnValueAccelation[0] * (1f + accelAccel * accelerationValue)+ ExtraThrottleForce;
			if (IsBangingWall) {
				torqueForce +=  Common.turnValueAccelation[1]+ ExtraThrottleForce;
			}
		}
		isLastTurnedLeft = false;
	}

	/// <summary>
	/// Brake strength is a percentage of the throttle at call time: throttle 200000 with power 50
	/// gives 100000, subtracted from each build step and from the throttle cap for duration
	/// seconds.
	/// </summary>
	public void Brake(float duration, float brakePower){
		brakeCountdown = duration;
		brakeForce = throttleForce * brakePower / 100f;
	}

	/// <summary>
	/// Switches throttle building to the reverse branch, which lowers throttleForce each step
	/// toward the negative engine limit.
	/// </summary>
	public void MoveBack(){
		isMovingBack = true;
	}
	public void MoveForward() {
		isMovingBack = false;
	}

	/// <summary>
	/// Returns at once while a reset is running, so repeated stuck or trigger calls start only one
	/// reset; the player camera is detached first so it does not follow the teleport.
	/// </summary>
	public void ResetCar(float delay) {
		if (IsReseting) {
			return;
		} else {
			if (ownerSide == 0) { //Tắt camera di chuyển khi reset cái này là reset camera cho PlayerCar thôi.
				CameraControl.SetFollowTransform(null);
			}
			StartCoroutine(IEResetCar(delay));
			return;
		}
		
	}
	
	/// <summary>
	/// Sequence: mark resetting, drop steering, mute the player's engine loop, wait, teleport to
	/// the checkpoint's stored rotation, restore physics and wait for the restart, which clears
	/// IsReseting.
	/// </summary>
	IEnumerator IEResetCar(float delay) {
		IsReseting = true;
		torqueForce = 0;
		if (ownerSide == 0 && carEngineSoundPlayer != null) {
			carEngineSoundPlayer.GetComponentInChildren<AudioSource>().Stop();
		}
		yield return new WaitForSeconds(delay);
		Vector3 posReset = GetPositionReset();
        // The camera is reattached for the player car, and on a client for the car owned by this
        // machine.
        if (ownerSide == 0 || (Network.peerType == NetworkPeerType.Client && GameManager.NetworkNumber == ownerSide))
        {
                CameraControl.SetFollowTransform(carTransform);   //Set camera follow playerCar khi reset xe
                GameModel.ResetCamera(posReset);                  //Đồng thời cũng cần reset camera
        }
		if (CheckPointTranform != null) {
			carTransform.position = posReset;
			Vector3 _rotation = CheckPointTranform.eulerReset;
			carTransform.rotation = Quaternion.Euler(new Vector3(_rotation.x, _rotation.y, _rotation.z));
		}
		carRigidbody.isKinematic = false;
		// Waits for the whole restart, so the stuck timer and the AI callback run after the engine
		// is running again.
		yield return StartCoroutine(IERestartEngine(1f));
		TIMERESETCAR = 0;
		// Controllers whose side is past the number of human players are handled as AI and told
		// about the reset.
		if (carController.ownerSide >= GameManager.NumberOfPlayers) {
			AIController aiController = (AIController)carController;
			if (aiController != null) {
				aiController.OnResetCar();
			}
		}
	}

	/// <summary>
	/// Starts 2 m above the checkpoint and steps 2 m further along world z each time the ray down
	/// lands on a Car: with one car parked on the checkpoint the result is 2 m along z.
	/// </summary>
	Vector3 GetPositionReset() {
		Vector3 resetPos;
		RaycastHit hit;

		// position où bien placer la caisse  après un reset
		int i = 0;
		do {
			resetPos = CheckPointTranform.myTranform.position + new Vector3 (0, 2f, i * 2);
			Physics.Raycast (resetPos, Vector3.down, out hit);
			i++;
		} while(hit.transform.tag == "Car");

		return resetPos;
	}

	/// <summary>
	/// No force while stunned or against a wall, and none at or above top speed: FinalMaxSpeed 35
	/// means a squared speed below 1225.
	/// </summary>
	private void ApplyThrotleForce() {
		if (!IsStunned() && !IsBangingWall) {
			if (carRigidbody.velocity.sqrMagnitude < FinalMaxSpeed * FinalMaxSpeed) {
				carRigidbody.AddForce(throttleDirection * Time.fixedDeltaTime);
			}
		}
	}

	/// <summary>
	/// Scaled by the physics step and cleared at once, so steering held across steps has to be sent
	/// again each step.
	/// </summary>
	private void ApplyTorqueForce(float _fixedDeltaTime) {
		carRigidbody.AddRelativeTorque(torqueForce * Vector3.up * Time.fixedDeltaTime);
		torqueForce = 0;
	}

	public void StartEngine() {
		isEngineStarted = true;
	}

	/// <summary>
	/// Plays the start clip at once; the accel clip and the looping engine sound follow only for
	/// the player car, 3.5 and 5 seconds later.
	/// </summary>
	public void PlayEngineSound() {
		SoundManager.PlayClipEnum(SoundClipEnum.carStart, 0f, carTransform);
		StartCoroutine(_PlayEngineSound());
	}
	IEnumerator _PlayEngineSound() {
		yield return new WaitForSeconds(3.5f);
		if (ownerSide == 0) {
			SoundManager.PlayClipEnum(SoundClipEnum.carAccel, 0f, carAccelSoundObj.transform);
			yield return new WaitForSeconds(1.5f);
			// The loop object is kept so resets can stop and restart it, and parented so the sound
			// moves with the car.
			carEngineSoundPlayer = SoundManager.PlaySFXLoop(SoundClipEnum.carGo, 0f, "CarEngineSound");
			carEngineSoundPlayer.transform.parent = carTransform;
		}
	}
	/// <summary>
	/// Splits the delay around the accel clip: with delay 1 the restart takes 0.5 seconds, the
	/// clip's length, then 0.5 seconds more before IsReseting clears and the engine starts.
	/// </summary>
	IEnumerator IERestartEngine(float delay) {
		yield return new WaitForSeconds(delay / 2f);
		SoundManager.PlayClipEnum(SoundClipEnum.carAccel, 0f, carAccelSoundObj.transform);
		yield return new WaitForSeconds(SoundManager.GetClipLength(SoundClipEnum.carAccel));
		if (ownerSide == 0 && carEngineSoundPlayer != null) {
			carEngineSoundPlayer.GetComponentInChildren<AudioSource>().Play();
		}
		yield return new WaitForSeconds(delay / 2f);
		IsReseting = false;
		StartEngine();
	}
	/// <summary>
	/// Forward throttle grows by 10000 * max(1, FinalMaxSpeed - 29) * step minus brake: at
	/// FinalMaxSpeed 35 and a 0.02 s step that is 1200 per step, clamped between 0 and
	/// maxEngineForce - brakeForce.
	/// </summary>
	private void CalculateThrotleForce() {
		if (!IsStunned()) {
			// At or above top speed, or before StartEngine, throttleForce is held at its current
			// value rather than increased.
			if (carRigidbody.velocity.sqrMagnitude < FinalMaxSpeed * FinalMaxSpeed && isEngineStarted) {
				if (!isMovingBack) {
					throttleForce += 10000 * Mathf.Max(1f,(FinalMaxSpeed - 29f)) * Time.fixedDeltaTime  - brakeForce;
					if (throttleForce > maxEngineForce - brakeForce) {
						throttleForce = maxEngineForce - brakeForce;
					}
					if (throttleForce < 0f) {
						throttleForce = 0f;
					}
				} else {
					// Reverse lowers throttle by 10000 per second of physics time, down to the
					// negative engine limit, with no brake term.
					throttleForce -= 10000 * Time.fixedDeltaTime;
					if (throttleForce < - maxEngineForce) {
						throttleForce = - maxEngineForce;
					}
				}
			}
			// Computed even when throttle was not changed, so the direction follows the car's
			// heading every step.
			throttleDirection = carTransform.forward * throttleForce;
		}

		// A sucking hazard replaces throttle with a pull toward its center; offsets shorter than 1
		// m are stretched to 1 m and the force is 10000 times the speed, with a minimum speed of
		// 2.
		if (isBeingSucked) {
			Vector3 directionToMove = suckingObject.position - carTransform.position;
			if (directionToMove.magnitude < 1f) { 
				directionToMove = directionToMove.normalized * 1f;
			}
			float moveForce = 10000f * Mathf.Max(carRigidbody.velocity.magnitude, 2f);
			throttleDirection = directionToMove * moveForce;
		}
		if (isCrossingSwamp) {
			// Inside a swamp no throttle force is applied at all.
			throttleDirection = Vector3.zero;
		}
	}
	public Vector3 GetPredictedPosition(float seconds) {
		// Straight-line guess along the car's facing using speed only: 20 m/s for 0.5 seconds
		// gives a point 10 m ahead.
		return carTransform.position + carRigidbody.velocity.magnitude * seconds * carTransform.forward; 
	}
	/// <summary>
	/// Ignored while dying or resetting; every existing ailment with the same number takes the new
	/// duration, and the new one is added only while fewer than NumberOfStacks copies exist, so
	/// with one stack a repeat only refreshes.
	/// </summary>
	public void AddAilment(Ailment ailment) {
		if (IsDying || IsReseting) { return;}
		int existedAilmentNo = 0;
		for (int i = 0; i < ailmentList.Count; i++) {
			if (ailmentList[i].ailmentNumber == ailment.ailmentNumber) {
				existedAilmentNo++;
				ailmentList[i].EffectDuration = ailment.EffectDuration;
			}
		}
		if (existedAilmentNo < ailment.NumberOfStacks) {
			ailmentList.Add(ailment);
			ailment.unit = this;
			ailment.OnAddAilment();
		}
	}

	/// <summary>
	/// Callers in this class walk the list from the end, because each call shrinks it.
	/// </summary>
	public void RemoveAilment(Ailment ailment) {
		ailmentList.Remove(ailment);
		ailment.OnRemoveAilment();
	}

	public bool ContainsAilment(AilmentEnum ailmentType) {
		for (int i = 0; i < ailmentList.Count; i++) {
			if (ailmentList[i].ailmentNumber == (int)ailmentType) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Any of Slippery, Paralyze, Stun or BeingLifted counts; Update uses this to keep a held car
	/// from being reset as stuck.
	/// </summary>
	public bool IsLostControl() {
		if (ailmentList.Count > 0) {
			for (int i = 0; i < ailmentList.Count; i++) {
				if (ailmentList[i].ailmentNumber == (int)AilmentEnum.Slippery ||
				ailmentList[i].ailmentNumber == (int)AilmentEnum.Paralyze ||
					ailmentList[i].ailmentNumber == (int)AilmentEnum.Stun ||
					ailmentList[i].ailmentNumber == (int)AilmentEnum.BeingLifted){
					return true;
				}
			}
		}
		return false;
	}

	public bool IsHammered() {
		return isHammered;
	}
	
	/// <summary>
	/// Only Stun and Paralyze stop throttle, a narrower set than IsLostControl.
	/// </summary>
	private bool IsStunned() {

		if (ailmentList.Count > 0) {
			for (int i = 0; i < ailmentList.Count; i++) {
				if (ailmentList[i].ailmentNumber == (int)AilmentEnum.Stun || ailmentList[i].ailmentNumber == (int)AilmentEnum.Paralyze) {
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Spawn point for the car's own shots keyed by carNumber * 100 + carUpgrade; car 4 shoots from
	/// 3 m above its turret, and keys without a case use 0.8 up and 3 forward.
	/// </summary>
	public Vector3 GetLocalAmmunitionPos() {
		switch (carNumber * 100 + carUpgrade) {
			case 100:
				return carTransform.position + 0.8f * carTransform.up + 1.5f * carTransform.forward;
			case 101:
				return carTransform.position + 0.8f * carTransform.up + 2.2f * carTransform.forward;
			case 102:
				return carTransform.position + 0.8f * carTransform.up + 3f * carTransform.forward;
			case 103:
				return carTransform.position + 0.8f * carTransform.up + 1.5f * carTransform.forward;
			case 104:
				return carTransform.position + 0.7f * carTransform.up + 1.8f * carTransform.forward;
			case 300:
				return carTransform.position + 0.2f * carTransform.right + 0.78f * carTransform.up + 0.82f * carTransform.forward;
			case 301:
				return carTransform.position + 0.5f * carTransform.up + 1f * carTransform.forward;
			case 302:
				return carTransform.position + 1.1f * carTransform.up + 0.8f * carTransform.forward;
			case 303:
				return carTransform.position + 0.3f * carTransform.right +1.2f * carTransform.up + 0.6f * carTransform.forward;
			case 400:
				return turretTransform.position + 3f * turretTransform.up;
			case 401:
				return turretTransform.position + 3f * turretTransform.up;
			case 402:
				return turretTransform.position + 3f * turretTransform.up;
			case 403:
				return turretTransform.position + 3f * turretTransform.up;
			default:
				return carTransform.position + 0.8f * carTransform.up + 3f * carTransform.forward;
		}
	}

	/// <summary>
	/// Each call replaces MaxMana with the new skill's cost, so the last learned skill decides the
	/// bar size.
	/// </summary>
	public void LearnSkill(int skillNumber) {
		Skill skill = new Skill (skillNumber, this);
		_learnedSkill.Add(skill);
		MaxMana = skill.ManaCost;
	}

	/// <summary>
	/// Fires the skill with the form currently held, then pays its mana; it checks neither mana nor
	/// ailments, so callers use HasEnoughMana and CanUseSkill first.
	/// </summary>
	public void UseSkill(Skill skillToUse) {
		if (this == GameModel.PlayerCar) isUseSkill = true;
		skillToUse.CurrentForm = GetAppropriateSkillForm ();
		GameModel.Invoke(skillToUse);
		CostMana(skillToUse.ManaCost);
		// A non-Normal form is consumed: its entry is removed and the next entry in the list
		// becomes current, or Normal when none remain.
		if (CurrentSkillForm != SkillForm.Normal) {
			if (indexSkillForm > -1) {
				SkillFormList.RemoveAt(indexSkillForm);
			}
			if (SkillFormList.Count > 0) {
				CurrentSkillForm = SkillFormList [0];
				indexSkillForm = 0;
			} else {
				CurrentSkillForm = SkillForm.Normal;
				indexSkillForm = -1;
			}
			//change mutiple skill bugfix skill button
			if (ownerSide == 0) {
				// Checks Drop, Homing and Global in that order and hides the button of only the
				// first form no longer held.
				if (!GameModel.PlayerCar.SkillFormList.Contains (SkillForm.Drop)) {
					GamePresentation.staticScript.HaveDrawModifierButton (SkillForm.Drop, false);
				} else if (!GameModel.PlayerCar.SkillFormList.Contains (SkillForm.Homing)) {
					GamePresentation.staticScript.HaveDrawModifierButton (SkillForm.Homing, false);
				} else if (!GameModel.PlayerCar.SkillFormList.Contains (SkillForm.Global)) {
					GamePresentation.staticScript.HaveDrawModifierButton (SkillForm.Global, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Subtracts from the health field directly, swaps in the damaged texture once health falls to
	/// a third of max (integer division: max 200 gives 66) and starts dying at zero unless already
	/// dying or finished.
	/// </summary>
	public void InflictDamage(float amount) {
		if (InGameTutorialManager.IsTutorial()) { 
			return; 
		}
		_currentHealth -= amount;
		if (!IsDirtyTex) {
			if (_currentHealth <= MaxHealth / 3) {
				ChangeDirtyTex ();
			}
		}
		if (_currentHealth <= 0) {
			_currentHealth = 0;
			if (!_isDying && !GameModel.ResultCar.Contains(this)) {
				Die();
			}
		}
	}

	private void ChangeDirtyTex() {
		for (int i = 0; i < carRenderers.Length; i++) {
			carRenderers[i].material.mainTexture = TankTextureManager.dirtyTankTexture [carNumber] [carUpgrade];
		}
		IsDirtyTex = true;
	}

	/// <summary>
	/// Records finish time from match time, moves the car from the AI list to the dead list, plays
	/// the hit effect and strips every ailment so none keeps running on the wreck.
	/// </summary>
	private void Die() {
		FinishTime = (int) GameModel.MatchTime;
		GameModel.DeadCars.Add(this);
		GameModel.AICars.Remove(this);
		IsDying = true;
		CheckAchivementDeathOnSky ();
		EffectManager.ShowEffect(GraphicalEffect.HitByCannonBall,
			                      carTransform.position + Vector3.up * 0.5f, 3f);
		if (!NetworkControllerManager.haveConnected() && ownerSide == 0) {
			// Game doesnt check finished when player die, so it will be infinity loop
			EndGameForAI();
		}
		// Walks backwards because RemoveAilment shrinks the list while looping.
		for (int i = ailmentList.Count - 1; i >= 0; i--) {
			RemoveAilment(ailmentList[i]);
		}
		// Any death clears the shared star count for the current map.
		GameManager.CurrentMapStar = 0;
	}

	/// <summary>
	/// Turns the car into a wreck: destroyed texture per carNumber, wheel visuals removed and the
	/// component disabled, which stops its updates.
	/// </summary>
	private void LeaveCorpse() {
		for (int i = 0; i < carRenderers.Length; i++) {
			carRenderers[i].material.mainTexture = Resources.Load(Common.destroyedTexturesPath[carNumber]) as Texture;
		}
		WheelPresentation[] allWheelPres = carTransform.GetComponentsInChildren<WheelPresentation>();
		for (int i = 0; i < allWheelPres.Length; i++) {
			Destroy(allWheelPres[i]);
		}
		IsDied = true;
		isFireGun = false;
        if (ownerSide == 0 && GameManager.CurrentVersion > 102)
        {
			GameManager.StopSoundBG();
			SoundManager.PlayClipLoop(SoundClipEnum.finish_die, 0, "finish_die");
		}
		enabled = false;
	}

	/// <summary>
	/// Each other car that has not finished or died gets an estimated finish through FinishMatchAI.
	/// </summary>
	private void EndGameForAI() {
		for (int i = 0; i < GameModel.RankCars.Count; i++) {
			if (GameModel.RankCars[i] != this && !GameModel.ResultCar.Contains (GameModel.RankCars [i]) && !GameModel.DeadCars.Contains (GameModel.RankCars [i])) {
				GameModel.RankCars[i].FinishMatchAI();
			}
		}
	}

	/// <summary>
	/// Called on the attacker; the int overload reads the ammunition type from the hitting object
	/// when it has a BaseAmmunition.
	/// </summary>
	public void OnTargetHit(Car hittedTarget, int _damage, GameObject ammunitionObj){
		if (!hittedTarget._isDied && !hittedTarget.IsDying) {
			int damage = _damage;
			if (hittedTarget != this) {
				hittedTarget.lastAttacker = this;
			}
			hittedTarget.InflictDamage(damage);

			// The target is checked after damage, and the opening guard skips targets already
			// dying, so each target adds to killedNo at most once.
			if (hittedTarget.IsDied || hittedTarget.IsDying) {
				killedNo++;
				if (this == GameModel.PlayerCar) {
					if (ammunitionObj != null) {
						BaseAmmunition _baseAmmunition = ammunitionObj.GetComponent<BaseAmmunition>();
						if (_baseAmmunition != null) {
							ProcessKilledEnemy(_baseAmmunition.TypeAmmunition);
						}
					}
					// Four or more kills in a match earn the destroy-all achievement, for the
					// player car only.
					if (killedNo >= 4) {
						AchievementHandler.AddAchivement(AchievementIDEnum.DESTROY_ALL, 0);
					}
				}
			}
		}
	}

    /// <summary>
    /// Same flow as the other overload but takes float damage and an already known ammunition type.
    /// </summary>
    public void OnTargetHit(Car hittedTarget, float _damage, BaseAmmunition.TypeAmmo typeAmmunition)
    {
        if (!hittedTarget._isDied && !hittedTarget.IsDying)
        {
            float damage = _damage;
            if (hittedTarget != this)
            {
                hittedTarget.lastAttacker = this;
            }
            hittedTarget.InflictDamage(damage);

            if (hittedTarget.IsDied || hittedTarget.IsDying)
            {
                killedNo++;
                if (this == GameModel.PlayerCar)
                {
                    ProcessKilledEnemy(typeAmmunition);
                    if (killedNo >= 4)
                    {
                        AchievementHandler.AddAchivement(AchievementIDEnum.DESTROY_ALL, 0);
                    }
                }
            }
        }
    }

	#region Skill + Ammo
	public void CostMana(float manaCost) {
		_currentMana -= manaCost;
	}
	
	/// <summary>
	/// One unit per second of frame time, so a bar of 50 fills from empty in 50 seconds.
	/// </summary>
	private void RegenerateMana(float duration) {
		float amount = 1 * duration;
		RestoreMana(amount);
	}

	/// <summary>
	/// Clamps both ends, which also lifts mana left negative by CostMana back to zero on the next
	/// call.
	/// </summary>
	public void RestoreMana(float amount) {
		_currentMana += amount;
		if (_currentMana > MaxMana) {
			_currentMana = MaxMana;
		}
		if (_currentMana < 0) {
			_currentMana = 0;
		}
	}

	/// <summary>
	/// A call made while a lottery is running keeps the earlier destination instead of the new
	/// form; each call starts a new LottoringSkillForm coroutine.
	/// </summary>
	public void RandomizeSkillForm(SkillForm _skillForm) {
		if (!isLottoringForm) {
			isLottoringForm = true;
		} else {
			_skillForm = destinateSkillForm;
		}
		isSkillChangedForm = true;
		destinateSkillForm = _skillForm;
		StartCoroutine (LottoringSkillForm (destinateSkillForm));
	}

	/// <summary>
	/// Weights the roll with a Global band: base 20, 40 when Global has made up under 20% of boxes,
	/// +5 per rank below first, +10 when ownerSide is not 1, and 0 when Global is already held.
	/// </summary>
	public SkillForm GetRandomizeSkillForm() {
		totalRandomBoxGotten ++;
		int globalMaximumRate = 20;
		// First box: (0 + 1) * 100 / 1 = 100, not under 20, so the band stays 20; with rank 3 and
		// ownerSide 0 it becomes 40, so rolls 40 to 59 give Homing and 60 to 99 give Global.
		if ((globalGotTimes + 1) * 100 / totalRandomBoxGotten < globalMaximumRate) {
			globalMaximumRate = 40;
		}
		globalMaximumRate += (currentRank -1) * 5;
		if (ownerSide != 1) {
			globalMaximumRate += 10;
		}
		if (SkillFormList.Contains(SkillForm.Global)) {
			globalMaximumRate = 0;
		}
		int rate = UnityEngine.Random.Range (0, 100);
		// Drop needs a roll under 40, a checkpoint index level with or ahead of the player's, and
		// no Drop already held.
		if (rate < 40 && CheckPointTranform.OfficialIndex >= GameModel.PlayerCar.CheckPointTranform.OfficialIndex && !SkillFormList.Contains (SkillForm.Drop)) {
			return SkillForm.Drop;
		} else if (rate < 100 - globalMaximumRate && !SkillFormList.Contains (SkillForm.Homing)) {
			return SkillForm.Homing;
		} else {
			globalGotTimes++;
			return SkillForm.Global;
		}
	}

	/// <summary>
	/// Ends the lottery at its next check and shows the destination at once; a coroutine stopped
	/// this way does not add the form to SkillFormList.
	/// </summary>
	public void LockForm() {
		isLottoringForm = false;
		lottoingSkillForm = destinateSkillForm;
		isSkillChangedForm = false; //To certainly change lottering form to destinate form
	}

	/// <summary>
	/// Cycles the shown form Drop, Homing, Global eight times at 0.1 s per step (2.4 seconds), then
	/// steps up to two more times to reach the destination before adding it and showing its button.
	/// </summary>
	IEnumerator LottoringSkillForm(SkillForm destinatedForm) {
		lottoingSkillForm = SkillForm.Drop;
		int i = 0;
		while (i < 8) {
			yield return new WaitForSeconds(0.1f);
			if (!isLottoringForm) {
				yield break;
			}
			lottoingSkillForm = SkillForm.Homing;
			yield return new WaitForSeconds(0.1f);
			if (!isLottoringForm) {
				yield break;
			}
			lottoingSkillForm = SkillForm.Global;
			yield return new WaitForSeconds(0.1f);
			if (!isLottoringForm) {
				yield break;
			}
			lottoingSkillForm = SkillForm.Drop;
			i++;
		}
		if (destinatedForm != SkillForm.Drop) {
			yield return new WaitForSeconds(0.1f);
			if (!isLottoringForm) {
				yield break;
			}
			lottoingSkillForm = SkillForm.Homing;
			if (destinatedForm != SkillForm.Homing) {
				yield return new WaitForSeconds(0.1f);
				if (!isLottoringForm) {
					yield break;
				}
				lottoingSkillForm = SkillForm.Global;
			}
		}
		lottoingSkillForm = destinatedForm;
		SkillFormList.Add (destinatedForm);
		// A car with no form in use takes the head of the list, which is the new form when the
		// list was empty.
		if (CurrentSkillForm == SkillForm.Normal) {
			CurrentSkillForm = SkillFormList [0];
			indexSkillForm = 0;
		}
		GamePresentation.staticScript.HaveDrawModifierButton(destinatedForm, true);
		isLottoringForm = false;
		isSkillChangedForm = false;
	}
#endregion Skill Ammo

	/// <summary>
	/// Sorts contacts by tag and layer: car hits push this car back, walls cut throttle, hazards
	/// flatten or launch it, and most cases play a crash sound scaled by speed.
	/// </summary>
	public void OnCollisionEnter(Collision hit) {
		if (hit.contacts.Length > 0) {
			if (hit.gameObject.tag == "Car") {
				Transform enemyTransform = hit.transform.root;
				int enemyNumber = enemyTransform.GetComponentInChildren<Car>().carNumber;
				// The push applies only when the other car lies within 45 degrees of this car's
				// heading, or is car 1.
				if (Vector3.Angle(carTransform.forward, enemyTransform.position - carTransform.position) <= 45 || enemyNumber == 1) {
					Vector3 direction = enemyTransform.position - carTransform.position;
					Vector3 throttle = -throttleForce/2f * direction.normalized;
					// Heavier cars get a smaller push: the half-throttle is scaled by 140 over
					// mass.
					throttle *= 140f / carRigidbody.mass;
						// Car 1 and car 4 upgrade 2 never receive this push.
						if (carNumber != 1) {
							if (carNumber != 4 || carUpgrade != 2) {
							if (enemyNumber != 1) {
								carRigidbody.AddForceAtPosition (throttle, hit.contacts [0].point);
							} else {
								// Against car 1 the push runs from the contact point away from
								// that car and grows with speed: at 20 m/s it is the full
								// half-throttle.
								throttle = -throttleForce / 2f * (enemyTransform.position - hit.contacts [0].point).normalized;
								carRigidbody.AddForceAtPosition (CurrentSpeed / 20f * throttle, hit.contacts [0].point);
							}
							}
						}
				}
				if ((hit.gameObject.transform.position - (GameModel.PlayerCar.carTransform.position)).sqrMagnitude <= 2500) {
					// Louder for head-on hits: opposite headings sum to length 0, giving volume 2,
					// while equal headings sum to 2, giving 0, raised to the 0.1 floor.
					float volume = Mathf.Max(0.1f, 2 - (carTransform.forward + enemyTransform.forward).magnitude) ;
					SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, hit.gameObject.transform, volume);
				}
			} else if (hit.gameObject.layer == 10) { // WallClose
				float rotateDegree = Vector3.Angle(carTransform.forward, hit.contacts[0].normal);
				// Throttle is cut by the absolute cosine of the angle between heading and wall
				// normal: straight in (180 degrees) leaves none, sliding along (90 degrees) leaves
				// it whole.
				throttleForce -= throttleForce * Mathf.Abs(Mathf.Cos(rotateDegree * Mathf.Deg2Rad));
				// A wall hit ends every speed boost ailment on the car.
				for (int i = ailmentList.Count - 1; i >= 0; i--) {
					if (ailmentList[i].ailmentNumber == (int)AilmentEnum.MaximumSpeedOn) {
						RemoveAilment(ailmentList[i]);
					}
				}
				if (rotateDegree > 45f && CurrentSpeed > 20f) {
					GameObject sparkObj = EffectManager.ShowEffect(GraphicalEffect.Sparks, hit.contacts[0].point, 0.5f);
					sparkObj.transform.forward = carTransform.position - hit.contacts[0].point; //Sparks effect face direction of banning wall
				}

				if ((hit.contacts[0].point - (GameModel.PlayerCar.carTransform.position)).sqrMagnitude <= 2500) { //Neu xe ma cham vao tuong gan nguoi choi thi moi phat am thanh
					// The smaller of the angles to the normal and its opposite gives 0 for a
					// square hit and 90 for a graze; under 60 degrees above 20 m/s the volume is
					// speed over top speed, so 28 of 35 gives 0.8, otherwise the clip plays at
					// volume 0.
					float closeDegree = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward), Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
					float volume = 0;
					if (closeDegree < 60 && CurrentSpeed > 20f) {
						volume = CurrentSpeed / FinalMaxSpeed;
					}
					SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, carTransform, volume);
				}
			
			} else if (hit.gameObject.tag == "Trash") {
				Transform trashTransform = hit.transform.root;
				Vector3 direction = trashTransform.position - carTransform.position;
				// Trash pushes the car away from it with a quarter of the current throttle.
				carRigidbody.AddForceAtPosition(-throttleForce/4f * direction.normalized, hit.contacts[0].point);
				float closeDegree = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward), Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volume = 0;
				if (closeDegree < 60 && CurrentSpeed > 20f) {
					volume = CurrentSpeed / FinalMaxSpeed;
				}
				SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, carTransform, volume);
			} else if (hit.gameObject.tag == "OilBarrel") {
				SoundManager.PlayClipEnum(SoundClipEnum.bounce, 0f, carTransform);
			} else if (hit.gameObject.tag == "Stone") {
				Vector3 direction = hit.contacts[0].point - hit.transform.position;
				direction.y = 0;
				// Flattens the car only when the stone's velocity points within 90 degrees of the
				// direction from the stone to the contact point.
				float hitStoneRotation = Vector3.Angle(hit.gameObject.rigidbody.velocity, direction);
				if (hitStoneRotation < 90 && !IsHammered()) {
					HammerDown(4f);
				}
				float closeDegree = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward), Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volume = 0;
				if (closeDegree < 60 && CurrentSpeed > 20f) {
					volume = CurrentSpeed / FinalMaxSpeed;
				}
				SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, carTransform, volume);
				
			} else if (hit.gameObject.tag == "WoodenPile") {
				float closeDegree = Vector3.Angle(carTransform.forward, hit.contacts[0].normal);
				// Only a side hit on the pile, with the heading between 45 and 135 degrees from
				// the contact normal, throws and resets the car.
				if (closeDegree > 45 && closeDegree < 135) {
					StartCoroutine(IECollisionWoodenPile(hit.transform.forward));
				}
				float hitDegree = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward), Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volume = 0;
				if (hitDegree < 60 && CurrentSpeed > 20f) {
					volume = CurrentSpeed / FinalMaxSpeed;
				}
				SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, carTransform, volume);
			} else if (hit.gameObject.tag == "Club") {
				Vector3 direction = carTransform.position - hit.transform.position;
				direction.y = 0;
				Vector3 hammerMovement = hit.transform.GetComponent<Club>().LastMovement;
				float rotationDegree = Vector3.Angle(direction, hammerMovement);
				// Only a club swinging toward the car pushes it.
				if (rotationDegree < 90f) {
					// The impulse is scaled by the cosine of the angle between push and club movement.
					carRigidbody.AddForce( 3000 * hammerMovement * Mathf.Cos(rotationDegree * Mathf.Deg2Rad)  , ForceMode.Impulse);
				}
				float closeDegree = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward), Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volume = 0;
				if (closeDegree < 60 && CurrentSpeed > 20f) {
					volume = CurrentSpeed / FinalMaxSpeed;
				}
				SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, carTransform, volume);
			} 

			// Checked separately from the chain above, so a tree runs this even when an earlier
			// branch also matched.
			if (hit.gameObject.tag == "Tree") {
				if (! IsHammered()) {
					float hitDegree = Vector3.Angle(hit.transform.forward, hit.contacts[0].normal);
					// Flattens the car when the tree's forward is within 10 degrees of the contact
					// normal and the tree moves faster than about 2.24 m/s (squared speed over 5).
					if (hitDegree < 10) {
						if (hit.transform.rigidbody.velocity.sqrMagnitude > 5f) {
							HammerDown(4f);
						}
					}
				}
				float closeDegree = Mathf.Min(Vector3.Angle(hit.contacts[0].normal, carTransform.forward), Vector3.Angle(-hit.contacts[0].normal, carTransform.forward));
				float volume = 0;
				if (closeDegree < 60 && CurrentSpeed > 20f) {
					volume = CurrentSpeed / FinalMaxSpeed;
				}
				SoundManager.PlayClipEnum(SoundClipEnum.crash, 0f, carTransform, volume);
			}
		}
	}

	/// <summary>
	/// Takes away handling for a second, throws the car hard along the pile's forward, and half a
	/// second later starts a reset that waits one more second.
	/// </summary>
	IEnumerator IECollisionWoodenPile(Vector3 _directionAddForce) {
		Ailment slipAilment = new Ailment((int)AilmentEnum.CantHandling);
		slipAilment.EffectDuration = 1f;
		slipAilment.PowerParameters.Add(15000f);
		AddAilment(slipAilment);
		carRigidbody.AddForce (_directionAddForce * 1000000f);
		yield return new WaitForSeconds(0.5f);
		ResetCar(1f);
	}

    /// <summary>
    /// Dispatches trigger volumes by tag to checkpoint accounting, pickups, hazards and controller
    /// callbacks.
    /// </summary>
    private void OnTriggerEnter(Collider hit)
    {
        switch (hit.tag)
        {
            case "WayPoint":
                carController._OnTriggerEnter(hit);
                break;
            case "CheckPoint":
                // Only the important checkpoint expected next counts down the remaining number, so
                // skipping one keeps the lap from counting.
                if (hit.transform == nextImportantCheckPoint)
                {
                    numberOfImportantCheckpointRemain--;
                    nextImportantCheckPoint = TrackManager.GetNextImportantCheckPoint(nextImportantCheckPoint);
                }
                Checkpoint newCheckpoint = hit.gameObject.GetComponent<Checkpoint>();
                // Re-entering the current checkpoint changes nothing unless either checkpoint is a
                // shortcut.
                if (newCheckpoint.OfficialIndex == CheckPointTranform.OfficialIndex && !newCheckpoint.isShortcutCheckPoint && !CheckPointTranform.isShortcutCheckPoint)
                {
                    break;
                }
                isHackLap = false;
                // An end point reached from anywhere but the checkpoint just before it is ignored;
                // the current checkpoint is not updated either.
                if (newCheckpoint.isEndPoint && newCheckpoint.OfficialIndex != CheckPointTranform.OfficialIndex + 1)
                {
                    isHackLap = true;
                }
                else
                {
                    // A lap counts only when the end point is reached after all important
                    // checkpoints; the count is then refilled for the next lap.
                    if (CheckPointTranform && newCheckpoint.isEndPoint && numberOfImportantCheckpointRemain <= 0)
                    {
                        if (newCheckpoint.OfficialIndex - _checkPointTranform.OfficialIndex < 10 && !isHackLap)
                        // Every race has at least 10 keyCheckpoint, cheating hack wont work here
                        {
                            _lap++;
                            if (carNumber == GameModel.PlayerCar.carNumber && _lap == GameModel.LapNo)
                            {
                                GamePresentation.staticScript.LaunchDrawNoteNotify(-1, false);
                            }
                            numberOfImportantCheckpointRemain = TrackManager.ImportantCheckpointCount();
                            // Going past the last lap finishes the match once, since finished cars
                            // are already in ResultCar.
                            if (_lap > GameModel.LapNo && !GameModel.ResultCar.Contains(this))
                            {
                                FinishMatch();
                            }
                        }
                        if (isHackLap)
                        {
                            isHackLap = false;
                        }
                    }
                    if (!newCheckpoint.isShortcutCheckPoint)
                    {
                        if (_checkPointTranform.OfficialIndex < newCheckpoint.OfficialIndex)
                        {
                            _checkPointGreatestGain = newCheckpoint;
                        }
                        else if (newCheckpoint.OfficialIndex == 0)
                        {
                            _checkPointGreatestGain = newCheckpoint;
                        }

                        // Going backwards is flagged when the new checkpoint is more than 5 behind
                        // the best reached: best 20 and new 14 gives 15 > 14; checkpoint 0 and the
                        // isSpeedUpHG state never raise it.
                        if (!isSpeedUpHG && _checkPointGreatestGain.OfficialIndex - 5 > newCheckpoint.OfficialIndex && newCheckpoint.OfficialIndex != 0)
                        {
                            IsGoBack = true;
                        }
                        else
                        {
                            IsGoBack = false;
                        }
                    }
                    _checkPointTranform = newCheckpoint;
                    if (GameModel.IsGameStarted)
                    {
                        // Ranks are recomputed only during a running race, after the current
                        // checkpoint has been updated.
                        GameModel.UpdateRankCars();
                    }
                }
                break;
            case "ResetGrid":
                ResetCar(1f);
                break;
            case "ModifierBox":
                // Boxes are resolved offline or on the server only; clients learn the result
                // through NetworkControllerManager.
                if (!NetworkControllerManager.haveConnected() || (NetworkControllerManager.haveConnected() && Network.isServer))
                {
                    ModifierCollision(hit);
                }
                break;
            case "RocketTrap":
                HaveTargeted = false;
                break;
            case "ModifierBoxDetector":
                carController.OnGoingNearModifierBox(hit.transform.parent.position); 
                break;
            case "WaterSurface":                                                     //Splash Effect When enter water:
                SoundManager.PlayClipEnum(SoundClipEnum.drop_water, 0f, carTransform);
                EffectManager.ShowEffect(GraphicalEffect.SplashDropWater, new Vector3(carTransform.position.x, hit.transform.position.y, carTransform.position.z) + Vector3.up * 0.1f, 2f);
                break;
            case "SandSplash":                                                     //Splash effect for sand car tank 2:
                sandSplashObj = EffectManager.ShowEffect(GraphicalEffect.SandSplash, new Vector3(carTransform.position.x, hit.transform.position.y, carTransform.position.z), 9999f);
                SandSplash sandSplash = sandSplashObj.GetComponent<SandSplash>();
                sandSplash.followTransform = carTransform;
                // The splash sits 0.2 above the surface for the player car and 0.2 below it for
                // every other car.
                if (ownerSide == 0) {
                    sandSplash.height = hit.transform.position.y + 0.2f;
                } else {
                    sandSplash.height = hit.transform.position.y - 0.2f;
                }
                break;
            case "DroppingContainer":
                // A falling container stuns for 3 seconds, flattens the car for 4 and freezes the
                // player's camera follow for 3.
                Ailment stunAilment = new Ailment((int)AilmentEnum.Stun);
                stunAilment.EffectDuration = 3f;
                AddAilment(stunAilment);
                HammerDown(4f);
                if (carController.ownerSide == 0)
                {
                    CameraControl.DisableFollowFunction(3f, true);
                }
                break;
            case "CantHandling":
                Ailment handlingAilment = new Ailment((int)AilmentEnum.CantHandling);
                handlingAilment.EffectDuration = 1f;
                handlingAilment.PowerParameters.Add(15000f);
                AddAilment(handlingAilment);
                break;
            case "ManHole":
                ResetCar(1f);
                break;
            case "Sucking":
                isBeingSucked = true;
                // Drag is doubled on entry and halved again in OnTriggerExit.
                carRigidbody.drag *= 2;
                suckingObject = hit.transform;
                break;
            case "Swamp":
                carRigidbody.drag *= 2;
                isCrossingSwamp = true;
                break;
            case "Cyclone":
                carController.OnGoingNearCyclone(hit.transform.parent);
                break;
            case "MoneyGroupEnter":
                hit.transform.parent.GetComponent<MoneyGroupDetector>().MoneyGroupEnterArea(carNumber); 
                break;
            case "MoneyItem":
                // Items already hit are skipped, so one item pays out at most once.
                if (!hit.gameObject.GetComponent<MoneyItem>().IsHitted)
                {
                    MoneyItemCollision(hit);  
                }
                break;
        }
        
    }

	/// <summary>
	/// Ignores the trigger unless the car is within 2 m of the box center; a random box is resolved
	/// here and keeps its resolved type on the box.
	/// </summary>
	private void ModifierCollision(Collider hit) {
		if (Vector3.Distance(carTransform.position, hit.gameObject.transform.position) > 2f) {
			return;
		}
		ModifierBox _box = hit.gameObject.GetComponent<ModifierBox>();

		if (_box.type == ModifierBoxType.random) {
			_box.type = GetRandomModifierBox();
		}
		if (_box.type == ModifierBoxType.fake) {
			if (ownerSide == 0) {
				SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f, carTransform);
			}
			// A fake box launches its trap only once, but the hit effect shows for every car that
			// touches it.
			if (!_box.isTraping) {
				_box.LaunchTrap(carTransform, this);
			}
			EffectManager.ShowEffect(GraphicalEffect.FakeBoxHit, carTransform.position + carTransform.up * 2f, 1f).transform.parent = carTransform;
		} 
		else {
			GainItem(_box.type, hit as Collider);
		}
	}

	/// <summary>
	/// Nitro and gun pickups return early without touching skill forms or network sync; the gun
	/// branch uses hit without a null check, so it needs the box collider.
	/// </summary>
	public void GainItem(ModifierBoxType boxType, Collider hit) {
		if (boxType == ModifierBoxType.nitro) {
			if (ownerSide == 0) {
				SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho, 0f, carTransform);
			}
			nitroNo = 1;
			EffectManager.ShowEffect(GraphicalEffect.ModifierBoxHit, carTransform.position + carTransform.up * 2f, 1f).transform.parent = carTransform;
			if (hit != null) {
				TrackManager.HideBox (hit.gameObject);
			}
			return;
		} 
		else if (boxType == ModifierBoxType.gun) {
			if (ownerSide == 0) {
				SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho, 0f, carTransform);
			}
			// A gun picked up while one is active only plays the effects.
			if (!haveGun) {
				LaunchGun();
			}
			EffectManager.ShowEffect(GraphicalEffect.ModifierBoxHit, carTransform.position + carTransform.up * 2f, 1f).transform.parent = carTransform;
			TrackManager.HideBox (hit.gameObject);
			return;
		}
		if (ownerSide == 0) {
			SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho, 0f);
		}
		if (hit != null) {
			carController.OnHitModifierBox(hit.transform.position);
		}
		SkillForm newSkillForm;
		switch (boxType) {
		case ModifierBoxType.drop: {
			newSkillForm = SkillForm.Drop;
			EffectManager.ShowEffect(GraphicalEffect.DropBoxHit, carTransform.position + carTransform.up * 2f, 1f).transform.parent = carTransform;
			if (ownerSide == 0) {
				GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Drop, true);
			}
			SkillFormList.Add (newSkillForm);
			break;
		}
		case ModifierBoxType.homing:{
			newSkillForm = SkillForm.Homing;
			EffectManager.ShowEffect(GraphicalEffect.HomingBoxHit, carTransform.position + carTransform.up * 2f, 1f).transform.parent = carTransform;
			if (ownerSide == 0) {
				GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Homing, true);
			}
			SkillFormList.Add (newSkillForm);
			break;
		}
		case ModifierBoxType._global:{
			newSkillForm = SkillForm.Global;
			EffectManager.ShowEffect(GraphicalEffect.HomingBoxHit, carTransform.position + carTransform.up * 2f, 1f).transform.parent = carTransform;
			if (ownerSide == 0) {
				GamePresentation.staticScript.HaveDrawModifierButton(SkillForm.Global, true);
			}
			SkillFormList.Add (newSkillForm);
			break;
		}
		// Unlisted box types start the lottery; the form is added to the list when the lottery
		// ends, not here.
		default: {
			newSkillForm = GetRandomizeSkillForm();
			EffectManager.ShowEffect(GraphicalEffect.GlobalBoxHit, carTransform.position + carTransform.up * 2f, 1f).transform.parent = carTransform;
			RandomizeSkillForm (newSkillForm);
			break;
		}
		}
		// isSkillChangedForm is set while a lottery is pending, so the head of the list is read
		// only when a form was added directly.
		if (CurrentSkillForm == SkillForm.Normal && !isSkillChangedForm) {
			CurrentSkillForm = SkillFormList [0];
			indexSkillForm = 0;
		}
		if (hit != null) {
			// The server sends the car, the form and the box index so clients apply the same
			// pickup.
			if (Network.isServer) NetworkControllerManager.ModifierCollision(networkView.viewID, newSkillForm, TrackManager.GetBoxGameObjectIndex(hit.gameObject));
			TrackManager.HideBox (hit.gameObject);
		}
	}

	/// <summary>
	/// Chance by race position: ranks 0 to 4 get 6, 8, 12, 18 or 26 percent nitro, the next 10
	/// percent is fake and the rest is random; at rank 3 rolls 0 to 17 give nitro, 18 to 27 fake.
	/// </summary>
	public ModifierBoxType GetRandomModifierBox() {
		int[] percentageByRank = new int[]{6, 8, 12, 18, 26};
		int rate = UnityEngine.Random.Range(0, 100);
		// The table has five entries, so the car must be among the first five in RankCars.
		int rankRate = percentageByRank[GameModel.RankCars.IndexOf(this)];
		if (rate < rankRate) {
			return ModifierBoxType.nitro;
		} else if (rate - rankRate < 10) {
			return ModifierBoxType.fake;
		} else {
			return ModifierBoxType.random;
		}
	}
	
	/// <summary>
	/// Records the car's place in ResultCar once; for the player it also saves wins, starts auto
	/// drive and awards stars.
	/// </summary>
	public void FinishMatch() {
		if (GameModel.IsInGameTutorial) {
			return;
		}
		int _numberRankFinishOfPlayerCar = 0;
		FinishTime = (int) GameModel.MatchTime;
		if (!GameModel.ResultCar.Contains(this)) {
			GameModel.ResultCar.Add(this);
			_numberRankFinishOfPlayerCar = GameModel.ResultCar.Count;
			// Only a first-place player finish updates the win and best-time records.
			if (this == GameModel.PlayerCar && _numberRankFinishOfPlayerCar == 1) {
				Debug.Log("Xe ve nhat :");
				PlayerData.UpdateWinAllTank(carNumber, carUpgrade);
				PlayerData.UpdateMinTime(GameManager.CurrentMapID, FinishTime);
				PlayerData.UpdateWinCar(carNumber);
				PlayerData.UpdateWinMap(GameManager.CurrentMapID);
				PlayerData.PeacefullWin();
			}
		}
		GameModel.AICars.Remove(this);
		isFinished = true;
		if (!NetworkControllerManager.haveConnected() && this == GameModel.PlayerCar) {
			// Game doesnt check finished when player die, so it will be infinity loop
			EndGameForAI();
		}		
		if (this == GameModel.PlayerCar) {
            if (GameManager.CurrentVersion > 102)
            {
				GameManager.StopSoundBG();
				SoundManager.PlayClipLoop(SoundClipEnum.finish_map, 0.18f, "finish_map");
            }
			CheckAchievementDodge(0, GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID]);
			if (carController is PlayerController) ((PlayerController)carController).StartAuto(); else carController.isAutoDrive = true;
			Debug.Log(GameManager.CurrentMapID);
			int currentStar = GameManager.StarNumberForMaps[GameManager.CurrentMapID];
			// Only first place earns anything: 1 for the win plus 3 - i for the first time limit
			// beaten, so limits 60, 90, 120 and a time of 75 give i = 1 and 1 + 2 = 3.
			int _numberRankFinish = (GameModel.ResultCar.IndexOf(GameModel.PlayerCar) == 0) ? 1 : 0; //1st
			int gotScrews = _numberRankFinish;
			int gotStar = gotScrews;
			if (gotScrews > 0) {
				for (int i = 0; i < Common.timeForStarOfMaps[GameManager.CurrentMapID].Length; i++ ) {
					if (finishTime < Common.timeForStarOfMaps[GameManager.CurrentMapID][i]) {
						int addStar = 3 - i;
						gotStar += addStar;
						break;
					}
				}
			}
			GameManager.CurrentMapStar = gotStar;
			// Stars are saved only when they beat the stored count for the map.
			if (gotStar > currentStar) {
				GameManager.StarNumberForMaps[GameManager.CurrentMapID] = gotStar;
				PlayerData.SaveProfileStarNumberForMap(GameManager.ProfileID);
				Debug.Log("SAVE STAR FOR MAP " + Common.mapNames[GameManager.CurrentMapID] + " : " + gotStar);
			}
		}
	}
	/// <summary>
	/// Called when AI car reach the point to return to
	///  But Game dont need to clean up things anymore because player die too
	/// </summary>
	public void FinishMatchAI() {
		if (!GameModel.ResultCar.Contains(this)) {
			GameModel.ResultCar.Add(this);
		}
		GameModel.AICars.Remove(this);
		// Progress is the fraction of all checkpoints passed: 20 checkpoints, 3 laps, lap 2 at
		// index 10 gives (20 + 10) / 60 = 0.5.
		float tracksOverall = (Lap - 1) * TrackManager.CheckPointPoses.Length + TrackManager.GetIndexCheckPoint(_checkPointTranform.myTranform);
		tracksOverall /= TrackManager.CheckPointPoses.Length * GameModel.LapNo;
		// The match time is stretched to a full race by dividing by progress (the 100 factors
		// cancel): 90 seconds at 0.5 gives 180.
		FinishTime = (int) (GameModel.MatchTime /( tracksOverall * 100f) * 100f);
		isFinished = true;
	}

	/// <summary>
	/// Set by the first DodgeSuccess or DodgeFail; later calls do nothing until something else
	/// clears it.
	/// </summary>
	public bool WasActiveDodge{
		get {
			return wasActiveDodge;
		}
		set {
			wasActiveDodge = value;
        }
    }
	/// <summary>
	/// Counts a successful dodge, runs and clears the one-shot presentation callback, and adds a
	/// short ailment whose power pushes left for isLeft and right otherwise, 3 for car 1 and 10 for
	/// others.
	/// </summary>
	public void DodgeSuccess(bool isLeft) {
		if (wasActiveDodge) {
			return;
		}
		wasActiveDodge = true;
		if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess) {
			InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
		}
		Debug.Log("Ne Thanh Cong");
		// Fix bug cheat dodge sequence, ke ca bo di no cung se them NODge SEquence	
		if (!GameModel.IsInGameTutorial) {
			GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID]++;
			GameManager.NumberDodSuccessSequence ++;
			CheckAchievementDodge (GameManager.NumberDodSuccessSequence, 0);
		}
		GamePresentation.staticScript.AddNotifications("Dodge Success");
		
		if (GamePresentation.CallBack != null) {
			GamePresentation.CallBack ();
			GamePresentation.CallBack = null;
		}
		Ailment a = new Ailment (9);
		a.EffectDuration = 0.2f;
		float randomZigZag = isLeft ? -1 : 1;
		if (carNumber == 1) {
			randomZigZag *= 3;
		} else {
			randomZigZag *= 10;
		}
		a.PowerParameters.Add (randomZigZag);
		AddAilment (a);
	}
	private bool wasActiveDodge = false;
	/// <summary>
	/// Breaks the dodge streak and adds the same short ailment with a fixed power of 2.
	/// </summary>
	public void DodgeFail() {
		if (wasActiveDodge) {
			return;
		}
		wasActiveDodge = true;
		if (InGameTutorialManager.IsTutorial() && InGameTutorialManager.WaitProcess) {
			InGameTutorialManager.staticScript.WaitProcessAction(InGameTutorialManager.InGameTutorialEnum.DodgeAmmo);
		}
		Debug.Log("Ne That Bai");
		GameManager.NumberDodSuccessSequence = 0;
		GamePresentation.staticScript.AddNotifications("Dodge Fail");
		Ailment a = new Ailment (9);
		a.EffectDuration = 0.2f;
		a.PowerParameters.Add (2);
		AddAilment (a);
	}

	/// <summary>
	/// Undoes trigger entries: drag is halved back, sucking and swamp flags clear, the sand splash
	/// is detached and hidden, and leaving an oil area leaves oil trails for 1 second.
	/// </summary>
	void OnTriggerExit(Collider hit) {
		switch (hit.tag) {
		case "CantHandling":
			EnableOilTrails(1f);
			break;
		case "ModifierBoxDetector":
			carController.OnExitModifierBox();
			break;
		case "Sucking":
			isBeingSucked = false;
			carRigidbody.drag /= 2;
			suckingObject = null;
			break;
		case "Swamp":
			carRigidbody.drag /= 2;
			isCrossingSwamp = false;
			break;
		case "Cyclone":
			carController.OnExitCycloneZone();
			break;
		case "MoneyGroupExit":
			hit.transform.parent.GetComponent<MoneyGroupDetector>().MoneyGroupExitArea(carNumber);
			break;
		case "SandSplash":
			sandSplashObj.GetComponent<SandSplash>().followTransform = null;
			EffectManager.HideImmediately(sandSplashObj);
			break;
		}
	}
#region Money
	//Money Item
	private void MoneyItemCollision(Collider hit) {
		if (Vector3.Distance(carTransform.position, hit.gameObject.transform.position) > 2f) {
			return;
		}

        MoneyItem _moneyItem = hit.gameObject.GetComponent<MoneyItem>();
        if (ownerSide == 0)
        {
            if (!_moneyItem.isPumkin)
            {
                RewardGold(2, 1f);
            }
            else
            {
                TransactionLog.AddScrewAction(TransactionAction.RewardPumpkin, 1);
                RewardScrew(1, 1f);
            }
        }
        _moneyItem.Hide(true);  //hide item khi nhat dc
	}

	/// <summary>
	/// Default overload keeps the floating text for 3 seconds.
	/// </summary>
	public void RewardGold(int amount) {
		RewardGold(amount, 3f);
	}

	/// <summary>
	/// Adds to this car's collected gold and shows a "+amount" text attached to the car.
	/// </summary>
	public void RewardGold(int amount, float duration) {
		SoundManager.PlayClipEnum(SoundClipEnum.PickedGold, 0f, carTransform);
		carGoldCollec += amount;
		GameObject goldEffect = EffectManager.ShowEffect(GraphicalEffect.GoldItemHit, carTransform.position + carTransform.up * 0.5f -
												carTransform.right * 0.4f + carTransform.forward * 0.5f, 1f);
		goldEffect.transform.parent = carTransform;
		goldEffect.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		goldEffect.GetComponent<TextMesh>().text = "+" + amount;
		Utility.PunchText(goldEffect, duration);
	}
	//So Screw tuong duong voi nguoi` choi pickup
	public void RewardScrew(int amount) {
		RewardScrew(amount, 3f);
	}
	
	/// <summary>
	/// Adds to the shared screw total in GameManager rather than to this car.
	/// </summary>
	public void RewardScrew(int amount, float duration) {
		SoundManager.PlayClipEnum(SoundClipEnum.PickedGold, 0f, carTransform);
		GameManager.Screws += amount;
		GameObject effectScrew = EffectManager.ShowEffect(GraphicalEffect.PumkinItemHit, carTransform.position + carTransform.up * 0.5f -
		                                                   carTransform.right * 0.4f + carTransform.forward * 0.5f, 1f);
		effectScrew.transform.parent = carTransform;
		effectScrew.transform.forward = CameraControl.ParentCamera.forward;
		effectScrew.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		effectScrew.GetComponent<TextMesh>().text = "+" + amount +" screw";
		Utility.PunchText(effectScrew, duration);
	}

#endregion

#region Movement Skill
	/// <summary>
	/// Paralyze, Slippery and Stun block skills; BeingLifted, which blocks the stuck reset, does
	/// not.
	/// </summary>
	public bool CanUseSkill() {
		for (int i = 0; i < ailmentList.Count; i++) {
			if (ailmentList[i].ailmentNumber == (int)AilmentEnum.Paralyze ||
				ailmentList[i].ailmentNumber == (int)AilmentEnum.Slippery || ailmentList[i].ailmentNumber == (int)AilmentEnum.Stun){
				return false;
			}
		}
		return true;
	}

	public bool HasEnoughMana(float manaCost) {
		if (CurrentMana >= manaCost) {
			return true;
		} 
		return false;
	}
	
	/// <summary>
	/// Does nothing for a dying, dead or kinematic car; otherwise clears velocity, spin and
	/// built-up throttle at once.
	/// </summary>
	public void StopCar() {
		if (IsDying || IsDied || carRigidbody.isKinematic){
			return;
		}
		carRigidbody.velocity = Vector3.zero;
		carRigidbody.angularVelocity = Vector3.zero;
		throttleForce = 0f;
	}
	/// <summary>
	/// Throttle cannot build again until StartEngine is called.
	/// </summary>
	public void StopEngine() {
		isEngineStarted = false;
		StopCar();
	}

	/// <summary>
	/// Seconds between Die and LeaveCorpse.
	/// </summary>
	private float burnOutCountdown = 1f;
	/// <summary>
	/// Adds amount * 100000 to throttle at once (20 gives 2000000) and a speed boost ailment for
	/// the duration; the next throttle step below top speed clamps the force back to the engine
	/// limit.
	/// </summary>
	public void BoostSpeed(float amount, float duration) {
		throttleForce += amount * 100000;
		Ailment a = new Ailment ((int)AilmentEnum.MaximumSpeedOn);
		a.PowerParameters.Add(amount);
		a.EffectDuration = duration;
		AddAilment (a);
		if (ownerSide == 0) {
			GameObject boostObj = EffectManager.ShowEffect(GraphicalEffect.SpeedBoostFX, carTransform.position + Vector3.up, duration + 1f);
			boostObj.transform.parent = carTransform;
			boostObj.transform.forward = carTransform.forward;
		}
	}

	private bool HasSpeedBoost() {
		for (int i = 0; i < ailmentList.Count; i++) {
			if (ailmentList [i].ailmentNumber == (int)AilmentEnum.MaximumSpeedOn) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds a slow ailment and cuts current speed to the lower value at once, but never below half:
	/// maxSpeed 35 minus 20 gives 15, so 30 m/s becomes 15 and 40 m/s becomes 20.
	/// </summary>
	public void ReduceSpeed(float amount, float duration) {
		Ailment a = new Ailment ((int)AilmentEnum.MaximumSpeedOff);
		a.PowerParameters.Add (amount);
		a.EffectDuration = duration;
		AddAilment (a);
		float tempSpeed = maxSpeed - amount;
		if (CurrentSpeed > tempSpeed) {
			carRigidbody.velocity = carRigidbody.velocity.normalized * Mathf.Max(tempSpeed, CurrentSpeed / 2f);
		}
	}
	public void ReduceHandling(float amount, float duration) {
		Ailment aThai = new Ailment((int)AilmentEnum.CantHandling);
		aThai.EffectDuration = duration;
		aThai.PowerParameters.Add(amount);
		AddAilment(aThai);
	}

	/// <summary>
	/// Removes every CantHandling ailment, walking backwards because the list shrinks.
	/// </summary>
	public void RestoreHandling() {
		for (int i = ailmentList.Count - 1; i >= 0; i--) {
			if (ailmentList[i].ailmentNumber == (int)AilmentEnum.CantHandling) {
				RemoveAilment(ailmentList[i]);
			}
		}
	}
	public void RestoreSpeed() {
		for (int i = ailmentList.Count - 1; i >= 0; i--) {
			if (ailmentList[i].ailmentNumber == (int)AilmentEnum.MaximumSpeedOff) {
				RemoveAilment(ailmentList[i]);
			}
		}
	}
	
	/// <summary>
	/// Flattens the car to a tenth of its height and slows it; IERestoreHammerDown multiplies the
	/// height back after the duration.
	/// </summary>
	public void HammerDown(float duration) {
		isHammered = true;
		carTransform.localScale = new Vector3(carTransform.localScale.x, carTransform.localScale.y / 10f, carTransform.localScale.z);
		StartCoroutine(IERestoreHammerDown(duration));
		ReduceSpeed(20f, duration);
	}

	IEnumerator IERestoreHammerDown(float duration) {
		yield return new WaitForSeconds(duration);
		carTransform.localScale = new Vector3(carTransform.localScale.x, carTransform.localScale.y * 10f, carTransform.localScale.z);
		isHammered = false;
	}	

	/// <summary>
	/// Once slow enough the car shrinks: inside a sucking zone only within 0.5 m of its center
	/// (squared 0.25), in a swamp straight away; clearing both flags keeps it to one shrink.
	/// </summary>
	private void CheckShrinkDown(float shrinkVelocity) {
		if (carRigidbody.velocity.sqrMagnitude < shrinkVelocity * shrinkVelocity) {
			if (suckingObject != null) {
				if ((suckingObject.position - carTransform.position).sqrMagnitude < 0.25f) {
					StartCoroutine(ShrinkDown());
					isBeingSucked = false;
					isCrossingSwamp = false;
				}
			} else {
				StartCoroutine(ShrinkDown());
				isBeingSucked = false;
				isCrossingSwamp = false;
			}
		}
	}
	/// <summary>
	/// Moves the car's checkpoint one ahead, wrapping past the last, and for one second disables
	/// the wheels, makes the collider a trigger and raises drag fivefold; if the car then falls
	/// below y = -20, Update resets it at the advanced checkpoint.
	/// </summary>
	IEnumerator ShrinkDown() {
		int currentCheckPointIndex = Array.IndexOf(TrackManager.checkPointTransforms, CheckPointTranform.myTranform);
		int newCheckPointIndex = currentCheckPointIndex + 1;
		if (newCheckPointIndex >= TrackManager.checkPointTransforms.Length) {
			newCheckPointIndex -= TrackManager.checkPointTransforms.Length;
		}
		CheckPointTranform = TrackManager.checkPointTransforms[newCheckPointIndex].GetComponent<Checkpoint>();
		CameraControl.DisableFollowFunction(4f, false);

		for (int i = 0; i < allWheels.Length; i++) {
			allWheels[i].enabled = false;
		}
		carTransform.collider.isTrigger = true;
		carRigidbody.drag *= 5f;
		yield return new WaitForSeconds(1f);
		for (int i = 0; i < allWheels.Length; i++) {
			allWheels[i].enabled = true;
		}
		carTransform.collider.isTrigger = false;
		carRigidbody.drag /= 5f;
	}

	public void TurnOffCollision() {
		carRigidbody.isKinematic = true;
	}

	public void TurnOnCollision() {
		carRigidbody.isKinematic = false;
	}
#endregion

#region Skid Mark 
	/// <summary>
	/// Starts one oil trail coroutine per wheel.
	/// </summary>
	private void EnableOilTrails(float duration) {
		for (int i = 0; i < 4; i ++) {
			StartCoroutine(EnableSingleOilTrail(duration, i));
		}
	}

	/// <summary>
	/// After 0.1 s adds a thin black copy to the wheel unless one is already attached, lets it
	/// follow the wheel for the remaining time, then detaches it with a long lifetime so it stays
	/// on the ground.
	/// </summary>
	IEnumerator EnableSingleOilTrail(float duration, int wheelIndex) {
		yield return new WaitForSeconds(0.1f);
		duration = duration - 0.1f;
		trailRenderers[wheelIndex].time = duration;
		if (trailRenderers[wheelIndex].transform.childCount == 0) { //Co hoac khong trail dang render

			GameObject trailCopyObj = (GameObject)Instantiate(trailRenderers[wheelIndex].gameObject);
			trailCopyObj.transform.parent = trailRenderers[wheelIndex].transform;
			trailCopyObj.transform.localPosition = Vector3.zero;
			TrailRenderer copiedTrail = trailCopyObj.GetComponent<TrailRenderer>();
			copiedTrail.enabled = true;
			copiedTrail.startWidth = 0.15f;
			copiedTrail.endWidth = 0.15f;
			copiedTrail.material = trailOilMaterials;
			trailCopyObj.AddComponent<TireTrail>().parent = allWheels[wheelIndex];
			yield return new WaitForSeconds(duration);
			trailCopyObj.transform.parent = null;
			copiedTrail.time = 9999f;
			trailCopyObj.AddComponent<HideWhenCameraDoesntSee>();

		}
	}

	/// <summary>
	/// Each mark is a clone of the wheel's disabled template, set very long-lived so it stays
	/// drawn; storing it in skidMarkObjs is what CheckSkidMark uses to know the wheel is marking.
	/// </summary>
	private void EnableSkidMark(int wheelIndex) {
		GameObject trailCopyObj = (GameObject)Instantiate(trailRenderers[wheelIndex].gameObject);
		trailCopyObj.transform.parent = trailRenderers[wheelIndex].transform;
		trailCopyObj.transform.localPosition = Vector3.zero;
		TrailRenderer copiedTrail = trailCopyObj.GetComponent<TrailRenderer>();
		copiedTrail.enabled = true;
		copiedTrail.startWidth = 0.5f;
		copiedTrail.endWidth = 0.5f;
        copiedTrail.material = skidMarkMaterial;
        copiedTrail.time = 9999;
		if (!isTestingTrail) {
			trailCopyObj.AddComponent<TireTrail>().parent = allWheels[wheelIndex];
			trailCopyObj.AddComponent<HideWhenCameraDoesntSee>();
		}
		skidMarkObjs[wheelIndex] = trailCopyObj;
	}
    /// <summary>
    /// Plays a skid sound within 10 m of the player and places the dust between the two back
    /// wheels, then starts the two-second timeout.
    /// </summary>
    private void EnableDustTrail() { //DustTrail

		if (Vector3.Distance(carTransform.position, GameModel.PlayerCar.carTransform.position) < 10f) {
			SoundManager.PlayClipEnum(SoundClipEnum.carSkidAndStop, 0f, carTransform);
		}
		Vector3 trailPosition = (trailRenderers[0].transform.position + trailRenderers[1].transform.position) / 2;
		dustTrailObj = EffectManager.ShowEffect(GraphicalEffect.DustTrail, trailPosition, 9999f);
		dustTrailObj.transform.parent = carTransform;
		disableDustCountdown = 2f;
	}
	/// <summary>
	/// Fades the dust over a second after detaching it, and clears the timer so FixedUpdate stops
	/// checking it.
	/// </summary>
	private void DisableDustTrail() {
		EffectManager.Hide(dustTrailObj, 1f);
		dustTrailObj.transform.parent = null;
		dustTrailObj = null;
		disableDustCountdown = 0f;
	}
	/// <summary>
	/// Detaching leaves the finished mark in the world; any dust trail ends with it.
	/// </summary>
	private void DisableSkidMark(int wheelIndex) {

		skidMarkObjs[wheelIndex].transform.parent = null;
		skidMarkObjs[wheelIndex] = null;
		if (dustTrailObj) {
			DisableDustTrail();
		}
	}
#endregion

	/// <summary>
	/// Only indices 0 and 1 get trails, which are the back wheels.
	/// </summary>
	public void EnableNitroTrails(float duration) {
		for (int i = 0; i < 2; i++) {
			StartCoroutine(EnableSingleNitroTrail(duration, i));
		}
	}
	/// <summary>
	/// Same lifecycle as the oil trail but wider, with the nitro material and without the check for
	/// an existing copy.
	/// </summary>
	IEnumerator EnableSingleNitroTrail(float duration, int wheelIndex)  {
		yield return new WaitForSeconds(0.1f);
		duration = duration - 0.1f;
		trailRenderers[wheelIndex].time = duration;
		GameObject trailCopyObj = (GameObject)Instantiate(trailRenderers[wheelIndex].gameObject);
		trailCopyObj.transform.parent = trailRenderers[wheelIndex].transform;
		trailCopyObj.transform.localPosition = Vector3.zero;
		TrailRenderer copiedTrail = trailCopyObj.GetComponent<TrailRenderer>();
		copiedTrail.enabled = true;
		copiedTrail.startWidth = 0.35f;
		copiedTrail.endWidth = 0.35f;
        copiedTrail.material = trailNitroMaterials;
		trailCopyObj.AddComponent<TireTrail>().parent = allWheels[wheelIndex];
		yield return new WaitForSeconds(duration);
		trailCopyObj.transform.parent = null;
		copiedTrail.time = 9999f;
		trailCopyObj.AddComponent<HideWhenCameraDoesntSee>();		
	}

	public void ShowBackCamera() {
		GamePresentation.HaveDrawBackCameraBG = true;
		backCamera.SetActive(true);
	}

	public void HideBackCamera() {
		GamePresentation.HaveDrawBackCameraBG = false;
		backCamera.SetActive(false);
	}

	public bool ShowingBackCamera() {
		return backCamera.activeSelf;
	}

	public Transform backCameraTransform;
	private List<Transform> lookAtTransforms = new List<Transform> ();

	public void LookAtAmmo(Transform _transform) {
		lookAtTransforms.Add(_transform);
	}
	/// <summary>
	/// Drops the given target from the look list and sets the back camera to fixed world angles, 10
	/// degrees down and facing 180.
	/// </summary>
	public void ResetBackCamera(Transform _transform) {
		if (_transform != null) {
			lookAtTransforms.Remove(_transform);
		}
		if (backCameraTransform) {
			backCameraTransform.eulerAngles = new Vector3(10f, 180f, 0f);
		}
	}

	/// <summary>
	/// Returns the last position holding the form, or 0 when it is absent or the list is empty.
	/// </summary>
	public int GetIndexSkillForm(SkillForm _skillForm) {
		if (SkillFormList.Count <= 0) {
			Debug.LogError("Loi khong co skillformlist");
		}
		int index = 0;
		for (int i = 0; i < SkillFormList.Count; i++ ) {
			if (SkillFormList[i] == _skillForm) {
				index = i;
			}
		}
		return index;
	}

	/// <summary>
	/// A negative index means no form is selected.
	/// </summary>
	public SkillForm GetCurrentSkillForm() {
		if (indexSkillForm < 0) {
			return SkillForm.Normal;
		}
		return SkillFormList [indexSkillForm];
	}

	/// <summary>
	/// Duplicates are ignored; a new entry re-sorts the list and may change the warning at once.
	/// </summary>
	public void AddTargetingAmmunitions(BaseAmmunition ammunition) {
		if (!_targetingAmmunitions.Contains(ammunition)) {
			_targetingAmmunitions.Add(ammunition);
			CheckUpdateDisplayComingAmmunition();
		}
	}

	/// <summary>
	/// Drops entries moved above y = 500, sorts by time to impact, and shows the soonest in the
	/// warning only when it changed.
	/// </summary>
	private void CheckUpdateDisplayComingAmmunition() {

		//Remove ammunition hit background
		for (int i = _targetingAmmunitions.Count - 1; i >= 0; i-- ) {
			// The bound check is needed because RemoveTargetingAmmunitions calls this method
			// again, which may remove more entries than the loop expects.
			if (i < _targetingAmmunitions.Count && _targetingAmmunitions[i].transform.position.y > 500f) { //Auto hide === xxx Warning, dont ever set this Y value over 500 xxx
				RemoveTargetingAmmunitions(_targetingAmmunitions[i]);
			}
		}
		_targetingAmmunitions.Sort (delegate(BaseAmmunition ammoX, BaseAmmunition ammoY) {
			return ammoX.GetIncomingCountdown(this).CompareTo(ammoY.GetIncomingCountdown(this));
		});
		if (_targetingAmmunitions.Count > 0 && GamePresentation.TargetingAmmunition != _targetingAmmunitions[0]) {
			GamePresentation.TargetingAmmunition = _targetingAmmunitions[0];
			GamePresentation.TargetHitCountdown = _targetingAmmunitions[0].GetIncomingCountdown(this);
		}
	}

	/// <summary>
	/// Clears the warning first if it showed this ammunition, then lets the refresh pick the next
	/// one.
	/// </summary>
	public void RemoveTargetingAmmunitions(BaseAmmunition ammunition) {
		if (GamePresentation.TargetingAmmunition == ammunition) {
			GamePresentation.TargetingAmmunition = null;
		}
		_targetingAmmunitions.Remove(ammunition);
		CheckUpdateDisplayComingAmmunition();
	}

	RaycastHit rayShadowPlane;
	/// <summary>
	/// Largest of the last five ground distances kept in distantPlanes.
	/// </summary>
	float farthestDistantToGround = 0f;
	float distanceToGround = 0f;
	/// <summary>
	/// Casts 5 m down from the car against one layer and scales the shadow with height: 1 m gives
	/// 0.25 - 0.1 = 0.15, and 2.5 m or more gives 0; a miss hides the shadow.
	/// </summary>
	public void UpdateShadowPlane() {
		// A shift of 1 by 12 sets only bit 12, so the ray hits only colliders on layer 12.
		int layerMask = 1 << 12; //Only Raycast AIDS (12)
		if (Physics.Raycast(carTransform.position, -carTransform.up, out rayShadowPlane, 5f, layerMask)) {
			if (!shadowTransform.renderer.enabled) {
				shadowTransform.renderer.enabled = true;
			}
			distanceToGround = rayShadowPlane.distance;
			distantPlanes.Add(rayShadowPlane.distance);
			// Keeps only the five most recent distances.
			if (distantPlanes.Count > 5) {
				distantPlanes.RemoveAt(0);
			}
			farthestDistantToGround = Mathf.Max(distantPlanes.ToArray());
			shadowTransform.localPosition = new Vector3(0, 0.05f -(rayShadowPlane.distance), 0);
			float size = 0.25f - 0.1f * rayShadowPlane.distance;
			if (size < 0f) {
				size = 0f;
			}
			shadowTransform.localScale = new Vector3(size, 1f, size);
		} else {
			if (shadowTransform.renderer.enabled) {
				shadowTransform.renderer.enabled = false;
			}
		}
	}
	private List<float> distantPlanes = new List<float>();
	/// <summary>
	/// Syncs the current form with indexSkillForm, and when nothing is selected picks the head of
	/// the list.
	/// </summary>
	public SkillForm GetAppropriateSkillForm() {
		if (indexSkillForm >= 0 && SkillFormList.Count > 0) {
			CurrentSkillForm = SkillFormList [indexSkillForm];
		}
		if (CurrentSkillForm == SkillForm.Normal && SkillFormList.Count > 0) {
			CurrentSkillForm = SkillFormList [0];
			indexSkillForm = 0;
		}
		return CurrentSkillForm;
	}

	/// <summary>
	/// Uses the gadget gun sequence when any gadget reports an upgrade gun, otherwise the car's own
	/// gun.
	/// </summary>
	void LaunchGun() {
		bool haveGadget = false;
		foreach (TankGadgetBase gadget in allTankGadgets) {
			if (gadget.HaveUpgradeGun()) {
				haveGadget = true;
				break;
			}
		}
		if (!haveGadget) {
			StartCoroutine(IELaunchGun());
		} else {
			if (UnityEngine.Random.Range(0, 100) < 100) {
				StartCoroutine(IELaunchGadgetGun());
			} else {
				StartCoroutine(IELaunchGun());
			}
		}
	}

	/// <summary>
	/// Hands firing to the gadgets; after one second the 15-second gun timer starts, and isFireGun
	/// makes expiry notify the gadgets.
	/// </summary>
	IEnumerator IELaunchGadgetGun() {
		isFireGun = true;
		foreach (TankGadgetBase gadget in allTankGadgets) {
			if (gadget.HaveUpgradeGun()) {
				gadget.OnLaunchGun();
			}
		}
		yield return new WaitForSeconds(1f);
		haveGun = true;
		timeGun = 15f;
	}

	/// <summary>
	/// Shows the gun, punches its scale over 2 seconds, starts the firing coroutine and plays two
	/// loading sounds; the 15-second timer starts 2 seconds in and the firing sound 0.5 seconds
	/// later.
	/// </summary>
	IEnumerator IELaunchGun() {
		isFireGun = false;
		gunTransform.gameObject.SetActive(true);
		caseGunTransform.gameObject.SetActive(false);
		for (int i = 0; i < gunsFlash.Length; i++) {
			gunsFlash[i].gameObject.SetActive(false);
		}
		Hashtable hash = new Hashtable();
		hash.Add("x", 5f);
		hash.Add("y", 5f);
		hash.Add("z", 0f);
		hash.Add("time", 2f);
		iTween.PunchScale(gunTransform.gameObject, hash);

		StartCoroutine(IEAmmunitionShot());
		SoundManager.PlayClipEnum(SoundClipEnum.lap_sung, 0f, carTransform);
		yield return new WaitForSeconds(1f);
		SoundManager.PlayClipEnum(SoundClipEnum.lap_sung, 0f, carTransform);
		yield return new WaitForSeconds(1f);
		haveGun = true;
		timeGun = 15f;
		yield return new WaitForSeconds(0.5f);
		SoundManager.PlayClipEnum(SoundClipEnum.sung_may, 0f, carTransform, 0.5f);
	}

	IEnumerator IEAmmunitionShot() {
		if (gunsRotate.Length > 0) {
			// Colour the blinking parts get back after the blinking ends.
			Color oldColor = new Color(0.58823529411764705882352941176471f, 0.58823529411764705882352941176471f, 0.58823529411764705882352941176471f, 1.0f);
			Color black = new Color(0.2f, 0.2f, 0.2f, 1f);
			Color white = new Color(1f, 1f, 1f, 1f);

			// Needs at least two twinkling parts whenever gunsRotate is not empty.
			gunsTwinkling[0].renderer.materials[0].shader = gunTransShader;
			gunsTwinkling[1].renderer.materials[0].shader = gunTransShader;
			// Six half-periods of 0.3 s alternate dark and white, 1.8 seconds in all, under the
			// transparent shader before the unlit shader returns.
			for (int i = 0; i < 6; i++) {
				if (i % 2 == 0) {
					gunsTwinkling[0].renderer.materials[0].color = black;
					gunsTwinkling[1].renderer.materials[0].color = black;
				}
				else {
					gunsTwinkling[0].renderer.materials[0].color = white;
					gunsTwinkling[1].renderer.materials[0].color = white;
				}
				yield return new WaitForSeconds(0.3f);
			}
            gunsTwinkling[0].renderer.materials[0].color = oldColor;
            gunsTwinkling[1].renderer.materials[0].color = oldColor;
			gunsTwinkling[0].renderer.materials[0].shader = gunUnlitShader;
			gunsTwinkling[1].renderer.materials[0].shader = gunUnlitShader;
			yield return new WaitForSeconds(0.5f);
		} else {
			yield return new WaitForSeconds(2.5f);
		}
		caseGunTransform.gameObject.SetActive(true);
		// Fires every 0.15 seconds while the gun timer is active; IELaunchGun sets haveGun at 2
		// seconds, before either wait above ends, so firing starts right after them.
		while (haveGun) {
			for (int i = 0; i < gunsFlash.Length; i++) {
				gunsFlash[i].gameObject.SetActive(!gunsFlash[i].gameObject.activeSelf);
				Vector3 flyDirection = carTransform.forward;
				// Each barrel toggles its flash and spawns a round 2 m ahead of it that flies 40 m
				// along the car's heading.
				GameObject ammoGunObj = EffectManager.ShowEffect(GraphicalEffect.AmmoGun, Vector3.up * 1000f, 5f);
				ammoGunObj.transform.forward = carTransform.forward;
				ammoGunObj.transform.position = gunsFlash[i].position + carTransform.forward * 2f ;
				AmmoGun ammoGunScript = ammoGunObj.GetComponent<AmmoGun>();
				ammoGunScript.delay = 0f;
				ammoGunScript.DamageAmount = 0; //set damageAmount =0 de no khong tinh hp khi va cham
				ammoGunScript.Shooter = this;
				ammoGunScript.Destination = ammoGunScript.gameObject.transform.position + 40f * flyDirection;
				ammoGunScript.Init();
			}
			yield return new WaitForSeconds(0.15f);
		}
	}

	void RotateGun() {
		for (int i = 0; i < gunsRotate.Length; i++) {
					gunsRotate[i].RotateAroundLocal(new Vector3(0f, 0f, 1f), 10f *Time.deltaTime);
		}
	}

	/// <summary>
	/// Consumes the nitro, lets gadgets replace the standard boost, otherwise gives a 20-point
	/// boost for 2 seconds with trails, and restarts auto-fill for the player car.
	/// </summary>
	public void LaunchNitro() {
		if (nitroNo > 0) {
			nitroNo = 0;
			bool overrideNitroEffect = false;
			OnNitroActivation(out overrideNitroEffect);
			if (!overrideNitroEffect) {
				if (ownerSide == 0) {
					// Checked before the window is renewed, so it sees whether the previous nitro
					// is still inside its two seconds.
					CheckUseNitroAgain();
					timeNitroExist = 2f;
				}
				BoostSpeed(20f, 2f);
				EnableNitroTrails(2f);
			}
			if (ownerSide == 0 && nitroNo <= 0 && HasAutoFillNitro) {
				nitroFullCountdown = nitroFillDuration;
			}
		}
	}

	/// <summary>
	/// Restarts the reflection cooldown and tells every gadget a reflection happened.
	/// </summary>
	public void OnReflect() {
		timeSinceLastReflection = 0;
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnActivated(TankGadgetBase.GadgetType.Reflect, null);
		}
	}

	public void OnIncomingAmmunition(float comingCountdown) {
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnIncomingAmmunition(comingCountdown);
		}
	}

	/// <summary>
	/// Each gadget writes isBlocked in turn, so the value returned is the last gadget's answer;
	/// with no gadgets it stays false.
	/// </summary>
	public void OnAnythingHit(out bool isBlocked) {
		isBlocked = false;
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnAnythingHit(out isBlocked);
		}
	}

	public void OnGlobalHit(out bool isBlocked) {
		isBlocked = false;
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnGlobalHit(out isBlocked);
		}
	}

	public void OnSnowBallHit() {
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnSnowBallHit();
		}
	}

	public void OnAssBackHit() {
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnAssBackHit();
		}
	}

	public void OnSnowGlobalHit() {
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnSnowGlobalHit();
		}
	}

	public void OnRocketsHit() {
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnRocketsHit();
		}
	}

	public void OnBlockDropAmmo(BaseAmmunition ammunition) {
		foreach (TankGadgetBase gadget in allTankGadgets) {
			gadget.OnActivated(TankGadgetBase.GadgetType.BlockDrop, ammunition);
		}
	}
	/// <summary>
	/// True as soon as any gadget can block dropped ammunition.
	/// </summary>
	public bool HaveBlockDropAmmo() {
		foreach (TankGadgetBase gadget in allTankGadgets) {
			if (gadget.HaveBlockDropAmmo()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Combines gadget answers with OR, so any gadget can replace the standard nitro effect.
	/// </summary>
	public void OnNitroActivation(out bool shouldOverrideNitroEffect) {
		shouldOverrideNitroEffect = false;
		for (int i = 0; i < allTankGadgets.Count; i++) {
			bool result;
			allTankGadgets[i].OnNitroActivation(out result);
			shouldOverrideNitroEffect = shouldOverrideNitroEffect || result;
		}
	}

	/// <summary>
	/// Does nothing for other cars; a transformer hides its renderers and gadgets, shows the
	/// transformer object, and starts the animation after a four-second wait.
	/// </summary>
	public void SetActive() {
		if (isTransformer) {
			isTransforming = true;
			transformFinishCountdown = 9999f;
			transformerTransform.gameObject.SetActive(true);
			for (int i = 0; i < carRenderers.Length; i++) {
				carRenderers[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < allTankGadgets.Count; i++) {
				allTankGadgets[i].gameObject.SetActive(false);
			}
			//Some delay
			StartCoroutine(IETransform());
		}
	}

	IEnumerator IETransform() {
		yield return new WaitForSeconds(4f);
		transformerTransform.animation.Play("transform");
		transformFinishCountdown = transformDuration;
	}

	/// <summary>
	/// Renderers are shown before wheel renderers are collected, since GetComponentsInChildren
	/// without includeInactive skips inactive objects; gadgets come back last.
	/// </summary>
	IEnumerator EnableStaticModel() {
		for (int i = 0; i < carRenderers.Length; i++) {
			carRenderers[i].gameObject.SetActive(true);
		}
		yield return new WaitForEndOfFrame();
		WheelPresentation[] allWheelPres = carTransform.GetComponentsInChildren<WheelPresentation>();
		wheelRenderers = new Renderer[4];
		if (allWheelPres.Length == 0) {
			Debug.Log("Assign wheel presentation for car " + name);
		}
		for (int i = 0; i < wheelRenderers.Length; i++) {
			wheelRenderers[i] = allWheelPres[i].renderer;
		}
		for (int i = 0; i < allTankGadgets.Count; i++) {
			allTankGadgets[i].gameObject.SetActive(true);
		}
	}
	public float timeNitroExist = 0f;
	private Vector3 oldPositionOfCar = Vector3.zero;
	/// <summary>
	/// Returns 0 while the stored position is exactly zero, which is the case on the first measured
	/// frame.
	/// </summary>
	public float GetDistanceCurrentAndPrev(Vector3 curPositionOfCar) {
		if (oldPositionOfCar != Vector3.zero) {
			return Vector3.Distance(oldPositionOfCar, curPositionOfCar);
		} else {
			return 0;
		}
	}
	/// <summary>
	/// Checked every frame against the shared distance total; each threshold (10000, 50000, 500000,
	/// 1000000) adds its achievement once, guarded by HasAchievementDone.
	/// </summary>
	public void CheckAchievementTotalMeter(float _totalMeter) {
		if (_totalMeter > 10000) {
			if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 1000, 0)) {
				AchievementHandler.AddAchivement(AchievementIDEnum.TOTAL_METER, 1000, 0);
			}
		}
		if (_totalMeter > 50000) {
			if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 5000, 0)) {
				AchievementHandler.AddAchivement(AchievementIDEnum.TOTAL_METER, 5000, 0);
			}
		}
		if (_totalMeter > 500000) {
			if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 50000, 0)) {
				AchievementHandler.AddAchivement(AchievementIDEnum.TOTAL_METER, 50000, 0);
			}
		}
		if (_totalMeter > 1000000) {
			if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.TOTAL_METER, 100000, 0)) {
				AchievementHandler.AddAchivement(AchievementIDEnum.TOTAL_METER, 100000, 0);
			}
		}
	}

	/// <summary>
	/// A streak above 2 that beats the stored best is recorded and saved; a map dodge count above 2
	/// that beats the stored count is added unless the 500 level is done, then saved.
	/// </summary>
	public void CheckAchievementDodge(int countDodgeSequence, int countDodgeSuccess) {
		if (countDodgeSequence > 2) {
			int dod_sequence_at_current = PlayerData.GetDodSequence();
			if (countDodgeSequence > dod_sequence_at_current) {
				if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.DODGE_STREAK, countDodgeSequence, 0)) {
					AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_STREAK, countDodgeSequence, 0);
				}
				PlayerData.SetDodgeSequence(countDodgeSequence);
			} 
		}
		if (countDodgeSuccess > 2) {
			int dod_success_at_current = PlayerData.GetDodSuccess();
			if (countDodgeSuccess > dod_success_at_current) {
				if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.DODGE_COUNT, 500, GameManager.CurrentMapID)) {
					if (countDodgeSuccess < 10) {
						AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_COUNT, countDodgeSuccess, GameManager.CurrentMapID);
					} else if (countDodgeSuccess < 50) {
						AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_COUNT, countDodgeSuccess, GameManager.CurrentMapID);
					} else if (countDodgeSuccess < 100) {
						AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_COUNT, countDodgeSuccess, GameManager.CurrentMapID);
					} else {
						AchievementHandler.AddAchivement(AchievementIDEnum.DODGE_COUNT, countDodgeSuccess, GameManager.CurrentMapID);
					}
				}
				PlayerData.SetDodgeSuccess(countDodgeSuccess);
			}
		}
	}

	public void CheckAchivementDeathOnSky() {	
		// Requires the player car, all four wheels down and a ground distance over 5.
		if (ownerSide == 0 && IsCarGrounded() && distanceToGround > 5f) {			
			if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.DEATH_ON_HEAVEN_GATE, 0, 0)) {
				AchievementHandler.AddAchivement(AchievementIDEnum.DEATH_ON_HEAVEN_GATE, 0, 0);
			}
		}
	}

	/// <summary>
	/// Fires when a second nitro comes within two seconds of the last; the GameManager flag stops
	/// further checks once it is added.
	/// </summary>
	public void CheckUseNitroAgain ()
	{
		if (timeNitroExist > 0 && !GameManager.IsUseArchiementNitro) 
		{
			if (!AchievementHandler.HasAchievementDone(AchievementIDEnum.NITROCEPTION, 0, 0)) {
				AchievementHandler.AddAchivement(AchievementIDEnum.NITROCEPTION, 0, 0);
				GameManager.IsUseArchiementNitro = true;
			}
		}
	}
	/// <summary>
	/// Processes the killed enemy of BaseAmmunition so that we can check whether to give achievement for user.
	/// </summary>
	/// <param name="_typeAmmo">Type of the ammunition.</param>
	private void ProcessKilledEnemy(BaseAmmunition.TypeAmmo _typeAmmo) {
		switch (_typeAmmo) {
		case BaseAmmunition.TypeAmmo.Normal:
			ProcessKilledEnemy_Normal();
			break;
		case BaseAmmunition.TypeAmmo.Drop:
			ProcessKilledEnemy_Drop();
			break;
		case BaseAmmunition.TypeAmmo.Homing:
			ProcessKilledEnemy_Homing();
			break;
		case BaseAmmunition.TypeAmmo.Global:
			ProcessKilledEnemy_Global();
			break;
		case BaseAmmunition.TypeAmmo.Gun:
			ProcessKilledEnemy_Gun();
			break;
		}
	}

	/// <summary>
	/// Each milestone is matched with ==, so it is offered exactly when the counter reaches 1, 10,
	/// 50 or 100; the profile is saved on every kill.
	/// </summary>
	private void ProcessKilledEnemy_Normal() {
		GameManager.NormalKillTime ++;
		if (GameManager.NormalKillTime == 1 &&
		    !AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_STOCK_AMMO, 1, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_STOCK_AMMO, 1);
		}
		if (GameManager.NormalKillTime == 10 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_STOCK_AMMO, 10, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_STOCK_AMMO, 10);
		}
		if (GameManager.NormalKillTime == 50 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_STOCK_AMMO, 50, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_STOCK_AMMO, 50);
		}
		if (GameManager.NormalKillTime == 100 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_STOCK_AMMO, 100, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_STOCK_AMMO, 100);
		}
		PlayerData.SaveProfile (GameManager.ProfileID);
	}

	private void ProcessKilledEnemy_Drop() {
		GameManager.DropKillTime ++;
		if (GameManager.DropKillTime == 1 &&
		    !AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_DROP, 1, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_DROP, 1);
		}
		if (GameManager.DropKillTime == 10 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_DROP, 10, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_DROP, 10);
		}
		if (GameManager.DropKillTime == 50 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_DROP, 50, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_DROP, 50);
		}
		if (GameManager.DropKillTime == 100 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_DROP, 100, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_DROP, 100);
		}
		PlayerData.SaveProfile (GameManager.ProfileID);
	}

	private void ProcessKilledEnemy_Homing() {
		GameManager.HomingKillTime ++;
		if (GameManager.HomingKillTime == 1 &&
		    !AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_HOMING, 1, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_HOMING, 1);
		}
		if (GameManager.HomingKillTime == 10 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_HOMING, 10, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_HOMING, 10);
		}
		if (GameManager.HomingKillTime == 50 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_HOMING, 50, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_HOMING, 50);
		}
		if (GameManager.HomingKillTime == 100 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_HOMING, 100, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_HOMING, 100);
		}
		PlayerData.SaveProfile (GameManager.ProfileID);
	}

	private void ProcessKilledEnemy_Global() {
		GameManager.GlobalKillTime ++;
		if (GameManager.GlobalKillTime == 1 &&
		    !AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_GLOBAL, 1, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_GLOBAL, 1);
		}
		if (GameManager.GlobalKillTime == 10 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_GLOBAL, 10, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_GLOBAL, 10);
		}
		if (GameManager.GlobalKillTime == 50 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_GLOBAL, 50, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_GLOBAL, 50);
		}
		if (GameManager.GlobalKillTime == 100 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_GLOBAL, 100, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_GLOBAL, 100);
		}
		PlayerData.SaveProfile (GameManager.ProfileID);
	}

	/// <summary>
	/// The machine gun achievement is added on every gun kill with no check, while the count
	/// milestones start at 10.
	/// </summary>
	private void ProcessKilledEnemy_Gun() {
		GameManager.GunKillTime ++;
		AchievementHandler.AddAchivement(AchievementIDEnum.DESTROY_BY_MACHINEGUN, 1);
		if (GameManager.GunKillTime == 10 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT, 10, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT, 10);
		}
		if (GameManager.GunKillTime == 50 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT, 50, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT, 50);
		}
		if (GameManager.GunKillTime == 100 &&
			!AchievementHandler.HasAchievementDone (AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT, 100, 0)) {
			AchievementHandler.AddAchivement (AchievementIDEnum.DESTROY_BY_MACHINEGUN_COUNT, 100);
		}
		PlayerData.SaveProfile (GameManager.ProfileID);
	}
}
