using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WeaponTests
{
	/// <summary>What each tank model (type × 100 + upgrade) launches for each form (Normal, Drop, Homing, Global);
	/// null: the global cold has no ammunition.</summary>
	static readonly Dictionary<int, Type[]> Launches = new Dictionary<int, Type[]>
	{
		{ 101, new[] { typeof(CannonBall), typeof(LandMine), typeof(JumpingCannonBall), typeof(GlobalCannonBall) } },
		{ 200, new[] { typeof(Laser), typeof(Laser_Drop), typeof(LaserHoming), typeof(LaserHoming) } },
		{ 300, new[] { typeof(Rocket), typeof(WeaponsBarrel), typeof(RocketHoming), typeof(RocketHoming) } },
		{ 301, new[] { typeof(Rocket), typeof(RollingBomb), typeof(RocketHoming), typeof(RocketHoming) } },
		{ 400, new[] { typeof(Rocket), typeof(LandMine), typeof(JumpingCannonBall), typeof(GlobalCannonBall) } },
		{ 500, new[] { typeof(IceBreath), typeof(IceSheet), typeof(RollingSnowball), null } },
	};

	[Theory]
	[InlineData(1, 1)]
	[InlineData(2, 0)]
	[InlineData(3, 0)]
	[InlineData(3, 1)]
	[InlineData(4, 0)]
	[InlineData(5, 0)]
	public void EachTankFiresItsFormsFromBoxesHitsAndIsDodged(int tank, int upgrade)
	{
		World.NewInstall(withServer: true);
		RaceScene.Ready(Boot.OpeningScene(), "Gunner");
		AmmunitionPrefabs();
		PlayerLoop.LevelLoaded += level => { if (level == 4) BoxOfEachForm(); };
		ShowRoomManager.selectedTankNumber = tank - 1;
		ShowRoomManager.selectedTankUpgradeNumber = upgrade;
		RaceScene.StartRaceOnMap1();
		Car player = GameModel.PlayerCar;
		Skill skill = player.LearnedSkill[0];
		Assert.Equal(tank, player.carNumber);
		// The rival: a tank whose homing shot can be dodged. The other three wait far off.
		Car rival = GameModel.AICars.First(c => c.carNumber == (tank == 1 ? 4 : 1));
		Car[] others = GameModel.AICars.Where(c => c != rival).ToArray();
		for (int i = 0; i < others.Length; i++) Place(others[i], 210f + 10f * i);

		// The player leads, the rival follows one checkpoint behind with a homing box: the AI fires it at the
		// car ahead, and the player dodges it with a swipe.
		RaceScene.Pass(player, 0, 3);
		RaceScene.Pass(rival, 0, 2);
		Box(rival, 1);
		Place(player, 90f);
		Place(rival, 60f);
		float playerHealth = player.CurrentHealth;
		Assert.True(World.RunUntil(() => GamePresentation.HaveDrawDodgeButton, 1500));
		BaseAmmunition incoming = Shots(rival.LearnedSkill[0]).Single(s => s is JumpingCannonBall);
		Assert.Same(player, incoming.TargetEnemy);
		Swipe(GamePresentation.AngleDir < 0 ? 1f : -1f);
		Assert.Equal(1, GameManager.NumberOfMapDodgeSuccess[GameManager.CurrentMapID]);
		Assert.True(incoming.transform.position.y > 500f);
		World.Run(50);
		Assert.Equal(playerHealth, player.CurrentHealth);
		if (tank == 1)
		{
			// GB 36 reflects the rival's next shot, Panza's rockets at the player ahead: one flies back and damages Panza.
			Assert.True(World.RunUntil(() => Shots(rival.LearnedSkill[0]).Any(s => s is Rocket), 1000));
			BaseAmmunition rocket = Shots(rival.LearnedSkill[0]).First(s => s is Rocket);
			Hit(player, rocket);
			float rivalHealth = rival.CurrentHealth;
			Hit(rival, rocket);
			Assert.Equal(playerHealth, player.CurrentHealth);
			Assert.Equal(rivalHealth - 8, rival.CurrentHealth);

			// Panza (given GB 36's reflection) reflects GB 36's ball late in its flight: the ball flies all the way back into GB 36.
			FieldInfo reflects = typeof(Car).GetField("_hasReflectAbility", BindingFlags.NonPublic | BindingFlags.Instance);
			reflects.SetValue(rival, true);
			Fire(player);
			BaseAmmunition ball = Shots(skill).Single(s => s is CannonBall);
			World.Run(15);
			rival.carTransform.position = ball.transform.position + ball.transform.forward;
			ball.gameObject.SendMessage("OnTriggerEnter", rival.collider);
			reflects.SetValue(rival, false);
			World.Run(10);
			Assert.True(ball.FlyDuration > 0f);
			float health = player.CurrentHealth;
			Hit(player, ball);
			Assert.Equal(health - ball.DamageAmount, player.CurrentHealth);

			// Two shots on the player's warning list are parked (above 500) at once: taking a third off drops both.
			player.TargetingAmmunitions.AddRange(new[] { incoming, ball });
			player.RemoveTargetingAmmunitions(rocket);
			Assert.DoesNotContain(ball, player.TargetingAmmunitions);
			Assert.DoesNotContain(incoming, player.TargetingAmmunitions);
		}

		// Now the rival leads by a checkpoint, just ahead of the player: each form the player fires reaches it.
		RaceScene.Pass(rival, 3, 4);
		for (int f = 0; f < 4; f++)
		{
			SkillForm form = (SkillForm)f;
			if (form != SkillForm.Normal)
			{
				// The boxes: 0 drop, 1 homing, 2 global.
				Box(player, f - 1);
				Assert.Equal(form, player.CurrentSkillForm);
			}
			Place(player, 90f);
			Place(rival, 120f);
			// A fresh rival for each form; the global shot (10 HP or more) finishes it, even after 4 s of burning.
			rival.CurrentHealth = form == SkillForm.Global ? 8 : rival.MaxHealth;
			float health = rival.CurrentHealth;
			Fire(player);
			Assert.DoesNotContain(form, player.SkillFormList);
			Assert.Equal(SkillForm.Normal, player.CurrentSkillForm);
			World.Run(2);
			// The small rockets riding on the homing rocket deal nothing themselves.
			List<BaseAmmunition> shots = Shots(skill).Where(s => s.TypeAmmunition == BaseAmmunition.TypeAmmo.Normal + f && !(s is RocketHomingSmall)).ToList();
			Type kind = Launches[tank * 100 + upgrade][f];
			Assert.All(shots, s => Assert.IsType(kind, s));
			Assert.All(shots, s => Assert.Same(player, s.Shooter));
			if (form == SkillForm.Global && kind != null) Assert.Equal(4, shots.Count);
			// Normal and Drop shots hit whatever they touch (two of the five rolling bombs here), the others only their target.
			List<BaseAmmunition> hits = shots.Where(s => form == SkillForm.Normal || form == SkillForm.Drop || Aim(s) == rival.carTransform).Take(2).ToList();
			if (form == SkillForm.Drop)
			{
				// The Normal shot flies off behind (nobody there) as the rival runs into the drop: the drop deals its own damage alone.
				player.carTransform.rotation = Quaternion.LookRotation(-player.carTransform.forward);
				Fire(player);
			}
			if (kind == null)
			{
				// The global cold hits at once.
				Assert.Empty(shots);
			}
			else
			{
				Assert.NotEmpty(hits);
				if (form == SkillForm.Homing || form == SkillForm.Global) Assert.Single(hits);
				if (kind == typeof(Rocket))
				{
					// The whole volley reaches the rival together, and each rocket deals its own damage: 6 + 3 + 3 + 3, or 8 + 8.
					foreach (BaseAmmunition s in shots) s.transform.position = rival.carTransform.position;
					foreach (BaseAmmunition s in Enumerable.Reverse(shots)) s.gameObject.SendMessage("OnTriggerEnter", rival.collider);
					Assert.Equal(health - (tank == 3 ? 15 : 16), rival.CurrentHealth);
					hits.Clear();
				}
				foreach (BaseAmmunition s in hits)
				{
					float hp = rival.CurrentHealth;
					Hit(rival, s);
					Assert.True(rival.CurrentHealth < hp);
					// Its damage, once (the snowball's grows with its size).
					if (s.DamageAmount > 0 && form != SkillForm.Global && !(s is RollingSnowball))
						Assert.Equal(hp - s.DamageAmount, rival.CurrentHealth);
				}
			}
			Assert.True(rival.CurrentHealth < health);
			Drive(rival);
			if (form == SkillForm.Normal && (tank == 2 || tank == 5))
			{
				// Laser burns, Freeze freezes; the ailment ends after its duration.
				int id = tank == 2 ? 2 : 4;
				Ailment ailment = rival.ailmentList.Single(a => a.ailmentNumber == id);
				World.Run((int)(ailment.EffectDuration / 0.02f) - 5);
				Assert.Contains(ailment, rival.ailmentList);
				World.Run(10);
				Assert.DoesNotContain(ailment, rival.ailmentList);
			}
		}
		// The last hit took the rival to 0 HP: it is counted dead and leaves its corpse.
		Assert.Equal(0f, rival.CurrentHealth);
		Assert.True(rival.IsDying);
		Assert.Contains(rival, GameModel.DeadCars);
		Assert.DoesNotContain(rival, GameModel.AICars);
		Assert.True(World.RunUntil(() => rival.IsDied, 100));
		if (tank == 2)
		{
			// The laser trap is parked 30 s after its first hit; thrown again, it starts with its laser off and a new hit gives it 30 s more.
			Laser_Drop trap = Object.FindObjectOfType<Laser_Drop>();
			Assert.True(World.RunUntil(() => !trap.gameObject.activeSelf, 2000));
			Box(player, 0);
			Fire(player);
			Assert.Same(trap, Shots(skill).Single(s => s is Laser_Drop));
			Assert.False(trap.laser.gameObject.activeSelf);
			Hit(others[0], trap);
			World.Run(50);
			Assert.True(trap.gameObject.activeSelf);
		}
		if (tank == 4)
		{
			// A car in the acid rain burns while the rain lasts (5 s), and no longer once it stops.
			GameObject rain = new GameObject("AxitRain", typeof(BoxCollider), typeof(AxitRain));
			rain.GetComponent<AxitRain>().StartFlame();
			rain.SendMessage("OnTriggerEnter", player.collider);
			Assert.Contains(player.ailmentList, a => a.ailmentNumber == 2);
			World.Run(300);
			Assert.DoesNotContain(player.ailmentList, a => a.ailmentNumber == 2);
		}
		Assert.Empty(PlayerLoop.Errors);
	}

	/// <summary>The car a shot flies at (a global ball climbs first, then dives at its phase-1 target).</summary>
	static Transform Aim(BaseAmmunition shot)
	{
		GlobalCannonBall global = shot as GlobalCannonBall;
		return global != null ? global.phase1Target : shot.Target;
	}

	/// <summary>Plays the physics: the car runs into the shot.</summary>
	static void Hit(Car car, BaseAmmunition shot)
	{
		car.carTransform.position = shot.transform.position;
		shot.gameObject.SendMessage("OnTriggerEnter", car.collider, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The car on the road at this angle, driving along it.</summary>
	static void Place(Car car, float degrees)
	{
		float a = degrees * Mathf.Deg2Rad;
		car.carTransform.position = RaceScene.OnTrack(degrees);
		car.carTransform.rotation = Quaternion.LookRotation(new Vector3(Mathf.Sin(a), 0f, Mathf.Cos(a)));
		Drive(car);
	}

	/// <summary>Plays the physics of a driving car: it moves along its heading (a still car is reset to its checkpoint).</summary>
	static void Drive(Car car) { car.carRigidbody.velocity = 10f * car.carTransform.forward; }

	/// <summary>A swipe across the middle of the screen, to the right (1) or the left (-1).</summary>
	static void Swipe(float direction)
	{
		Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.SetTouches(new Touch(0, from, TouchPhase.Began));
		World.Run(1);
		Input.SetTouches(new Touch(0, from + new Vector2(40f * direction, 0f), TouchPhase.Moved));
		World.Run(1);
		Input.SetTouches();
	}

	/// <summary>Drives the car into the box at this position (0 drop, 1 homing, 2 global).</summary>
	static void Box(Car car, int index)
	{
		Assert.True(World.RunUntil(() => TrackManager.GetBoxGameObject(index) != null && TrackManager.GetBoxGameObject(index).activeSelf, 1000));
		GameObject box = TrackManager.GetBoxGameObject(index);
		car.carTransform.position = box.transform.position;
		RaceScene.Enter(car, box.GetComponent<ModifierBox>());
		World.Run(1);
	}

	/// <summary>Waits for a full mana bar, then presses the skill button.</summary>
	static void Fire(Car player)
	{
		Assert.True(World.RunUntil(() => player.CurrentMana >= player.LearnedSkill[0].ManaCost, 1000));
		Rect r = GamePresentation.UseMainSkillRect;
		Input.Press(new Vector2(r.x + r.width / 2, Screen.height - (r.y + r.height / 2)));
		World.Run(1);
	}

	/// <summary>The ammunition of this skill out of the pool and on the track.</summary>
	static List<BaseAmmunition> Shots(Skill skill)
	{
		return Object.FindObjectsOfType(typeof(BaseAmmunition)).Cast<BaseAmmunition>()
			.Where(a => a.SourceSkill == skill && a.gameObject.activeInHierarchy && a.transform.position.y < 500f).ToList();
	}

	/// <summary>The race level's pickup boxes as this test's scene has them: a drop, a homing and a global box.</summary>
	static void BoxOfEachForm()
	{
		TrackManager manager = Object.FindObjectOfType<TrackManager>();
		Transform poses = manager.modifierPosesParent;
		GameObject pos = new GameObject("ModifierPos180");
		pos.transform.parent = poses;
		pos.transform.position = RaceScene.OnTrack(180f);
		GameObject detector = new GameObject("Detector", typeof(BoxCollider));
		detector.transform.parent = pos.transform;
		detector.transform.localPosition = Vector3.zero;
		detector.tag = Common.modifierBoxDetectorTag;
		detector.GetComponent<BoxCollider>().isTrigger = true;
		manager.dropBoxTransform = new[] { poses.GetChild(0) };
		manager.homingBoxTransform = new[] { poses.GetChild(1) };
		manager.globalBoxTransform = new[] { poses.GetChild(2) };
	}

	/// <summary>The ammunition prefabs with their scripts, trigger collider, rigidbody and the parts their inspector
	/// fields name.</summary>
	static void AmmunitionPrefabs()
	{
		var kinds = new (string path, Type type)[]
		{
			(Common.cannonBallPrefab, typeof(CannonBall)), (Common.bigRocketPrefab, typeof(Rocket)), (Common.rocketPrefab, typeof(Rocket)),
			(Common.laserPrefab, typeof(Laser)), (Common.laserDropPrefab, typeof(Laser_Drop)), (Common.laserHomingPrefab, typeof(LaserHoming)),
			(Common.bigLandMinePrefab, typeof(LandMine)), (Common.fusesPrefab, typeof(Fuses)),
			(Common.jumpingBallPrefab, typeof(JumpingCannonBall)), (Common.jumpingMultiBallPrefab, typeof(JumpingCannonBall)),
			(Common.globalCannonBallPrefab, typeof(GlobalCannonBall)), (Common.rocketHomingPrefab, typeof(RocketHoming)),
			(Common.rocketHomingSmallPrefab, typeof(RocketHomingSmall)), (Common.weaponsBarrelPrefab, typeof(WeaponsBarrel)),
			(Common.rollingBombPrefab, typeof(RollingBomb)), (Common.iceBreathPrefab, typeof(IceBreath)), (Common.iceSheetPrefab, typeof(IceSheet)),
			(Common.snowBallPrefab, typeof(RollingSnowball)),
		};
		foreach (var (path, type) in kinds)
		{
			GameObject prefab = new GameObject(path, typeof(SphereCollider), typeof(Rigidbody), typeof(LineRenderer));
			prefab.SetActive(false);
			prefab.GetComponent<SphereCollider>().isTrigger = true;
			Component ammo = prefab.AddComponent(type);
			foreach (string name in new[] { "laserDrop", "laser", "modelTransform", "right", "left", "obEnableAfter", "obEnableBefore" })
			{
				var f = type.GetField(name);
				if (f == null) continue;
				GameObject part = new GameObject(name);
				part.transform.parent = prefab.transform;
				f.SetValue(ammo, f.FieldType == typeof(GameObject) ? (object)part : part.transform);
			}
			var line = type.GetField("predictionLine");
			if (line != null) line.SetValue(ammo, prefab.GetComponent<LineRenderer>());
			PlayerLoop.RegisterAsset(path, prefab);
		}
	}
}
