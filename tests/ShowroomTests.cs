using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShowroomTests
{
	[Fact]
	public void ModelsAreBoughtWithGoldOrConvertedScrewsTheTrialIsOnceAndTheStoreAnswersUnpaid()
	{
		World.NewInstall(withServer: true);
		// The device starts off line, so the store cannot list its products at the start.
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			GameManager game = Boot.OpeningScene();
			GameObject touchToStart = GameObject.Find("TouchScreen").GetComponent<TouchScreen>().touchToStart;
			Assert.True(World.RunUntil(() => touchToStart.activeSelf, 20000));
			Assert.True(GameManager.IsRequestingProduct);

			// A new profile, as the main menu's new game makes it, with 5000 gold and 150 screws.
			ShowRoomManager.selectedTankNumber = 4;
			ShowRoomManager.zAngleShowing = 280f;
			game.CreateNewProfile("Tester");
			GameManager.Gold = GameManager.ForCheckGold = 5000;
			GameManager.Screws = 150;
			PlayerData.SaveProfile("Tester");
			ShowRoomManager showroom = ShowroomScene.Open();

			// Tank 1's model 1 is priced in gold: bought, unlocked and selected.
			Swipe(-100);
			Assert.Equal(0, ShowRoomManager.selectedTankNumber);
			Tap(1);
			Click(Common.UnlockPricesGold[0][1].ToString());
			Assert.Equal(5000 - Common.UnlockPricesGold[0][1], GameManager.Gold);
			Assert.Equal(GameManager.Gold, GameManager.ForCheckGold);
			Assert.True(GameManager.IsTankUnlocked(1, 1));
			Assert.Equal(1, ShowRoomManager.selectedTankUpgradeNumber);
			Assert.False(showroom.LockTank.activeSelf);

			// Tank 2's model 1 (4000) lacks 1000 gold: 100 screws make it up.
			Swipe(-100);
			Tap(1);
			Click("4000");
			Assert.Contains("Buy the missing 1000 Gold?", World.ScreenTexts());
			Click("100");
			Assert.Equal(50, GameManager.Screws);
			Assert.Equal(0, GameManager.Gold);
			Assert.Equal(GameManager.Gold, GameManager.ForCheckGold);
			Assert.True(GameManager.IsTankUnlocked(2, 1));
			Assert.Equal("101-2000-0,201-3000-100,", PlayerData.GetUnCommitedUpgrade());

			// Tank 3's model 1 (3000) would need 300 screws: nothing changes.
			Swipe(-100);
			Tap(1);
			Click("3000");
			Click("300");
			Assert.Contains("Not enough Screw", World.ScreenTexts());
			Assert.Equal(0, GameManager.Gold);
			Assert.Equal(50, GameManager.Screws);
			Assert.False(GameManager.IsTankUnlocked(3, 1));

			// The shop: the products never came, so the player is asked to connect and retry.
			Click("BUY");
			PressShopItem(1);
			Assert.Contains("Please connect to the internet then press Retry", World.ScreenTexts());
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Click("RETRY");
			Assert.True(World.RunUntil(() => !GameManager.IsRequestingProduct, 10));
			Click("CANCEL");

			// The store answers unpaid: the purchase ends in the error window, no screws credited.
			PressShopItem(1);
			Assert.True(World.RunUntil(() => World.ScreenTexts().Any(t => t.Contains("declined")), 20));
			Assert.Equal(50, GameManager.Screws);
			Click("OK");

			// A purchase the store completes (the test's own call) goes to the server's verification, which refuses it: nothing credited.
			GoogleIAB.TestCompletePurchase(new GooglePurchase(new Dictionary<string, object> { ["orderId"] = "GPA.1", ["productId"] = Common.skuIdentifiers[1], ["signature"] = "sig" }));
			Assert.True(World.RunUntil(() => PlayerPrefs.HasKey("GPA.1") && PlayerData.GetWaitingOrderStatus("GPA.1") == 0, 200));
			Assert.Contains("\"answer\":\"INVALID\"", World.Received("giab.php"));
			Assert.Equal(0, GameManager.Gold);
			Assert.Equal(50, GameManager.Screws);
			Assert.True(GameManager.IsAdEnabled);

			// The one-time trial, then, once a race used it (as the map choice does), no second one.
			Click("TRIAL");
			Assert.True(GameManager.IsTankTrial(3, 1));
			Assert.Equal(2, ShowRoomManager.selectedTankNumber);
			Assert.Equal(1, ShowRoomManager.selectedTankUpgradeNumber);
			GameManager.UsedTrialWeapon(ShowRoomManager.selectedTankNumber + 1, ShowRoomManager.selectedTankUpgradeNumber);
			Tap(1);
			Assert.Contains("Free Gold", World.ScreenTexts());
			Assert.DoesNotContain("TRIAL", World.ScreenTexts());
			Assert.Empty(PlayerLoop.Errors);
		}
		finally
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		// The next start sends the uncommitted buys: kept while the server is down, cleared on its OK.
		World.StopServer();
		World.Restart();
		Boot.OpeningScene();
		World.Run(400);
		Assert.Equal("101-2000-0,201-3000-100,", PlayerData.GetUnCommitedUpgrade());
		World.StartServer(fresh: false);
		World.Restart();
		Boot.OpeningScene();
		Assert.True(World.RunUntil(() => PlayerData.GetUnCommitedUpgrade() == string.Empty, 1000));
		Assert.Contains("\"boughtstring\":\"101-2000-0,201-3000-100,\"", World.Received("analysis.php"));
		Assert.Empty(PlayerLoop.Errors);
	}

	/// <summary>Presses the control showing this text; what the press changes is drawn on the next frame.</summary>
	static void Click(string text)
	{
		World.Press(text);
		World.Run(1);
	}

	/// <summary>A finger drawn across the pedestal (negative: to the left), then the one-second turn.</summary>
	static void Swipe(float dx)
	{
		Vector2 from = new Vector2(Screen.width / 2f, 60f);
		Input.SetTouches(new Touch(5, from, TouchPhase.Began));
		World.Run(1);
		Input.SetTouches(new Touch(5, from + new Vector2(dx, 0f), TouchPhase.Moved));
		World.Run(1);
		Input.SetTouches(new Touch(5, from + new Vector2(dx, 0f), TouchPhase.Ended));
		World.Run(60);
	}

	/// <summary>The model's NGUI button sends OnUpgradeClick with itself.</summary>
	static void Tap(int model)
	{
		ShowroomScene.Showroom.SendMessage("OnUpgradeClick", ShowroomScene.UpgradeButtons[model]);
		World.Run(1);
	}

	/// <summary>Presses a product slot of the shop window (its hot spots show no text).</summary>
	static void PressShopItem(int slot)
	{
		var controls = PlayerLoop.ScreenControls;
		int window = controls.FindLastIndex(c => c.kind == "ModalWindow");
		GUIControl item = controls.Skip(window).Where(c => c.kind == "Button" && c.text == string.Empty).ElementAt(slot);
		Input.Press(new Vector2(item.rect.x + item.rect.width / 2, Screen.height - (item.rect.y + item.rect.height / 2)));
		World.Run(2);
	}
}
