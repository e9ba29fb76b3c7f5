using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A two-player match over the legacy networking stand-in. No second peer is in this process, so each side
/// is run in turn: what the other side sends arrives as the RPCs and network instantiations it makes, and
/// what this side sends to it is read from PlayerLoop.PeerReceived.
/// </summary>
public class NetworkTests
{
	const string GameType = "TankAutoMatching";

	[Fact]
	public void HostAndClientAreMatchedAndRaceTogether()
	{
		World.NewInstall(withServer: true);
		RaceScene.Ready(Boot.OpeningScene(), "Host");
		// The map choice holds the scene's network controller; in the race the host instantiates one.
		PlayerLoop.LevelLoaded += level => { if (level == 3) new GameObject("NetworkController", typeof(NetworkView), typeof(NetworkControllerManager)); };
		// The race's first box position holds a homing box.
		PlayerLoop.LevelLoaded += level => { if (level == 9) { TrackManager track = Object.FindObjectOfType<TrackManager>(); track.homingBoxTransform = new[] { track.modifierPosesParent.GetChild(0) }; } };
		GameObject controllerPrefab = Boot.Prefab("Prefabs/NetworkControllerManager", typeof(NetworkView), typeof(NetworkControllerManager));
		ShowRoomManager.selectedTankNumber = 0;
		ShowRoomManager.selectedTankUpgradeNumber = 0;
		GameManager.IsMultiplay = true;

		// Host: with no host listed, Play registers this one; a player connecting fills the room, which is
		// unlisted, and RPCPlayGame loads the race for both.
		PlayOnTheMapChoice();
		Assert.True(Network.isServer);
		MasterServer.RequestHostList(GameType);
		Assert.Equal("Host", Assert.Single(MasterServer.PollHostList()).gameName);
		Assert.True(PlayerLoop.PeerConnects());
		Assert.Contains("RPCPlayGame(1)", PlayerLoop.PeerReceived);
		MasterServer.RequestHostList(GameType);
		Assert.Empty(MasterServer.PollHostList());
		Assert.True(World.RunUntil(() => Application.loadedLevel == 9 && !GameManager.IsLoadingLevel && NetworkControllerManager.staticScript != null, 2000));
		World.Run(20);
		Assert.Empty(Object.FindObjectsOfType(typeof(Car)));

		// The client's "99." marks it loaded: the tanks are spawned and the client is told its side, which
		// the host drives from the client's messages.
		NetworkView hostView = NetworkControllerManager.staticScript.networkView;
		hostView.RPC("SendCommand", RPCMode.Server, "99.1");
		Assert.True(World.RunUntil(() => GameModel.PlayerCar != null, 20));
		World.Run(2);
		Assert.Equal(0, GameModel.PlayerCar.ownerSide);
		Car clientCar = Assert.Single(GameModel.NetworkCars);
		Assert.Equal(1, clientCar.ownerSide);
		Assert.Contains("Broadcast(02.1" + clientCar.networkView.viewID + ")", PlayerLoop.PeerReceived);
		Assert.False(GamePresentation.IsStartedCounting);
		// Its "96." marks its game model created: the count starts here and at the client, and the race.
		hostView.RPC("SendCommand", RPCMode.Server, "96.1");
		World.Run(2);
		Assert.True(GamePresentation.IsStartedCounting);
		Assert.Contains("Broadcast(98.)", PlayerLoop.PeerReceived);
		Assert.True(World.RunUntil(() => GameModel.IsGameStarted, 600));
		// The client's "01." turn to the left turns its car here.
		RaceScene.GroundWheels();
		hostView.RPC("SendCommand", RPCMode.Server, "01.1-1");
		World.Run(2);
		Assert.True(clientCar.carRigidbody.angularVelocity.y < 0f);
		// Its car takes the homing box (form 2, box 00): the client is told.
		GameObject box = ShownBox();
		clientCar.carTransform.position = box.transform.position;
		RaceScene.Enter(clientCar, box.GetComponent<ModifierBox>());
		Assert.Contains(SkillForm.Homing, clientCar.SkillFormList);
		Assert.Contains("Broadcast(97.200" + clientCar.networkView.viewID + ")", PlayerLoop.PeerReceived);
		Assert.Empty(PlayerLoop.Errors);

		// Client: another peer's host is listed, so Play joins it as player 1.
		Network.Disconnect();
		PlayerLoop.PeerRegistersHost(GameType, "Other", 25000);
		PlayOnTheMapChoice();
		Assert.True(Network.isClient);
		Assert.Equal(1, GameManager.NetworkNumber);

		// The host's RPCPlayGame loads the race.
		NetworkControllerManager.staticScript.networkView.RPC("RPCPlayGame", RPCMode.AllBuffered, 1);
		Assert.True(World.RunUntil(() => Application.loadedLevel == 9 && !GameManager.IsLoadingLevel, 2000));

		// The host's network instantiations arrive in its order: the game model, then the network
		// controller; the client then reports loaded and created.
		Network.Instantiate(Resources.Load(Common.gameModelPrefab), Vector3.zero, Quaternion.identity, 0);
		Network.Instantiate(controllerPrefab, Vector3.zero, Quaternion.identity, 0);
		World.Run(10);
		Assert.Contains("SendCommand(99.1)", PlayerLoop.PeerReceived);
		Assert.Contains("SendCommand(96.1)", PlayerLoop.PeerReceived);

		// The host's two tanks, and its "02." messages: side 1 is this client's car, side 0 the host's.
		Object tankPrefab = Resources.Load(Common.tankPrefabPath + "Tank0100");
		Car hostCar = ((GameObject)Network.Instantiate(tankPrefab, TrackManager.StartPoints[0].position, Quaternion.identity, 0)).GetComponent<Car>();
		Car ownCar = ((GameObject)Network.Instantiate(tankPrefab, TrackManager.StartPoints[1].position, Quaternion.identity, 0)).GetComponent<Car>();
		World.Run(2);
		NetworkView clientView = NetworkControllerManager.staticScript.networkView;
		clientView.RPC("Broadcast", RPCMode.All, "02.0" + hostCar.networkView.viewID);
		clientView.RPC("Broadcast", RPCMode.All, "02.1" + ownCar.networkView.viewID);
		World.Run(3);
		Assert.Equal(1, ownCar.ownerSide);
		Assert.Same(ownCar, GameModel.PlayerCar);
		Assert.Equal(0, hostCar.ownerSide);
		Assert.Same(hostCar, Assert.Single(GameModel.NetworkCars));
		// Its "98." starts the count here too.
		clientView.RPC("Broadcast", RPCMode.All, "98.");
		World.Run(2);
		Assert.True(GamePresentation.IsStartedCounting);
		Assert.True(World.RunUntil(() => GameModel.IsGameStarted, 600));
		// A touch on the left pad sends the turn to the host.
		Rect left = GamePresentation.DPadLeftRect;
		Input.Press(new Vector2(left.x + left.width / 2, Screen.height - (left.y + left.height / 2)));
		World.Run(1);
		Assert.Contains("SendCommand(01.1-1)", PlayerLoop.PeerReceived);
		// The host's "97." hands this car the homing box's form, and the box is taken here too.
		box = ShownBox();
		clientView.RPC("Broadcast", RPCMode.All, "97.200" + ownCar.networkView.viewID);
		Assert.True(World.RunUntil(() => ownCar.SkillFormList.Contains(SkillForm.Homing), 500));
		Assert.False(box.activeSelf);
		// The host's car finishes first, then this one, on its result board.
		for (int lap = 0; lap < GameModel.LapNo; lap++) RaceScene.Lap(hostCar);
		for (int lap = 0; lap < GameModel.LapNo; lap++) RaceScene.Lap(ownCar);
		Assert.Equal(new[] { hostCar, ownCar }, GameModel.ResultCar);
		Assert.Equal(0, GameManager.WinNumberOfMaps[GameManager.CurrentMapID]);
		Assert.True(World.RunUntil(() => World.ScreenTexts().Contains("Next"), 3000));
		Assert.Empty(PlayerLoop.Errors);
		Network.Disconnect();
	}

	/// <summary>The box at the race's first box position, once it shows.</summary>
	static GameObject ShownBox()
	{
		Assert.True(World.RunUntil(() => TrackManager.GetBoxGameObject(0) != null && TrackManager.GetBoxGameObject(0).activeSelf, 1000));
		return TrackManager.GetBoxGameObject(0);
	}

	/// <summary>To the map choice, and its Play button.</summary>
	static void PlayOnTheMapChoice()
	{
		RaceScene.OpenMapChoice(0).gameObject.SendMessage("PlayGame", null, SendMessageOptions.RequireReceiver);
	}
}
