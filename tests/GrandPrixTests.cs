using System.Linq;
using UnityEngine;
using Xunit;

public class GrandPrixTests
{
	[Fact]
	public void GrandPrixRacesFiveMapsScoresEachRaceGridsByRankAndEndsOnThePodium()
	{
		World.NewInstall(withServer: true);
		RaceScene.Ready(Boot.OpeningScene(), "Champion");
		// Each race level's podium, as its scene would hold it: the podium, the camera spot and three stands.
		PlayerLoop.LevelLoaded += level => { if (level >= 4 && level <= 9) Podium(); };
		ShowRoomManager.selectedTankNumber = 2;
		ShowRoomManager.selectedTankUpgradeNumber = 0;

		// The map choice: slot 0 is the Grand Prix; two steps up in difficulty; Play.
		ChooseMapManager choose = RaceScene.OpenMapChoice(0);
		choose.gameObject.SendMessage("NextDifficulty", null, SendMessageOptions.RequireReceiver);
		choose.gameObject.SendMessage("NextDifficulty", null, SendMessageOptions.RequireReceiver);
		choose.gameObject.SendMessage("PlayGame", null, SendMessageOptions.RequireReceiver);
		Assert.Equal(3, GrandPrixManager.TankTypeList[0]);
		Assert.Equal(5, GrandPrixManager.TankTypeList.Distinct().Count());
		Assert.Equal(5, GrandPrixManager.MapList.Distinct().Count());
		Assert.All(GrandPrixManager.MapList, m => Assert.InRange(m, 1, 6));

		int[] lastRanks = null;
		for (int race = 0; race < 5; race++)
		{
			Assert.True(World.RunUntil(() => Application.loadedLevel == GrandPrixManager.MapList[race] + 3 && GameModel.AICars.Count == 4, 3000));
			RaceScene.GroundWheels();
			Car player = GameModel.PlayerCar;
			Assert.Equal(2, GameModel.StarCurrentMap);
			Assert.Equal(GrandPrixManager.TankTypeList, GameModel.AICars.Prepend(player).OrderBy(c => c.ownerSide).Select(c => c.carNumber));
			// The grid: the first race's in racer order, then each racer on the start point of its last rank.
			int[] grid = lastRanks ?? new[] { 1, 2, 3, 4, 5 };
			Assert.All(GameModel.AICars.Prepend(player), c => Assert.Equal(TrackManager.StartPoints[grid[c.ownerSide] - 1].position, c.carTransform.position));
			Assert.True(World.RunUntil(() => GameModel.IsGameStarted, 600));

			// The player wins; the rivals are finished by the game.
			for (int lap = 0; lap < GameModel.LapNo; lap++) RaceScene.Lap(player);
			Assert.True(GameModel.IsEndMatch());
			Assert.Same(player, GameModel.ResultCar[0]);
			lastRanks = Enumerable.Range(0, 5).Select(side => GameModel.ResultCar.FindIndex(c => c.ownerSide == side) + 1).ToArray();
			int[] scores = (int[])GrandPrixManager.GrandScores.Clone();

			// The result board, then the standings board: this race's points, then the totals; Next goes on.
			Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Next"), 3000));
			World.Press("Next");
			Assert.Equal(lastRanks, GrandPrixManager.LastRanks);
			World.Run(2);
			Assert.Contains((race * 9) + " + 9", World.ScreenTexts());
			for (int side = 0; side < 5; side++)
				Assert.Equal(scores[side] + GrandPrixManager.scoreAwards[lastRanks[side] - 1], GrandPrixManager.GrandScores[side]);
			Assert.Equal(1, GrandPrixManager.GrandRanks[0]);
			World.Press("Next");
			World.Run(2);
			World.Press("Next");
		}

		// After the fifth race: the three best of the standings on the podium, the camera on it, the perfect win.
		World.Run(2);
		Assert.True(GamePresentation.IsShowAwardGrandPrix);
		PodiumManager podium = Object.FindObjectOfType<PodiumManager>();
		int[] best = Enumerable.Range(0, 5).OrderBy(side => GrandPrixManager.GrandRanks[side]).Take(3).ToArray();
		Assert.Equal(0, best[0]);
		for (int i = 0; i < 3; i++)
			Assert.Equal(podium.standPoints[i].position, GameModel.AllCars.Single(c => c.ownerSide == best[i]).carTransform.position);
		Assert.Same(podium.cameraPos, Object.FindObjectOfType<CameraControl>().transform.parent);
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.GRAND_PRIX_PERFECT_WIN, 0, 0));
		// The logs: the start and the finished maps went out; the finish waits for the next commit.
		Assert.Contains("start_grand_prix:1", World.Received("userlog.php"));
		Assert.Contains("finish_grand_prix_map_3:1", World.Received("userlog.php"));
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("not_commited_finish_grand_prix"));

		// Next goes back to the showroom, and the award's applause stops; the profile on disk holds the five wins.
		Assert.NotNull(GameObject.Find("applauseClap"));
		int gold = GameManager.Gold;
		Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Next"), 500));
		World.Press("Next");
		Assert.True(World.RunUntil(() => Application.loadedLevel == 2, 500));
		Assert.Null(GameObject.Find("applauseClap"));
		Assert.Empty(PlayerLoop.Errors);
		World.Restart();
		Boot.OpeningScene();
		PlayerData.LoadProfile("Champion");
		Assert.Equal(gold, GameManager.Gold);
		Assert.Equal(5, GameManager.WinNumberOfMaps.Sum());

		// Then a grand platium at 2 stars from its call: its five races at that level, the player winning each.
		RaceScene.Install();
		PlayerLoop.LevelLoaded += level => { if (level >= 4 && level <= 9) Podium(); };
		Assert.True(World.RunUntil(() => TankTextureManager.TotalDownloadedPercent >= 100, 20000));
		PlayerData.SetStarGrandPlatium(2);
		GameManager.StartGrandPlatium(3, 0);
		int screws = 0;
		for (int race = 0; race < 5; race++)
		{
			Assert.True(World.RunUntil(() => Application.loadedLevel == GrandPrixManager.MapList[race] + 3 && GameModel.AICars.Count == 4, 3000));
			RaceScene.GroundWheels();
			Assert.Equal(2, GameModel.StarCurrentMap);
			Assert.True(World.RunUntil(() => GameModel.IsGameStarted, 600));
			for (int lap = 0; lap < GameModel.LapNo; lap++) RaceScene.Lap(GameModel.PlayerCar);
			Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Next"), 3000));
			World.Press("Next");
			World.Run(2);
			World.Press("Next");
			World.Run(2);
			screws = GameManager.Screws; // before the Next that goes on (after the fifth race, ends the platium)
			World.Press("Next");
		}

		// Its end pays the winner 30 screws and a star. The podium's cars, their bodies at rest on the stands
		// (as physics leaves kinematic bodies), are still there 3 s on, none reset, the camera still on the podium.
		Assert.True(GamePresentation.IsShowAwardGrandPrix);
		Assert.Equal(screws + 30, GameManager.Screws);
		Assert.Equal(3, PlayerData.GetStarGrandPlatium());
		podium = Object.FindObjectOfType<PodiumManager>();
		Car[] onStands = podium.standPoints.Select(stand => GameModel.AllCars.Single(c => c.carTransform.position == stand.position)).ToArray();
		foreach (Car car in onStands) car.rigidbody.velocity = Vector3.zero;
		World.Run(150);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(podium.standPoints[i].position, onStands[i].carTransform.position);
			Assert.False(onStands[i].IsReseting);
		}
		Assert.Same(podium.cameraPos, Object.FindObjectOfType<CameraControl>().transform.parent);
		Assert.Empty(PlayerLoop.Errors);
	}

	static void Podium()
	{
		GameObject go = new GameObject("Podium");
		go.SetActive(false);
		PodiumManager podium = go.AddComponent<PodiumManager>();
		podium.podium = new GameObject("PodiumModel").transform;
		podium.podium.position = new Vector3(0f, 0f, 100f);
		podium.cameraPos = new GameObject("PodiumCamera").transform;
		podium.cameraPos.position = new Vector3(0f, 5f, 80f);
		for (int i = 0; i < 3; i++)
		{
			podium.standPoints[i] = new GameObject("Stand" + i).transform;
			podium.standPoints[i].position = new Vector3(4f * i - 4f, 3f - i, 100f);
		}
		go.SetActive(true);
	}
}
