// The start: in Unity the engine loads the opening scene and runs the player loop. Scenes are not written, so
// this builds the opening scene's objects (Boot.OpeningScene) and runs the engine stand-in's frames, printing
// what the game logs and, now and then, the text its screen shows.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 1500;
		Boot.OpeningScene();
		for (int frame = 1; frame <= frames; frame++)
		{
			// Frames are paced in real time, so the downloads the game waits for can arrive.
			PlayerLoop.RunFrames(1, 0.02f);
			System.Threading.Thread.Sleep(20);
			if (frame % 50 == 0) Console.WriteLine("[screen] " + string.Join(" | ", PlayerLoop.ScreenControls.Where(c => !string.IsNullOrEmpty(c.text)).Select(c => c.text).Distinct()));
		}
		return 0;
	}
}

/// <summary>The opening scene's objects, as the scene file would give them.</summary>
public static class Boot
{
	/// <summary>Blank placeholders for the art the inspector gives a texture array.</summary>
	static Texture[] Blank(int count)
	{
		Texture[] textures = new Texture[count];
		for (int i = 0; i < count; i++) textures[i] = new Texture2D(1, 1);
		return textures;
	}

	/// <summary>Builds a prefab with the given components and makes Resources.Load(path) find it.</summary>
	public static GameObject Prefab(string path, params System.Type[] components)
	{
		GameObject prefab = new GameObject(path);
		prefab.SetActive(false);
		foreach (System.Type t in components) prefab.AddComponent(t);
		PlayerLoop.RegisterAsset(path, prefab);
		return prefab;
	}

	/// <summary>The camera, the persistent root object with GameManager and its managers, and the title screen.</summary>
	public static GameManager OpeningScene()
	{
		Prefab(Common.audioSourcePrefabPath, typeof(AudioSource));
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";

		GameObject root = new GameObject("GameManager");
		root.SetActive(false);
		root.AddComponent<AudioSource>();
		GameManager game = root.AddComponent<GameManager>();
		game.isDebugMode = false;
		// The build's version: androidSubVersion "1.4.2" (the script's 102 turns off what came after it, such as achievements).
		game.currentVersion = 142;
		game.skin = new GUISkin();
		game.descriptionAchievementText = Resources.Load("Data/achievements") as TextAsset;
		game.vnIPText = Resources.Load("Data/vnip") as TextAsset;
		root.AddComponent<SoundManager>();
		root.AddComponent<TankTextureManager>();
		root.AddComponent<EffectManager>();
		root.AddComponent<PHPHandler>();
		root.AddComponent<TransactionLog>();
		AchievementHandler achievements = root.AddComponent<AchievementHandler>();
		achievements.achievementBGs = Blank(3);
		achievements.medalsAchievementTex = Blank(3);
		achievements.typeRewardAchievementText = Blank(2);
		// The on-screen debug log is off in the build: its view forces Time.timeScale to 1 every frame, so no pause would hold.
		root.AddComponent<DebugLogger>().enabled = false;
		root.AddComponent<Logs>();
		root.AddComponent<FacebookManager>();
		root.AddComponent<GoogleIABEventListener>();
		root.SetActive(true);

		GameObject title = new GameObject("TouchScreen");
		title.SetActive(false);
		TouchScreen touch = title.AddComponent<TouchScreen>();
		touch.touchToStart = new GameObject("TouchToStart");
		touch.touchToStart.transform.parent = title.transform;
		touch.touchToStart.SetActive(false);
		touch.bgTransform = new GameObject("Background").transform;
		touch.bgTransform.parent = title.transform;
		title.SetActive(true);
		return game;
	}
}
