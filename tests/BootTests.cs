/*
 * Each test starts the opening scene on a new install. With the server up, every bundle downloads,
 * StartGame loads level 1, and a restart with the server stopped still shows the touch-to-start
 * prompt. With no server, a failed request switches the download's host and the bar stays below
 * 100.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void OpeningSceneDownloadsEveryBundleThenStartGameLoadsTheMainMenu()
	{
		World.NewInstall(withServer: true);
		Boot.OpeningScene();
		GameObject touchToStart = GameObject.Find("TouchScreen").GetComponent<TouchScreen>().touchToStart;

		Assert.True(World.RunUntil(() => TankTextureManager.TotalDownloadedPercent >= 100 && touchToStart.activeSelf, 20000));
		Assert.True(World.RunUntil(() => TankTextureManager.IsAllTexLoaded, 3000));
		string received = World.Received();
		// Each name must appear in the server's request log as "/android" + name + ".unity3d".
		foreach (string bundle in new[] { "tank0x00tex422", "tank0x01tex422", "guitex422", "roaddock422", "roadhagiang422", "map1bgm422", "map6bgm422", "tank0x04tex422" })
			Assert.Contains("/android" + bundle + ".unity3d", received);
		Assert.False(GameManager.IsRequestingProduct);
		Assert.Empty(PlayerLoop.Errors);

		GameObject.Find("TouchScreen").SendMessage("StartGame");
		Assert.True(World.RunUntil(() => Application.loadedLevel == 1, 500));
		Assert.NotNull(GameObject.Find("GameManager"));

		// The same install started again with the server stopped: the bundles come from the engine's cache.
		World.StopServer();
		// The server is stopped before the restart, so the prompt can only appear if the bundles
		// load from the cache files the first run wrote.
		World.Restart();
		Boot.OpeningScene();
		touchToStart = GameObject.Find("TouchScreen").GetComponent<TouchScreen>().touchToStart;
		Assert.True(World.RunUntil(() => touchToStart.activeSelf, 1000));
		Assert.Empty(PlayerLoop.Errors);
	}

	[Fact]
	public void WithTheServerDownTheDownloadSwitchesHostAndWaits()
	{
		World.NewInstall(withServer: false);
		GameObject root = Boot.OpeningScene().gameObject;
		// The download's host (its private urlRoot): a failed request switches it to the other one; the bar waits.
		System.Reflection.FieldInfo urlRoot = typeof(TankTextureManager).GetField("urlRoot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		Func<object> host = () => urlRoot.GetValue(root.GetComponent<TankTextureManager>());
		// The host field is empty until the first request chooses one.
		Assert.True(World.RunUntil(() => host() != null, 100));
		object firstHost = host();
		Assert.True(World.RunUntil(() => !firstHost.Equals(host()), 1000));
		// After the switch, 600 more frames still leave the download unfinished.
		World.Run(600);
		Assert.True(TankTextureManager.TotalDownloadedPercent < 100);
		Assert.False(GameObject.Find("TouchScreen").GetComponent<TouchScreen>().touchToStart.activeSelf);
	}
}
