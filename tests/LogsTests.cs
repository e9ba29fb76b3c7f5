using System.Linq;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

public class LogsTests
{
	[Fact]
	public void UsageAndTransactionLogsReachTheServerOnceEvenAfterFailedLaunches()
	{
		World.NewInstall(withServer: true);
		Boot.OpeningScene();
		World.Run(5);

		// A race on map 0 (scene 4): entered (GameManager.IEOnSceneLoaded), finished (GameModel.EndMatch), left (GameManager.LoadScene).
		Logs.LogStartMap(0);
		Logs.LogFinishMap(0);
		TransactionLog.AddAction(TransactionAction.EndMatch, 150);
		Logs.LogSceneLeft(4);
		Assert.True(World.RunUntil(() => Sent("userlog.php", "all_log_string").Contains("left_scene_MapDock:1") && !PlayerPrefs.HasKey("recommitlogs"), 500));
		string sent = Sent("userlog.php", "all_log_string");
		Assert.Contains("play_map_HP Dock:1", sent);
		Assert.Contains("finish_map_HP Dock:1", sent);
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("not_commited_play_map_HP Dock"));

		// Offline: a tank bought with gold, as ShowRoomManager's gold button does it, then a new race started.
		World.StopServer();
		int price = Common.UnlockPricesGold[0][1];
		TransactionLog.AddAction(TransactionAction.BuyTank, price);
		PlayerData.SaveUnCommitedUpgradeBuy(101, price, 0);
		PHPHandler.CommitTransactionActivities();
		Logs.LogStartMap(1);
		RunAWhile(100);
		Assert.Contains("|BuyTank," + price, PlayerData.GetTransactionLog());

		// Two launches with the server still down keep the usage logs once.
		for (int launch = 0; launch < 2; launch++)
		{
			World.Restart();
			Boot.OpeningScene();
			RunAWhile(300);
			Assert.Equal(1, Count(PlayerPrefs.GetString("recommitlogs"), "play_map_Desert:1"));
		}

		// The server back in the same session: a successful send leaves the kept logs for the next start.
		World.StartServer(fresh: false);
		Logs.LogFinishMap(2);
		Assert.True(World.RunUntil(() => Sent("userlog.php", "all_log_string").Contains("finish_map_HN Tower:1"), 500));
		RunAWhile(20);
		Assert.Equal(1, Count(PlayerPrefs.GetString("recommitlogs"), "play_map_Desert:1"));

		// Next start: the kept logs, the transaction log and the bought upgrade go out, and what is kept is cleared.
		World.Restart();
		GameManager game = Boot.OpeningScene();
		Assert.True(World.RunUntil(() => !PlayerPrefs.HasKey("recommitlogs") && string.IsNullOrEmpty(PlayerData.GetUnCommitedUpgrade())
			&& Sent("transactionActivitiesLog.php", "goldlog").Contains("|EndMatch,150|BuyTank," + price), 1000));
		Assert.Equal(1, Count(Sent("userlog.php", "all_log_string"), "play_map_Desert:1"));
		Assert.Contains("101-" + price + "-0,", Sent("analysis.php", "boughtstring"));
		Assert.Empty(PlayerLoop.Errors);

		// The download host's country check over the shipped list: a range's ends are in, one step past them is out.
		foreach (string ip in new[] { "14.160.0.0", "14.191.255.255", "113.170.4.20" })
			Assert.True(IPChecker.IsIPOfCountry(game.vnIPText, ip), ip);
		foreach (string ip in new[] { "14.159.255.255", "14.192.0.0", "8.8.8.8" })
			Assert.False(IPChecker.IsIPOfCountry(game.vnIPText, ip), ip);
	}

	/// <summary>The values of one field in every request the server stand-in received on this path.</summary>
	static string Sent(string path, string field)
	{
		return string.Join("\n", World.Received(path).Split('\n', System.StringSplitOptions.RemoveEmptyEntries)
			.Select(line => JsonDocument.Parse(line).RootElement.GetProperty("fields"))
			.Select(f => f.TryGetProperty(field, out JsonElement v) ? v.GetString() : ""));
	}

	static int Count(string text, string part) { return text.Split(part).Length - 1; }

	/// <summary>Frames paced so that the failed requests to the stopped server come back.</summary>
	static void RunAWhile(int frames)
	{
		for (int i = 0; i < frames; i++) { World.Run(1); Thread.Sleep(1); }
	}
}
