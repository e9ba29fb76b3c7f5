using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Phase = InGameTutorialManager.InGameTutorialEnum;

public class TutorialTests
{
	static readonly List<Phase> seen = new List<Phase>();
	static readonly Dictionary<Phase, string> messages = new Dictionary<Phase, string>();

	[Fact]
	public void EveryPhaseWaitsForItsOwnActionAndLeavingRestoresTheControlType()
	{
		World.NewInstall(withServer: true);
		// The player chose tilt control earlier.
		PlayerPrefs.SetInt("TypeController", 1);
		RaceScene.Ready(Boot.OpeningScene(), "Learner");
		// The rival's homing shot, the one the dodge step waits for, is the jumping cannon ball.
		Boot.Prefab(Common.jumpingBallPrefab, typeof(JumpingCannonBall));
		Assert.True(World.RunUntil(() => GameManager.TypeController == 1, 500));

		// The map choice's tutorial button.
		RaceScene.OpenMapChoice(0).gameObject.SendMessage("PlayTutorialGame", null, SendMessageOptions.RequireReceiver);
		Assert.True(World.RunUntil(() => Application.loadedLevel == 10 && GameModel.AICars.Count == 1, 3000));
		Assert.Equal(new[] { 3, 1 }, new[] { GameModel.PlayerCar.carNumber, GameModel.AICars[0].carNumber });
		RaceScene.GroundWheels();
		seen.Clear();
		messages.Clear();

		// After the countdown the welcome waits for Next, which starts the race.
		Reach(Phase.StartPhase);
		Assert.False(GameModel.IsGameStarted);
		World.Press("Next");
		Assert.True(GameModel.IsGameStarted);
		Assert.Equal(2, GameModel.AllCars.Count);
		Assert.Equal(0, InputManager.ControlType);

		// Steering the other way does not count.
		Reach(Phase.TurnRight);
		Assert.Equal(0f, Time.timeScale);
		Tap(GamePresentation.DPadLeftRect);
		Stays(Phase.TurnRight);
		Tap(GamePresentation.DPadRightRect);
		Reach(Phase.TurnLeft);
		// A tap just right of the right pad is no left turn.
		Rect right = GamePresentation.DPadRightRect;
		Tap(new Rect(right.xMax, right.y, 10f, right.height));
		Stays(Phase.TurnLeft);
		Tap(GamePresentation.DPadLeftRect);
		Reach(Phase.NormalFire);
		Tap(GamePresentation.UseMainSkillRect);
		Reach(Phase.NormalFire_1);
		World.Press("Next");
		Reach(Phase.IntroItem);
		World.Press("Next");

		// Each box form is taken, then fired.
		Reach(Phase.LaunchDrop);
		Tap(GamePresentation.DropSkillRect);
		Reach(Phase.DropFire);
		Tap(GamePresentation.UseMainSkillRect);
		Reach(Phase.LaunchHoming);
		Tap(GamePresentation.HomingSkillRect);
		Reach(Phase.HomingFire);
		Tap(GamePresentation.UseMainSkillRect);
		Reach(Phase.LaunchGlobal);
		Tap(GamePresentation.GlobalSkillRect);
		Reach(Phase.GlobalFire);
		Tap(GamePresentation.UseMainSkillRect);
		Reach(Phase.LaunchNitro);
		World.Press("Next");
		Reach(Phase.NitroFire);
		Tap(GamePresentation.NitroSkillRect);

		// The rival fires at the player; when the shot comes near, a swipe away from it dodges.
		Reach(Phase.LaunchDodge);
		World.Press("Next");
		Reach(Phase.DodgeAmmo);
		Assert.True(GamePresentation.HaveDrawDodgeButton);
		Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.SetTouches(new Touch(0, from, TouchPhase.Began));
		World.Run(1);
		Input.SetTouches(new Touch(0, from + new Vector2(GamePresentation.AngleDir < 0 ? 50f : -50f, 0f), TouchPhase.Moved));
		World.Run(1);
		Input.SetTouches();
		Reach(Phase.IntroReset);
		World.Press("Next");
		Reach(Phase.EndPhase);
		World.Press("Next");
		World.Run(5);

		// Tilt control: tilting right does not steer left.
		World.Press("Tilt Control");
		Reach(Phase.TitlControlIntro);
		World.Press("Next");
		Reach(Phase.TitlControlLeft);
		Input.acceleration = new Vector3(0.5f, 0f, 0f);
		Stays(Phase.TitlControlLeft);
		Input.acceleration = new Vector3(-0.5f, 0f, 0f);
		Reach(Phase.TitlControlRight);
		Input.acceleration = new Vector3(0.5f, 0f, 0f);
		Reach(Phase.IntroBrake);
		Input.acceleration = Vector3.zero;
		World.Press("Next");
		Reach(Phase.EndPhase);
		World.Press("Next");
		World.Run(5);

		// Two-finger control: a touch on one side of the screen, then the other.
		World.Press("Two Finger Control");
		Reach(Phase.NoButtonControlIntro);
		World.Press("Next");
		Reach(Phase.NoButtonControlLeft);
		Tap(GamePresentation.DPadLeftRect);
		Reach(Phase.NoButtonControlRight);
		Tap(GamePresentation.DPadRightRect);
		Reach(Phase.IntroBrake);
		World.Press("Next");
		Reach(Phase.EndPhase);
		World.Press("Next");
		World.Run(5);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameModel.IsGameStarted);

		Phase[] main = Enum.GetValues(typeof(Phase)).Cast<Phase>().Where(p => p < Phase.TitlControlIntro).Append(Phase.EndPhase).ToArray();
		Phase[] tilt = { Phase.TitlControlIntro, Phase.TitlControlLeft, Phase.TitlControlRight, Phase.IntroBrake, Phase.EndPhase };
		Phase[] twoFinger = { Phase.NoButtonControlIntro, Phase.NoButtonControlLeft, Phase.NoButtonControlRight, Phase.IntroBrake, Phase.EndPhase };
		Assert.Equal(main.Concat(tilt).Concat(twoFinger), seen);
		Assert.Equal(Enum.GetValues(typeof(Phase)).Length, seen.Distinct().Count());
		Assert.Equal(messages.Count, messages.Values.Distinct().Count());

		// Leaving: the saved control type is back, and the tutorial counts as played.
		World.Press("END TUTORIAL");
		Assert.True(World.RunUntil(() => Application.loadedLevel == 2 && !GameManager.IsLoadingLevel, 500));
		Assert.Equal(1, GameManager.TypeController);
		Assert.False(InGameTutorialManager.IsTutorial());
		Assert.Equal(1, PlayerPrefs.GetInt("hasPlayedNewTutorial"));
		Assert.Empty(PlayerLoop.Errors);
	}

	/// <summary>Runs until this phase shows its message, noting every phase shown on the way and its message.</summary>
	static void Reach(Phase phase)
	{
		bool reached = World.RunUntil(() => Shown() == phase, 2000);
		Assert.True(reached, "not reached: " + phase + "; at " + InGameTutorialManager.InGameTutorialCurPhase + "; " + string.Join("\n", PlayerLoop.Errors));
		World.Run(1);
		List<GUIControl> screen = PlayerLoop.ScreenControls.ToList();
		int box = screen.FindIndex(c => c.text == "Tutorial_box_new");
		Assert.True(box >= 0 && screen[box + 1].kind == "Box", "no message shown in " + phase);
		messages[phase] = screen[box + 1].text;
	}

	static void Stays(Phase phase)
	{
		for (int i = 0; i < 50; i++)
		{
			World.Run(1);
			Assert.Equal(phase, Shown());
		}
	}

	static Phase? Shown()
	{
		if (!InGameTutorialManager.HasMessage) return null;
		Phase phase = InGameTutorialManager.InGameTutorialCurPhase;
		if (seen.Count == 0 || seen[seen.Count - 1] != phase) seen.Add(phase);
		return phase;
	}

	/// <summary>A finger taps the centre of this GUI rect (y down), then lifts.</summary>
	static void Tap(Rect rect)
	{
		Input.Press(new Vector2(rect.center.x, Screen.height - rect.center.y));
		World.Run(2);
	}
}
