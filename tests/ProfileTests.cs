using System.Linq;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	static GameObject OpenMenu()
	{
		World.Restart();
		// The shipped build's version (above 102: achievements and the controller options are on).
		Boot.OpeningScene();
		return MenuScene.Open();
	}

	static string[] Rows(GameObject menu)
	{
		return menu.GetComponent<MainMenuManager>()._grid.transform.Cast<Transform>().Select(t => t.name).ToArray();
	}

	static void Submit(GameObject menu, string name)
	{
		menu.GetComponent<MainMenuManager>().userName.text = name;
		MenuScene.Press(menu, "SubmitStartGame");
		World.Run(1);
	}

	[Fact]
	public void ProfilesAndSettingsSurviveARestartThroughTheMainMenu()
	{
		World.NewInstall(withServer: false);
		GameObject menu = OpenMenu();

		// New game "Ann": the name panel opens, the profile starts empty with tanks 1-5 and weapon slot 0.
		MenuScene.Press(menu, "ClickStartGame");
		Assert.True(GameObject.Find("StartGameCamera").activeSelf);
		Submit(menu, "Ann");
		Assert.True(World.RunUntil(() => Application.loadedLevel == 2, 50));
		Assert.Equal("Ann", PlayerData.GetCurrentProfile());
		Assert.Equal(0, GameManager.Gold);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, GameManager.UnlockedTanks);
		Assert.All(GameManager.UnlockedTanks, tank => Assert.True(GameManager.IsTankUnlocked(tank, 0) && !GameManager.IsTankUnlocked(tank, 1)));
		// Ann's race: five kills with stock ammo and a win with tank 3.
		GameManager.NormalKillTime = 5;
		GameManager.WinnerCarsInfo["Tank0301"] = 1;
		PlayerData.SaveProfile(GameManager.ProfileID);

		// Back in the menu: a second "Ann" is refused; "Bob" is made beside it, with none of Ann's counters.
		menu = MenuScene.Open();
		MenuScene.Press(menu, "ClickContinue");
		MenuScene.Press(menu, "NewContinue");
		Submit(menu, "Ann");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(GameObject.Find("StartGameCamera").activeSelf);
		Assert.Equal(new[] { "Ann" }, PlayerData.GetListProfile());
		Submit(menu, "Bob");
		Assert.True(World.RunUntil(() => Application.loadedLevel == 2, 50));
		Assert.Equal(0, GameManager.NormalKillTime);
		Assert.Empty(GameManager.WinnerCarsInfo);

		// Settings: music 3, sound 7, tilt control, saved.
		menu = MenuScene.Open();
		MenuScene.Press(menu, "ClickSetting");
		MainMenuManager manager = menu.GetComponent<MainMenuManager>();
		manager.bgmSlider.sliderValue = 0.3f;
		manager.sfxSlider.sliderValue = 0.7f;
		Assert.Equal(88f * 0.3f, manager._thumbBGM.localPosition.x, 3);
		MenuScene.Press(menu, "SelectedController2");
		MenuScene.Press(menu, "SaveSetting");

		// Continue on "Ann"; gold, screws, a win and an achievement are added and saved, and the ad removal bought.
		MenuScene.Press(menu, "ClickContinue");
		MenuScene.Press(GameObject.Find("Ann"), "OnClick");
		MenuScene.Press(menu, "LoadContinue");
		Assert.True(World.RunUntil(() => Application.loadedLevel == 2, 50));
		GameManager.Gold += 250;
		GameManager.ForCheckGold += 250;
		GameManager.Screws += 40;
		GameManager.WinNumberOfMaps[2] += 1;
		GameManager.IsAdEnabled = false;
		AchievementHandler.AddAchivement(AchievementIDEnum.WIN_ALL_MAP);
		PlayerData.SaveProfile(GameManager.ProfileID);
		Assert.Empty(PlayerLoop.Errors);

		// A restart: new objects, the same PlayerPrefs file (a new process starts with the initial volumes).
		SoundManager.bgmVolume = 10f;
		SoundManager.sfxVolume = 5f;
		menu = OpenMenu();
		World.Run(300);
		Assert.Equal(3f, SoundManager.bgmVolume, 3);
		Assert.Equal(7f, SoundManager.sfxVolume, 3);
		Assert.Equal((int)eControllerType.BOUNCE, GameManager.TypeController);
		Assert.False(GameManager.IsAdEnabled);

		// Continue lists both, "Ann" (the current one) picked; loading her brings back her values and achievement.
		MenuScene.Press(menu, "ClickContinue");
		Assert.Equal(new[] { "Ann", "Bob" }, Rows(menu));
		MenuScene.Press(menu, "LoadContinue");
		Assert.True(World.RunUntil(() => Application.loadedLevel == 2, 50));
		Assert.Equal("Ann", PlayerData.GetCurrentProfile());
		Assert.Equal(250, GameManager.Gold);
		Assert.Equal(250, GameManager.ForCheckGold);
		Assert.Equal(40, GameManager.Screws);
		Assert.Equal(1, GameManager.WinNumberOfMaps[2]);
		Assert.True(AchievementHandler.HasAchievementDone(AchievementIDEnum.WIN_ALL_MAP, 0, 0));

		// Delete removes "Ann" from the list.
		menu = MenuScene.Open();
		MenuScene.Press(menu, "ClickContinue");
		MenuScene.Press(menu, "DeleteContinue");
		World.Run(1);
		Assert.Equal(new[] { "Bob" }, Rows(menu));
		Assert.Equal(new[] { "Bob" }, PlayerData.GetListProfile());
		Assert.Empty(PlayerLoop.Errors);
	}
}
