using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	[Fact]
	public void KillRecordAndUpgradeTierRaiseTheirAchievementsOncePaidAndKeptThroughARestart()
	{
		World.NewInstall(withServer: false);
		GameManager game = StartGame();
		game.CreateNewProfile("Tester");
		// Tier 1 owned on tanks 1-4, and the gold for tank 5's.
		for (int tank = 1; tank <= 4; tank++) GameManager.UnlockWeapon(tank, 1);
		GameManager.Gold = GameManager.ForCheckGold = Common.UnlockPricesGold[4][1];
		int screws = GameManager.Screws;

		// A race: the presentation, which makes its model, the player's tank and two rivals at their last hit points.
		// Awake only: this race has no track to place tanks on and no HUD.
		Boot.Prefab(Common.gameModelPrefab, typeof(GameModel)).GetComponent<GameModel>().enabled = false;
		GameObject presentation = new GameObject("GamePresentation");
		presentation.SetActive(false);
		presentation.AddComponent<GamePresentation>().enabled = false;
		presentation.SetActive(true);
		Car player = Tank("Player", 0);
		GameModel.PlayerCar = player;
		Car rival1 = Tank("Rival1", 1), rival2 = Tank("Rival2", 2);

		// The player's mine hits a rival: the hit goes to the shooter as BaseAmmunition.HitTarget sends it.
		player.OnTargetHit(rival1, 10, Mine(player));
		Assert.True(rival1.IsDying);
		Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Achievement Unlocked: Drop Novice. Reward: 20 screw"), 10));
		Assert.Contains("+20 Screws", Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Select(t => t.text));
		Assert.Equal(screws + 20, GameManager.Screws);
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.DESTROY_BY_DROP, 1, 0));

		// A second kill by a mine pays nothing more once the popup is gone.
		World.Run(250);
		player.OnTargetHit(rival2, 10, Mine(player));
		Assert.True(rival2.IsDying);
		World.Run(250);
		Assert.Equal(screws + 20, GameManager.Screws);
		Assert.DoesNotContain(World.ScreenTexts(), t => t.StartsWith("Achievement Unlocked"));

		// The player wins map 2 in 120 s, as Car.FinishMatch reports it: the 120 s record, "120 seconds or less".
		GameManager.CurrentMapID = 1;
		PlayerData.UpdateMinTime(GameManager.CurrentMapID, 120);
		Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Achievement Unlocked: Record Breaker II. Reward: 20 screw: " + Common.mapNames[1]), 10));
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 120, 1));
		Assert.False(AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 120, 0));
		World.Run(600);
		int screwsWon = GameManager.Screws;
		Assert.Equal(screws + 40, screwsWon);
		Assert.Empty(PlayerLoop.Errors);

		// A restart, then Continue with the saved profile: the showroom opens with both achievements done.
		World.Restart();
		StartGame();
		GameObject menu = MenuScene.Open();
		PlayerLoop.LevelLoaded = level => { if (level == 2) ShowroomScene.Build(); };
		MenuScene.Press(menu, "ClickContinue");
		MenuScene.Press(menu, "LoadContinue");
		Assert.True(World.RunUntil(() => Application.loadedLevel == 2 && !GameManager.IsLoadingLevel, 200));
		Assert.Equal("Tester", GameManager.ProfileID);
		Assert.Equal(screwsWon, GameManager.Screws);
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.DESTROY_BY_DROP, 1, 0));
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.FIXED_RECORD, 120, 1));

		// Tanks 1-4 own model 1; buying tank 5's completes the tier: BUY_EACH_UPGRADE for tier 1, paid once.
		ShowroomScene.Showroom.SendMessage("OnUpgradeClick", ShowroomScene.UpgradeButtons[1]);
		World.Run(1);
		World.Press(Common.UnlockPricesGold[4][1].ToString());
		Assert.True(GameManager.IsTankUnlocked(5, 1));
		Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Achievement Unlocked: 2nd Generation. Reward: 200 screw"), 10));
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.BUY_EACH_UPGRADE, 1, 0));
		Assert.False(AchievementHandler.HasAchievementDone(AchievementIDEnum.BUY_EACH_UPGRADE, 2, 0));
		World.Run(250);
		Assert.Equal(screwsWon + 200, GameManager.Screws);

		// The showroom's achievement list: map 2's record row shows the time reached, map 1's still the target.
		Input.Press(new Vector2(Screen.width / 2f, Screen.height - 5f));
		World.Run(60);
		string[] texts = World.ScreenTexts();
		Assert.Contains("Finish a race on " + Common.mapNames[1] + " in 120 seconds or less.", texts);
		Assert.Contains("Finish a race on " + Common.mapNames[0] + " in 90 seconds or less.", texts);
		// A tap beside the list closes it, also on a frame that runs no fixed step.
		Assert.True(AchievementHandler.IsShowingAchievement);
		float fixedStep = Time.fixedDeltaTime;
		Time.fixedDeltaTime = 1f;
		Input.Press(new Vector2(20f, Screen.height / 2f));
		World.Run(1);
		Time.fixedDeltaTime = fixedStep;
		World.Run(60);
		Assert.False(AchievementHandler.IsShowingAchievement);

		// Wins with every model: Tanks Master pays the 1000 screws that its popup shows, and no gold.
		int gold = GameManager.Gold;
		screws = GameManager.Screws;
		for (int tank = 1; tank <= Common.numberTypeCar; tank++)
			for (int upgrade = 0; upgrade < Common.MaxUpgradeNumber(tank); upgrade++)
				PlayerData.UpdateWinAllTank(tank, upgrade);
		Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Achievement Unlocked: Tanks Master. Reward: 1000 screw"), 10));
		Assert.Equal(screws + 1000, GameManager.Screws);
		Assert.Equal(gold, GameManager.Gold);
		Assert.Empty(PlayerLoop.Errors);
	}

	[Fact]
	public void AWinInWhichOnlyTheRivalsFiredRaisesTheTouristOnce()
	{
		World.NewInstall(withServer: true);
		RaceScene.Ready(StartGame(), "Tourist");
		RaceScene.StartRaceOnMap1();

		// The rivals fire at will (a shot spends mana); the player never fires, and wins.
		Car[] rivals = GameModel.AICars.ToArray();
		float[] mana = rivals.Select(c => c.CurrentMana).ToArray();
		bool rivalFired = false;
		for (int frame = 0; frame < 1500 && !rivalFired; frame++)
		{
			World.Run(1);
			for (int i = 0; i < rivals.Length; i++) { rivalFired |= rivals[i].CurrentMana < mana[i]; mana[i] = rivals[i].CurrentMana; }
		}
		Assert.True(rivalFired);
		for (int lap = 0; lap < 3; lap++) RaceScene.Lap(GameModel.PlayerCar);
		Assert.Same(GameModel.PlayerCar, GameModel.ResultCar[0]);

		// After the win's record popups, The Tourist shows and pays its 250 gold, once.
		string tourist = "Achievement Unlocked: The Tourist. Reward: 250 gold";
		int gold = 0;
		Assert.True(World.RunUntil(() => { if (World.ScreenTexts().Contains(tourist)) return true; gold = GameManager.Gold; return false; }, 1500));
		Assert.Equal(gold + 250, GameManager.Gold);
		World.Run(500);
		Assert.Equal(gold + 250, GameManager.Gold);
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.PEACEFULL_WIN, 0, 0));
	}

	/// <summary>The opening scene, with what its inspector gives the achievement popup and the reward effect.</summary>
	static GameManager StartGame()
	{
		Boot.Prefab(Common.pickupGoldPrefab, typeof(TextMesh));
		Boot.Prefab(Common.hitByCannonBallPrefab);
		GameManager game = Boot.OpeningScene();
		World.Run(2);
		return game;
	}

	/// <summary>A tank object of the race, not driven: only what a hit reads.</summary>
	static Car Tank(string name, int side)
	{
		GameObject obj = new GameObject(name);
		obj.SetActive(false);
		Car car = obj.AddComponent<Car>();
		car.carTransform = obj.transform;
		car.carRenderers = new Renderer[0];
		car.carNumber = 1;
		car.ownerSide = side;
		car.carName = name;
		car.CurrentHealth = 5;
		return car;
	}

	/// <summary>A land mine the player dropped.</summary>
	static GameObject Mine(Car shooter)
	{
		GameObject obj = new GameObject("BigLandMine");
		obj.SetActive(false);
		LandMine mine = obj.AddComponent<LandMine>();
		mine.Shooter = shooter;
		mine.DamageAmount = 10;
		mine.TypeAmmunition = BaseAmmunition.TypeAmmo.Drop;
		return obj;
	}
}
