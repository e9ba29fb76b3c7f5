using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	[Fact]
	public void ChosenMapIsRacedToItsResultAndEndMatchPaysAndSavesTheProfile()
	{
		World.NewInstall(withServer: true);
		RaceScene.Ready(Boot.OpeningScene(), "Racer");
		// The showroom's choice (tank 1, model 0), then its Play button.
		ShowRoomManager.selectedTankNumber = 0;
		ShowRoomManager.selectedTankUpgradeNumber = 0;

		// Race 1: map 1 at difficulty 1; the player wins.
		ChooseMap1AtDifficulty1();
		Car player = GameModel.PlayerCar;
		Car[] rivals = GameModel.AICars.ToArray();
		Assert.Equal(4, rivals.Length);
		Assert.Equal(new[] { 1, 0 }, new[] { player.carNumber, player.carUpgrade });
		Assert.Equal(5, rivals.Append(player).Select(c => c.carTransform.position).Distinct().Count());
		Assert.All(rivals.Append(player), c => Assert.Contains(TrackManager.StartPoints, p => p.position == c.carTransform.position));
		Assert.All(rivals, c => Assert.InRange(c.carUpgrade, 0, 1));
		Assert.All(rivals, c => Assert.IsType<AIController>(c.carController));

		// Nothing moves before the countdown ends; then the race starts and the rivals steer.
		World.Run(50);
		Assert.False(GameModel.IsGameStarted);
		Assert.All(rivals, c => Assert.Equal(0f, c.carRigidbody.angularVelocity.y));
		Assert.True(World.RunUntil(() => GameModel.IsGameStarted, 600));
		Assert.Equal(5, GameModel.AllCars.Count);

		// A rival across the road between waypoints 0 and 1: waypoint 0, its target, is on its right; once it
		// reaches waypoint 0 it takes waypoint 1, on its left.
		Car rival = rivals[0];
		Vector3 wp0 = RaceScene.WaypointAt(0).position, wp1 = RaceScene.WaypointAt(1).position;
		rival.carTransform.position = (wp0 + wp1) / 2f;
		rival.carTransform.rotation = Quaternion.LookRotation(Quaternion.Euler(0f, 90f, 0f) * (wp1 - wp0));
		rival.carRigidbody.velocity = 10f * rival.carTransform.forward;
		World.Run(25);
		Assert.True(rival.carRigidbody.angularVelocity.y > 0f, "steers right, towards waypoint 0");
		RaceScene.Enter(rival, RaceScene.WaypointAt(0));
		World.Run(25);
		Assert.True(rival.carRigidbody.angularVelocity.y < 0f, "steers left, towards waypoint 1");
		// The others pass checkpoint 1, so the rival is last; on nitro at 50 each of its checks still starts a turn.
		foreach (Car other in rivals.Skip(1).Append(player)) RaceScene.Enter(other, RaceScene.CheckpointAt(1));
		Assert.Equal(4, rival.currentRank);
		rival.carTransform.position = (wp0 + wp1) / 2f;
		rival.carTransform.rotation = Quaternion.LookRotation(Quaternion.Euler(0f, 90f, 0f) * (wp1 - wp0));
		rival.BoostSpeed(20f, 2f);
		rival.carRigidbody.velocity = 50f * rival.carTransform.forward;
		rival.carRigidbody.angularVelocity = Vector3.zero;
		World.Run(1);
		float firstStep = rival.carRigidbody.angularVelocity.y;
		World.Run(24);
		Assert.True(rival.carRigidbody.angularVelocity.y < firstStep, "keeps steering left at speed, last");

		// Backwards over the finish line: no lap. Then three laps; the standings put the player first.
		RaceScene.Enter(player, RaceScene.CheckpointAt(RaceScene.CheckpointCount - 1));
		Assert.Equal(1, player.Lap);
		RaceScene.Pass(player, 0, 8);
		Assert.Equal(0, player.currentRank);
		RaceScene.Pass(player, 2, 2);
		Assert.True(player.IsGoBack);
		Assert.Contains("wrong-way", World.ScreenTexts());
		RaceScene.Pass(player, 3, RaceScene.CheckpointCount - 1);
		Assert.Equal(2, player.Lap);
		// Lap 2 by the shortcut that leaves at checkpoint 6 and rejoins at checkpoint 8.
		RaceScene.Pass(player, 0, 6);
		RaceScene.Enter(player, RaceScene.ShortcutCheckpointAt(0));
		RaceScene.Enter(player, RaceScene.ShortcutCheckpointAt(1));
		Assert.Equal(0, player.currentRank);
		RaceScene.Pass(player, 8, RaceScene.CheckpointCount - 1);
		Assert.Equal(3, player.Lap);
		RaceScene.Lap(player);
		Assert.True(GameModel.IsEndMatch());
		Assert.Same(player, GameModel.ResultCar[0]);
		Assert.Equal(5, GameModel.ResultCar.Count);
		int finishTime = player.FinishTime;
		int stars = GameManager.CurrentMapStar;
		Assert.True(stars >= 1);

		Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Next"), 3000));
		int gold = GameManager.Gold;
		World.Press("Next");
		Assert.Equal(gold + Common.GoldWinBonus[0], GameManager.Gold);
		Assert.Equal(1, GameManager.WinNumberOfMaps[0]);
		Assert.Equal(stars, GameManager.StarNumberForMaps[0]);
		Assert.Equal(finishTime, PlayerData.LoadMinTimeByMap(0));
		Assert.True(World.RunUntil(() => Application.loadedLevel == 2, 500));

		// Race 2: the rivals finish first; the player, last, is finished by the game. Pause works meanwhile.
		ChooseMap1AtDifficulty1();
		Assert.True(World.RunUntil(() => GameModel.IsGameStarted, 600));
		// The on-screen debug log's normal view sets timeScale back to 1 every frame; a shipped game has it off.
		World.Press("pause_button");
		World.Run(1);
		Assert.Equal(0f, Time.timeScale);
		World.Press("Resume");
		Assert.Equal(1f, Time.timeScale);
		// With tilt control, a hard left tilt beyond the sensitivity limit steers left.
		InputManager.ControlType = 1;
		Input.acceleration = new Vector3(-1.5f, 0f, 0f);
		World.Run(3);
		Assert.True(GamePresentation.IsDrawingDpadLeft);
		Assert.False(GamePresentation.IsDrawingDpadRight);
		InputManager.ControlType = 0;
		Input.acceleration = Vector3.zero;
		// Nitro adds 20% engine force for its 2 s, then takes it back.
		float force = GameModel.PlayerCar.maxEngineForce;
		GameModel.PlayerCar.BoostSpeed(20f, 2f);
		Assert.Equal(force * 1.2f, GameModel.PlayerCar.maxEngineForce, 0);
		World.Run(150);
		Assert.Equal(force, GameModel.PlayerCar.maxEngineForce, 0);
		// Two cars at the same shortcut checkpoint: the one farther from it ranks ahead.
		Car near = GameModel.AICars[0];
		near.carTransform.position = RaceScene.ShortcutCheckpointAt(0).transform.position;
		RaceScene.Enter(near, RaceScene.ShortcutCheckpointAt(0));
		RaceScene.Enter(GameModel.PlayerCar, RaceScene.ShortcutCheckpointAt(0));
		Assert.True(GameModel.PlayerCar.currentRank < near.currentRank);
		foreach (Car ai in GameModel.AICars.ToArray())
			for (int lap = 0; lap < 3; lap++) RaceScene.Lap(ai);
		World.Run(2);
		Assert.Equal(4, GameModel.ResultCar.IndexOf(GameModel.PlayerCar));
		Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Next"), 3000));
		gold = GameManager.Gold;
		World.Press("Next");
		Assert.Equal(gold + Common.GoldWinBonus[4], GameManager.Gold);
		Assert.Equal(1, GameManager.WinNumberOfMaps[0]);
		Assert.Empty(PlayerLoop.Errors);

		// The profile saved on disk holds the race records.
		int savedGold = GameManager.Gold;
		World.Restart();
		Boot.OpeningScene();
		PlayerData.LoadProfile("Racer");
		Assert.Equal(savedGold, GameManager.Gold);
		Assert.Equal(1, GameManager.WinNumberOfMaps[0]);
		Assert.Equal(stars, GameManager.StarNumberForMaps[0]);
		Assert.Equal(finishTime, PlayerData.LoadMinTimeByMap(0));
	}

	/// <summary>From the showroom to the map choice; map 1 is the fourth slot; one step up in difficulty; Play;
	/// then the race level loads and its tanks are placed on the road.</summary>
	static void ChooseMap1AtDifficulty1()
	{
		ChooseMapManager choose = RaceScene.OpenMapChoice(3);
		if (PlayerData.GetCurrentDifficulty() == 0) choose.gameObject.SendMessage("NextDifficulty", null, SendMessageOptions.RequireReceiver);
		Assert.Equal(Common.difficulty[1], choose.difficulteyButtonText.text);
		choose.gameObject.SendMessage("PlayGame", null, SendMessageOptions.RequireReceiver);
		Assert.True(World.RunUntil(() => Application.loadedLevel == 4 && GameModel.AICars.Count == 4, 3000));
		RaceScene.GroundWheels();
	}
}
