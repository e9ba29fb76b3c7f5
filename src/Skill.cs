using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapon of one tank and the only launcher of its ammunition. skillNumber is the tank number
/// (1 Grizzly Bear, 2 Laser, 3 Apocalypse, 4 Panza, 5 Freeze). Each cast fires the form that
/// Car.UseSkill put in CurrentForm: Normal, Drop, Homing or Global. OnInvoked picks the targets,
/// OnCast launches; ammunition calls OnHitEffect back on every hit.
/// </summary>
public class Skill
{
	const int LaserTank = 2;
	const int Apocalypse = 3;
	const int Panza = 4;
	const int FreezeTank = 5;

	/// <summary>
	/// Apocalypse upgrade 1 (AT 22) drops rolling bombs instead of the barrel.
	/// </summary>
	const int RollingBombUpgrade = 1;

	/// <summary>
	/// Half-angle of the cone, in degrees, in which an enemy counts as ahead for a Normal shot.
	/// </summary>
	const float AheadAngle = 45f;

	/// <summary>
	/// How far behind the owner an enemy may be for a Drop to be worth it (AI only).
	/// </summary>
	const float DropReach = 80f;

	/// <summary>
	/// Ailment ids of src/Ailment.cs used as hit effects.
	/// </summary>
	const int BurnAilmentId = 2;
	const int FreezeAilmentId = 4;

	/// <summary>
	/// One launched shot of a kind that deals no DamageAmount itself (Laze, LazeDrop, LazeHoming,
	/// Rocket, IceBreath). The damage, the ammunition type and the extra effect of such a shot are
	/// remembered here, with the ammunition launched, until it hits or expires.
	/// </summary>
	class PendingHit
	{
		public BaseAmmunition ammo;
		public BaseAmmunition.TypeAmmo typeAmmo;
		public int damage;
		public int hitsLeft;
		public float expireTime;
		public bool oncePerCar;
		public bool causesSpin;
		public List<Car> creditedCars = new List<Car>();
	}

	private int skillNumber;
	private Car owner;
	private SkillForm currentForm = SkillForm.Normal;
	private float manaCost;
	private float range;

	/// <summary>
	/// Picked by OnInvoked, used by OnCast: the car a Normal or Homing shot aims at (null: fire
	/// straight ahead) and the cars a Global shot chases.
	/// </summary>
	private Car aimedTarget;
	private List<Car> globalTargets = new List<Car>();

	private List<PendingHit> pendingHits = new List<PendingHit>();

	#region Constructor

	/// <summary>
	/// ManaCost is the reload time in seconds, since mana regenerates 1 per second and MaxMana is
	/// one cast. Range is the weapon's reach in units.
	/// </summary>
	public Skill(int skillNumber, Car owner)
	{
		this.skillNumber = skillNumber;
		this.owner = owner;
		switch (skillNumber)
		{
		case LaserTank:
			manaCost = 4f;
			range = 40f;
			break;
		case Apocalypse:
			manaCost = 6f;
			range = 70f;
			break;
		case Panza:
			manaCost = 5f;
			range = 60f;
			break;
		case FreezeTank:
			manaCost = 4f;
			range = 30f;
			break;
		default:
			manaCost = 5f;
			range = 60f;
			break;
		}
	}

	#endregion

	#region Properties

	public float ManaCost
	{
		get { return manaCost; }
	}

	/// <summary>
	/// Also the distance a reflected shot flies and the relaunch distance of the multi-target ball.
	/// </summary>
	public float Range
	{
		get { return range; }
	}

	public SkillForm CurrentForm
	{
		set { currentForm = value; }
	}

	#endregion

	#region Cast

	public bool CanBeActivated()
	{
		if (owner == null || owner.IsDying || owner.IsDied)
		{
			return false;
		}
		return owner.HasEnoughMana(ManaCost) && owner.CanUseSkill();
	}

	/// <summary>
	/// Chooses the targets of the cast for CurrentForm.
	/// </summary>
	public void OnInvoked()
	{
		aimedTarget = null;
		globalTargets.Clear();
		switch (currentForm)
		{
		case SkillForm.Homing:
			aimedTarget = GetHomingTarget();
			break;
		case SkillForm.Global:
			globalTargets = GetLivingEnemies();
			break;
		case SkillForm.Normal:
			aimedTarget = FindEnemyAhead(Range);
			break;
		}
	}

	/// <summary>
	/// Launches the ammunition of this tank for CurrentForm. A Homing cast with no reachable target
	/// is fired as a Normal shot instead, so the cast is not lost.
	/// </summary>
	public void OnCast()
	{
		if (owner == null || owner.carTransform == null)
		{
			return;
		}
		PrunePendingHits();
		switch (currentForm)
		{
		case SkillForm.Drop:
			CastDrop();
			break;
		case SkillForm.Homing:
			if (aimedTarget != null)
			{
				CastHoming(aimedTarget);
			}
			else
			{
				CastNormal(FindEnemyAhead(Range), BaseAmmunition.TypeAmmo.Normal);
			}
			break;
		case SkillForm.Global:
			CastGlobal(globalTargets);
			break;
		default:
			CastNormal(aimedTarget, BaseAmmunition.TypeAmmo.Normal);
			break;
		}
	}

	#endregion

	#region Normal

	/// <summary>
	/// Bear: one cannon ball. Laser: a beam held by the tank. Apocalypse: a big rocket and three
	/// small ones. Panza: two small rockets. Freeze: an ice breath. With no target the shot flies
	/// straight ahead for Range.
	/// </summary>
	void CastNormal(Car target, BaseAmmunition.TypeAmmo typeAmmo)
	{
		Vector3 pos = owner.GetLocalAmmunitionPos();
		switch (skillNumber)
		{
		case LaserTank:
			LaunchBeam(pos, typeAmmo);
			break;
		case Apocalypse:
			LaunchRockets(pos, new GraphicalEffect[] { GraphicalEffect.BigRocket, GraphicalEffect.MiniRocket, GraphicalEffect.MiniRocket, GraphicalEffect.MiniRocket },
				new int[] { 6, 3, 3, 3 }, typeAmmo, false);
			break;
		case Panza:
			LaunchRockets(pos, new GraphicalEffect[] { GraphicalEffect.MiniRocket, GraphicalEffect.MiniRocket },
				new int[] { 8, 8 }, typeAmmo, true);
			break;
		case FreezeTank:
			LaunchIceBreath(pos, typeAmmo);
			break;
		default:
			LaunchCannonBall(pos, target, typeAmmo);
			break;
		}
	}

	void LaunchCannonBall(Vector3 pos, Car target, BaseAmmunition.TypeAmmo typeAmmo)
	{
		CannonBall ball = Launch<CannonBall>(GraphicalEffect.CannonBall, pos, 5f, 10, typeAmmo);
		if (ball == null) return;
		ball.IsRequireTargetObject = false;
		ball.Target = null;
		// The flight always lasts 0.4 s, so the ball is aimed at where the target will be then and
		// a few units past it, to fly through the car rather than stop short of it.
		if (target != null)
		{
			Vector3 aim = target.GetPredictedPosition(0.4f) + 0.5f * Vector3.up;
			ball.Destination = aim + (aim - pos).normalized * 5f;
			ball.transform.forward = aim - pos;
		}
		else
		{
			ball.Destination = StraightAimPoint(pos, 0.4f);
		}
		ball.Init();
	}

	/// <summary>
	/// The beam is parented to the tank and does not fly (Destination zero); it touches each car
	/// in it once for the second it lasts.
	/// </summary>
	void LaunchBeam(Vector3 pos, BaseAmmunition.TypeAmmo typeAmmo)
	{
		Laser beam = Launch<Laser>(GraphicalEffect.Laze, pos, 1f, 0, typeAmmo);
		if (beam == null) return;
		beam.transform.parent = owner.carTransform;
		beam.IsRequireTargetObject = false;
		beam.HasVerticalMovement = false;
		beam.Target = null;
		beam.Destination = Vector3.zero;
		beam.Init();
		RememberHit(beam, typeAmmo, 8, int.MaxValue, 1.5f, true, false);
	}

	/// <summary>
	/// Rockets are spread over the enemies ahead within Range, nearest first, the first (biggest)
	/// rocket on the nearest; with nobody ahead they fly straight out in a small fan.
	/// </summary>
	void LaunchRockets(Vector3 pos, GraphicalEffect[] kinds, int[] damages, BaseAmmunition.TypeAmmo typeAmmo, bool causesSpin)
	{
		List<Car> targets = FindEnemiesAhead(Range);
		Transform carTransform = owner.carTransform;
		for (int i = 0; i < kinds.Length; i++)
		{
			float side = i - (kinds.Length - 1) / 2f;
			Rocket rocket = Launch<Rocket>(kinds[i], pos + carTransform.right * side * 0.5f, 5f, 0, typeAmmo);
			if (rocket == null) continue;
			if (targets.Count > 0)
			{
				Car target = targets[i % targets.Count];
				rocket.IsRequireTargetObject = true;
				rocket.Target = target.carTransform;
				RememberHit(rocket, typeAmmo, damages[i], 1, 2f, false, causesSpin);
			}
			else
			{
				rocket.IsRequireTargetObject = false;
				rocket.Target = null;
				rocket.Destination = StraightAimPoint(pos, 0.4f) + carTransform.right * side * 3f;
				RememberHit(rocket, typeAmmo, damages[i], 1, 2f, false, causesSpin);
			}
			rocket.Init();
		}
	}

	/// <summary>
	/// The cone sweeps Range ahead of the tank over its one second, with IceBreathFx as its look.
	/// </summary>
	void LaunchIceBreath(Vector3 pos, BaseAmmunition.TypeAmmo typeAmmo)
	{
		IceBreath breath = Launch<IceBreath>(GraphicalEffect.IceBreath, pos, 2f, 0, typeAmmo);
		if (breath == null) return;
		breath.IsRequireTargetObject = false;
		breath.HasVerticalMovement = false;
		breath.Target = null;
		breath.Destination = StraightAimPoint(pos, 1f);
		breath.Init();
		RememberHit(breath, typeAmmo, 5, int.MaxValue, 1.5f, true, false);

		GameObject fx = EffectManager.ShowEffect(GraphicalEffect.IceBreathFx, pos, 1f);
		if (fx != null)
		{
			fx.transform.forward = owner.carTransform.forward;
			fx.transform.parent = owner.carTransform;
		}
	}

	#endregion

	#region Drop

	/// <summary>
	/// Bear and Panza: two mines joined by a fuse. Laser: a laser trap. Apocalypse: a barrel, or
	/// five rolling bombs for AT 22. Freeze: an ice sheet. Everything lands behind the tank.
	/// </summary>
	void CastDrop()
	{
		BaseAmmunition.TypeAmmo typeAmmo = BaseAmmunition.TypeAmmo.Drop;
		switch (skillNumber)
		{
		case LaserTank:
			DropLaser(typeAmmo);
			break;
		case Apocalypse:
			if (owner.carUpgrade == RollingBombUpgrade)
			{
				DropRollingBombs(typeAmmo);
			}
			else
			{
				DropBarrel(typeAmmo);
			}
			break;
		case FreezeTank:
			DropIceSheet(typeAmmo);
			break;
		default:
			DropMines(typeAmmo);
			break;
		}
	}

	/// <summary>
	/// Where dropped ammunition starts: above the back of the tank.
	/// </summary>
	Vector3 DropSpawnPos()
	{
		Transform carTransform = owner.carTransform;
		return carTransform.position + 2f * carTransform.up - 2f * carTransform.forward;
	}

	/// <summary>
	/// Where dropped ammunition lands: 12 units behind the tank, side units to its right.
	/// </summary>
	Vector3 DropLandPos(float side)
	{
		Transform carTransform = owner.carTransform;
		return carTransform.position - 12f * carTransform.forward + side * carTransform.right;
	}

	/// <summary>
	/// Both mines are lobbed at once; when the second lands, OnMineLanded lays the fuse between
	/// them.
	/// </summary>
	void DropMines(BaseAmmunition.TypeAmmo typeAmmo)
	{
		Vector3 spawnPos = DropSpawnPos();
		LandMine[] mines = new LandMine[2];
		for (int i = 0; i < 2; i++)
		{
			float side = i == 0 ? -1f : 1f;
			LandMine mine = Launch<LandMine>(GraphicalEffect.BigLandMine, spawnPos + side * owner.carTransform.right, 9999f, 10, typeAmmo);
			if (mine == null) return;
			mine.IsRequireTargetObject = false;
			mine.Target = null;
			mine.Init();
			mine.spawnTarget = mine.transform;
			mine.desPost = DropLandPos(side * 3f);
			mines[i] = mine;
		}
		mines[0].otherLandMine = mines[1];
		mines[1].otherLandMine = mines[0];
		mines[0].OnHitRoadCallBack = OnMineLanded;
		mines[1].OnHitRoadCallBack = OnMineLanded;
		mines[0].FireProjectile();
		mines[1].FireProjectile();
	}

	/// <summary>
	/// Called by the mine that lands second. The fuse deals no damage itself: a car touching it
	/// sets off both mines.
	/// </summary>
	void OnMineLanded(LandMine landMine)
	{
		LandMine other = landMine.otherLandMine;
		if (other == null) return;
		Vector3 middle = (landMine.transform.position + other.transform.position) / 2f;
		GameObject fusesObj = EffectManager.ShowEffect(GraphicalEffect.Fuses, middle, 9999f);
		if (fusesObj == null) return;
		Fuses fuses = fusesObj.GetComponent<Fuses>();
		if (fuses == null) return;
		fusesObj.transform.LookAt(other.transform.position);
		fuses.landMineLeft = landMine;
		fuses.landMineRight = other;
		fuses.Shooter = owner;
		fuses.SourceSkill = this;
		fuses.DamageAmount = 0;
		fuses.TypeAmmunition = landMine.TypeAmmunition;
		fuses.delay = 0f;
		fuses.IsRequireTargetObject = false;
		fuses.Target = null;
		fuses.Destination = Vector3.zero;
		fuses.Init();
	}

	/// <summary>
	/// The trap spans 11 units to its right once landed, so it is thrown 5.5 units to the left of
	/// the tank's line to lie across the road.
	/// </summary>
	void DropLaser(BaseAmmunition.TypeAmmo typeAmmo)
	{
		Laser_Drop trap = Launch<Laser_Drop>(GraphicalEffect.LazeDrop, DropSpawnPos(), 9999f, 0, typeAmmo);
		if (trap == null) return;
		trap.IsRequireTargetObject = false;
		trap.Target = null;
		trap.Init();
		trap.spawnTarget = trap.transform;
		trap.desPost = DropLandPos(-5.5f);
		trap.FireProjectile();
	}

	void DropBarrel(BaseAmmunition.TypeAmmo typeAmmo)
	{
		WeaponsBarrel barrel = Launch<WeaponsBarrel>(GraphicalEffect.WeaponsBarrel, DropSpawnPos(), 9999f, 20, typeAmmo);
		if (barrel == null) return;
		barrel.IsRequireTargetObject = false;
		barrel.Target = null;
		barrel.Init();
		barrel.spawnTarget = barrel.transform;
		barrel.desPost = DropLandPos(0f);
		barrel.FireProjectile();
	}

	/// <summary>
	/// Five bombs, each as strong as one barrel, rolled out in a fan behind the tank; RollingBomb
	/// leaves the movement to its rigidbody.
	/// </summary>
	void DropRollingBombs(BaseAmmunition.TypeAmmo typeAmmo)
	{
		Transform carTransform = owner.carTransform;
		for (int i = 0; i < 5; i++)
		{
			float side = i - 2f;
			Vector3 pos = carTransform.position + carTransform.up - 3f * carTransform.forward + 1.5f * side * carTransform.right;
			RollingBomb bomb = Launch<RollingBomb>(GraphicalEffect.RollingBomb, pos, 9999f, 20, typeAmmo);
			if (bomb == null) continue;
			bomb.IsRequireTargetObject = false;
			bomb.Target = null;
			bomb.Destination = Vector3.zero;
			bomb.Init();
			Rigidbody body = bomb.rigidbody;
			if (body != null)
			{
				body.isKinematic = false;
				body.velocity = -5f * carTransform.forward + 3f * side * carTransform.right + 3f * carTransform.up;
			}
		}
	}

	/// <summary>
	/// The sheet has no end of its own, so it melts away after 30 seconds.
	/// </summary>
	void DropIceSheet(BaseAmmunition.TypeAmmo typeAmmo)
	{
		IceSheet sheet = Launch<IceSheet>(GraphicalEffect.IceSheet, DropSpawnPos(), 30f, 10, typeAmmo);
		if (sheet == null) return;
		sheet.IsRequireTargetObject = false;
		sheet.Target = null;
		sheet.Init();
		sheet.spawnTarget = sheet.transform;
		sheet.desPost = DropLandPos(0f);
		sheet.FireProjectile();
	}

	#endregion

	#region Homing

	/// <summary>
	/// Bear: a jumping cannon ball. Laser: a homing laser. Apocalypse: a homing rocket carrying
	/// three small ones. Panza: a jumping ball that hits a second car. Freeze: a rolling snowball.
	/// </summary>
	void CastHoming(Car target)
	{
		BaseAmmunition.TypeAmmo typeAmmo = BaseAmmunition.TypeAmmo.Homing;
		Vector3 pos = owner.GetLocalAmmunitionPos();
		switch (skillNumber)
		{
		case LaserTank:
			LaunchLaserHoming(pos, target, false, 12, typeAmmo);
			break;
		case Apocalypse:
			LaunchRocketHoming(pos, target, false, 20, typeAmmo, 3);
			break;
		case Panza:
			LaunchJumpingBall(GraphicalEffect.JumpingMultyCannonBall, pos, target, true, 15, typeAmmo);
			break;
		case FreezeTank:
			LaunchSnowBall(pos, target, typeAmmo);
			break;
		default:
			LaunchJumpingBall(GraphicalEffect.JumpingCannonBall, pos, target, false, 20, typeAmmo);
			break;
		}
	}

	void LaunchJumpingBall(GraphicalEffect kind, Vector3 pos, Car target, bool multiTarget, int damage, BaseAmmunition.TypeAmmo typeAmmo)
	{
		JumpingCannonBall ball = Launch<JumpingCannonBall>(kind, pos, 9999f, damage, typeAmmo);
		if (ball == null) return;
		ball.Target = target.carTransform;
		// The relaunch after the first hit clears it, so it is set on every launch.
		ball.multiTarget = multiTarget;
		ball.Init();
	}

	/// <summary>
	/// The laser deals no DamageAmount; its damage is remembered for OnHitEffect.
	/// </summary>
	void LaunchLaserHoming(Vector3 pos, Car target, bool isGlobal, int damage, BaseAmmunition.TypeAmmo typeAmmo)
	{
		LaserHoming laser = Launch<LaserHoming>(GraphicalEffect.LazeHoming, pos, 3f, 0, typeAmmo);
		if (laser == null) return;
		laser.IsRequireTargetObject = true;
		laser.Target = target.carTransform;
		laser.isGlobal = isGlobal;
		laser.Init();
		RememberHit(laser, typeAmmo, damage, 1, 3f, false, false);
	}

	/// <summary>
	/// RocketHoming sets no speed of its own, so it is given one here. Small rockets ride on it;
	/// they are attached a frame later, because on an object's first use BaseAmmunition.Start runs
	/// Init again, which drops any children already attached.
	/// </summary>
	void LaunchRocketHoming(Vector3 pos, Car target, bool isGlobal, int damage, BaseAmmunition.TypeAmmo typeAmmo, int smallRockets)
	{
		RocketHoming rocket = Launch<RocketHoming>(GraphicalEffect.RocketHoming, pos, 9999f, damage, typeAmmo);
		if (rocket == null) return;
		rocket.IsRequireTargetObject = true;
		rocket.Target = target.carTransform;
		rocket.isGlobal = isGlobal;
		rocket.forceFlyUpDuration = isGlobal ? 1f : 0.5f;
		rocket.FlyHorizontalSpeed = 60f;
		rocket.Init();
		if (smallRockets > 0)
		{
			owner.StartCoroutine(AttachSmallRockets(rocket, smallRockets, typeAmmo));
		}
	}

	/// <summary>
	/// The small rockets only ride along: they deal nothing, and with a required target that
	/// matches no car they cannot hit one either. The big rocket hides them with itself.
	/// </summary>
	IEnumerator AttachSmallRockets(RocketHoming rocket, int count, BaseAmmunition.TypeAmmo typeAmmo)
	{
		yield return null;
		// Parked (above 500) or inactive means the rocket already ended.
		if (rocket == null || !rocket.gameObject.activeSelf || rocket.transform.position.y > 500f)
		{
			yield break;
		}
		for (int i = 0; i < count && i < 3; i++)
		{
			GameObject smallObj = EffectManager.ShowEffect(GraphicalEffect.RocketHomingSmall, rocket.transform.position, 9999f);
			if (smallObj == null) continue;
			RocketHomingSmall small = smallObj.GetComponent<RocketHomingSmall>();
			if (small == null) continue;
			small.Shooter = owner;
			small.SourceSkill = this;
			small.DamageAmount = 0;
			small.TypeAmmunition = typeAmmo;
			small.IsRequireTargetObject = true;
			small.Target = null;
			small.TargetEnemy = null;
			small.delay = 9999f;
			small.StartedFlying = false;
			rocket.AttachChild(smallObj.transform);
		}
	}

	void LaunchSnowBall(Vector3 pos, Car target, BaseAmmunition.TypeAmmo typeAmmo)
	{
		RollingSnowball ball = Launch<RollingSnowball>(GraphicalEffect.SnowBall, pos, 9999f, 25, typeAmmo);
		if (ball == null) return;
		ball.Target = target.carTransform;
		ball.Init();
	}

	#endregion

	#region Global

	/// <summary>
	/// One shot per living enemy. Bear and Panza: a global cannon ball. Laser: a global laser
	/// (the satellite attack). Apocalypse: a global homing rocket. Freeze: the global cold, applied
	/// here at once.
	/// </summary>
	void CastGlobal(List<Car> targets)
	{
		BaseAmmunition.TypeAmmo typeAmmo = BaseAmmunition.TypeAmmo.Global;
		Vector3 pos = owner.GetLocalAmmunitionPos();
		for (int i = 0; i < targets.Count; i++)
		{
			Car target = targets[i];
			if (target == null || target.carTransform == null) continue;
			switch (skillNumber)
			{
			case LaserTank:
				LaunchLaserHoming(pos, target, true, 10, typeAmmo);
				break;
			case Apocalypse:
				if (CanHome(target))
				{
					LaunchRocketHoming(pos, target, true, 15, typeAmmo, 0);
				}
				break;
			case FreezeTank:
				GlobalFreeze(target, typeAmmo);
				break;
			default:
				LaunchGlobalCannonBall(pos, target, i, targets.Count, typeAmmo);
				break;
			}
		}
	}

	/// <summary>
	/// Each ball climbs to its own point 15 units up, side by side, then dives at its target.
	/// </summary>
	void LaunchGlobalCannonBall(Vector3 pos, Car target, int index, int count, BaseAmmunition.TypeAmmo typeAmmo)
	{
		GlobalCannonBall ball = Launch<GlobalCannonBall>(GraphicalEffect.GlobalCannonBall, pos, 9999f, 15, typeAmmo);
		if (ball == null) return;
		float side = index - (count - 1) / 2f;
		ball.IsRequireTargetObject = false;
		ball.Target = null;
		ball.phase1Target = target.carTransform;
		ball.Destination = pos + 15f * Vector3.up + 3f * side * owner.carTransform.right;
		ball.Init();
	}

	/// <summary>
	/// The global cold has no ammunition class: the block gadgets are told of the hit first, and a
	/// car they block is spared.
	/// </summary>
	void GlobalFreeze(Car target, BaseAmmunition.TypeAmmo typeAmmo)
	{
		if (target.IsDying || target.IsDied) return;
		bool isBlocked;
		target.OnGlobalHit(out isBlocked);
		target.OnSnowGlobalHit();
		if (target.HasBlockGlobalAbility || target.HasBlockSnowGlobal)
		{
			return;
		}
		GameObject fx = EffectManager.ShowEffect(GraphicalEffect.GlobalCold, target.carTransform.position, 3f);
		if (fx != null)
		{
			fx.transform.parent = target.carTransform;
		}
		owner.OnTargetHit(target, 10f, typeAmmo);
		ApplyStatus(target, null, 3f);
	}

	#endregion

	#region Hit

	/// <summary>
	/// Called by the ammunition on every hit, handing itself over. Shots that deal no damage of
	/// their own get it here, then the tank's status effect is applied: Laser burns, Freeze
	/// freezes, Panza's rockets make the car lose control. Cars that ignore ammunition effects
	/// (LZ 55) take no status.
	/// </summary>
	public void OnHitEffect(Car target, BaseAmmunition ammo)
	{
		if (target == null || owner == null) return;
		PendingHit hit = TakePendingHit(target, ammo);
		if (hit == null && skillNumber == LaserTank)
		{
			// Every laser deals no damage itself; a hit matching no remembered shot comes from a
			// laser trap, which can lie on the road for a long time.
			hit = new PendingHit();
			hit.typeAmmo = BaseAmmunition.TypeAmmo.Drop;
			hit.damage = 8;
		}
		if (hit != null && hit.damage > 0)
		{
			owner.OnTargetHit(target, hit.damage, hit.typeAmmo);
		}
		ApplyStatus(target, hit, 2f);
	}

	void ApplyStatus(Car target, PendingHit hit, float freezeDuration)
	{
		if (target.HasBlockEffectOfAmmo || target.IsDying || target.IsDied) return;
		switch (skillNumber)
		{
		case LaserTank:
			{
				Ailment burn = new Ailment(BurnAilmentId, owner);
				burn.EffectDuration = 4f;
				target.AddAilment(burn);
			}
			break;
		case FreezeTank:
			{
				// FreezeAilment reads EffectDuration when added, so it is set first.
				Ailment freeze = new Ailment(FreezeAilmentId, owner);
				freeze.EffectDuration = freezeDuration;
				target.AddAilment(freeze);
			}
			break;
		case Panza:
			if (hit != null && hit.causesSpin)
			{
				Ailment spin = new Ailment((int)AilmentEnum.Slippery, owner);
				spin.EffectDuration = 1f;
				target.AddAilment(spin);
			}
			break;
		}
	}

	void RememberHit(BaseAmmunition ammo, BaseAmmunition.TypeAmmo typeAmmo, int damage, int hits, float lifeTime, bool oncePerCar, bool causesSpin)
	{
		PendingHit hit = new PendingHit();
		hit.ammo = ammo;
		hit.typeAmmo = typeAmmo;
		hit.damage = damage;
		hit.hitsLeft = hits;
		hit.expireTime = Time.time + lifeTime;
		hit.oncePerCar = oncePerCar;
		hit.causesSpin = causesSpin;
		pendingHits.Add(hit);
	}

	void PrunePendingHits()
	{
		float now = Time.time;
		for (int i = pendingHits.Count - 1; i >= 0; i--)
		{
			if (pendingHits[i].hitsLeft <= 0 || pendingHits[i].expireTime < now)
			{
				pendingHits.RemoveAt(i);
			}
		}
	}

	PendingHit TakePendingHit(Car target, BaseAmmunition ammo)
	{
		PrunePendingHits();
		for (int i = 0; i < pendingHits.Count; i++)
		{
			PendingHit hit = pendingHits[i];
			if (hit.ammo == ammo && (!hit.oncePerCar || !hit.creditedCars.Contains(target)))
			{
				hit.hitsLeft--;
				hit.creditedCars.Add(target);
				return hit;
			}
		}
		return null;
	}

	#endregion

	#region AI

	/// <summary>
	/// Scores the form the next cast will fire: the held form if the car holds one (UseSkill fires
	/// it before Normal), otherwise Normal. 0 when no target is worth the shot.
	/// </summary>
	public int AIScore(out SkillForm form)
	{
		form = HeldForm();
		if (owner == null || owner.carTransform == null || owner.IsDying || owner.IsDied)
		{
			return 0;
		}
		switch (form)
		{
		case SkillForm.Drop:
			return FindEnemyBehind(DropReach) != null ? 20 : 0;
		case SkillForm.Homing:
			return GetHomingTarget() != null ? 30 : 0;
		case SkillForm.Global:
			{
				int enemies = GetLivingEnemies().Count;
				return enemies > 0 ? 40 + enemies : 0;
			}
		default:
			{
				Car target = FindEnemyAhead(Range);
				if (target == null) return 0;
				// Closer targets score a little higher.
				float distance = (target.carTransform.position - owner.carTransform.position).magnitude;
				return 10 + (int)(10f * (1f - distance / Range));
			}
		}
	}

	SkillForm HeldForm()
	{
		if (owner == null || owner.SkillFormList.Count == 0)
		{
			return SkillForm.Normal;
		}
		int index = owner.indexSkillForm;
		if (index < 0 || index >= owner.SkillFormList.Count)
		{
			index = 0;
		}
		return owner.SkillFormList[index];
	}

	#endregion

	#region Targets

	static bool IsAlive(Car car)
	{
		return car != null && car.carTransform != null && !car.IsDying && !car.IsDied && !GameModel.DeadCars.Contains(car);
	}

	/// <summary>
	/// Every living car but the owner. AllCars is filled when the race starts; before that the
	/// player, network and AI lists are used.
	/// </summary>
	List<Car> GetLivingEnemies()
	{
		List<Car> cars = new List<Car>();
		if (GameModel.AllCars != null && GameModel.AllCars.Count > 0)
		{
			cars.AddRange(GameModel.AllCars);
		}
		else
		{
			cars.Add(GameModel.PlayerCar);
			cars.AddRange(GameModel.NetworkCars);
			cars.AddRange(GameModel.AICars);
		}
		List<Car> enemies = new List<Car>();
		for (int i = 0; i < cars.Count; i++)
		{
			if (cars[i] != owner && IsAlive(cars[i]) && !enemies.Contains(cars[i]))
			{
				enemies.Add(cars[i]);
			}
		}
		return enemies;
	}

	/// <summary>
	/// Living enemies within maxDistance inside the forward cone, nearest first.
	/// </summary>
	List<Car> FindEnemiesAhead(float maxDistance)
	{
		List<Car> result = new List<Car>();
		if (owner == null || owner.carTransform == null) return result;
		Vector3 ownerPos = owner.carTransform.position;
		Vector3 forward = owner.carTransform.forward;
		List<Car> enemies = GetLivingEnemies();
		for (int i = 0; i < enemies.Count; i++)
		{
			Vector3 toEnemy = enemies[i].carTransform.position - ownerPos;
			if (toEnemy.magnitude <= maxDistance && Vector3.Angle(forward, toEnemy) <= AheadAngle)
			{
				result.Add(enemies[i]);
			}
		}
		result.Sort(delegate(Car a, Car b) {
			float da = (a.carTransform.position - ownerPos).sqrMagnitude;
			float db = (b.carTransform.position - ownerPos).sqrMagnitude;
			return da.CompareTo(db);
		});
		return result;
	}

	Car FindEnemyAhead(float maxDistance)
	{
		List<Car> ahead = FindEnemiesAhead(maxDistance);
		return ahead.Count > 0 ? ahead[0] : null;
	}

	Car FindEnemyBehind(float maxDistance)
	{
		if (owner == null || owner.carTransform == null) return null;
		Vector3 ownerPos = owner.carTransform.position;
		Vector3 forward = owner.carTransform.forward;
		List<Car> enemies = GetLivingEnemies();
		for (int i = 0; i < enemies.Count; i++)
		{
			Vector3 toEnemy = enemies[i].carTransform.position - ownerPos;
			if (toEnemy.magnitude <= maxDistance && Vector3.Dot(forward, toEnemy) < 0f)
			{
				return enemies[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The car ranked just ahead of the owner (the leader aims at the last car). In the in-game
	/// tutorial an AI car always aims at the player, whose dodge lesson waits for that shot.
	/// </summary>
	Car GetHomingTarget()
	{
		if (owner == null || !IsAlive(owner)) return null;
		Car target = null;
		if (GameModel.IsInGameTutorial && owner != GameModel.PlayerCar)
		{
			target = GameModel.PlayerCar;
		}
		else if (GameModel.RankCars != null && GameModel.RankCars.Contains(owner))
		{
			// GetAheadCar needs the owner in RankCars; with no other living car it returns the
			// owner itself.
			target = GameModel.GetAheadCar(owner);
		}
		if (target == owner || !IsAlive(target))
		{
			target = NearestEnemy();
		}
		if (target != null && !CanHome(target))
		{
			return null;
		}
		return target;
	}

	/// <summary>
	/// The checkpoint-following kinds need the owner's and the target's checkpoints; the laser
	/// does not.
	/// </summary>
	bool CanHome(Car target)
	{
		if (skillNumber == LaserTank) return true;
		return owner.CheckPointTranform != null && target.CheckPointTranform != null;
	}

	Car NearestEnemy()
	{
		List<Car> enemies = GetLivingEnemies();
		Car nearest = null;
		float best = float.MaxValue;
		for (int i = 0; i < enemies.Count; i++)
		{
			float distance = (enemies[i].carTransform.position - owner.carTransform.position).sqrMagnitude;
			if (distance < best)
			{
				best = distance;
				nearest = enemies[i];
			}
		}
		return nearest;
	}

	#endregion

	#region Launch helpers

	/// <summary>
	/// A point Range straight ahead of pos, moved on by how far the tank travels during the flight,
	/// so the shot is not overtaken by its own tank.
	/// </summary>
	Vector3 StraightAimPoint(Vector3 pos, float flightTime)
	{
		Vector3 carTravel = owner.GetPredictedPosition(flightTime) - owner.carTransform.position;
		return pos + owner.carTransform.forward * Range + carTravel;
	}

	/// <summary>
	/// Takes a pooled ammunition object, faces it along the tank and fills the fields every kind
	/// needs. delay is reset to 0, because a pooled object keeps 9999 from its last flight; classes
	/// whose Init sets their own delay overwrite it. Null when the pool gives nothing.
	/// </summary>
	T Launch<T>(GraphicalEffect effect, Vector3 pos, float life, int damage, BaseAmmunition.TypeAmmo typeAmmo) where T : BaseAmmunition
	{
		GameObject ammoObj = EffectManager.ShowEffect(effect, pos, life);
		if (ammoObj == null) return null;
		ammoObj.transform.forward = owner.carTransform.forward;
		T ammo = ammoObj.GetComponent<T>();
		if (ammo == null)
		{
			Debug.LogError(effect.ToString() + " has no " + typeof(T).Name);
			EffectManager.HideImmediately(ammoObj);
			return null;
		}
		ammo.Shooter = owner;
		ammo.SourceSkill = this;
		ammo.DamageAmount = damage;
		ammo.TypeAmmunition = typeAmmo;
		ammo.delay = 0f;
		return ammo;
	}

	#endregion
}
