/*
 * Runs automatic one-to-one matchmaking and relays race control messages through Unity's Network
 * and MasterServer APIs. StartMatching requests the host list. When the list arrives, the peer
 * joins the first host or, if there is none, starts and registers its own server, which
 * unregisters and sends RPCPlayGame to all peers once its single client connects. In a race,
 * clients send text commands to the server via SendCommand, and the server sends text to the other
 * peers via Broadcast; each side queues them, and Update handles one per frame in CheckCommand.
 * Each message is a three-character prefix followed by fields at fixed positions, and all static
 * members go through staticScript, which Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkControllerManager : MonoBehaviour 
{
	/// <summary>
	/// CheckCommand switches on the first three characters, so each prefix must stay exactly three
	/// characters long and differ from the others.
	/// </summary>
	private const string loadedPrefix = "99.";
	private const string turnPrefix = "01.";
	private const string countingPrefix = "98.";
	private const string modifierColliderPrefix = "97.";
	private const string setOwnerPrefix = "02.";
	private const string createdGModelPrefix = "96.";

	/// <summary>
	/// Set in Awake; every static member dereferences it, so calling one before Awake throws a
	/// NullReferenceException.
	/// </summary>
	public static NetworkControllerManager staticScript;
	string hostIP = string.Empty;
	string hostPort = string.Empty;
	HostData[] masterServerHost;
	bool isHosting = false;
	string playerIP;
	int playerPort;
	private int multiplayMapID = 0;
	private bool isAnyMapMod = true;
	public static int MultiplayMapID {
		get {
			return staticScript.multiplayMapID;
		}
		set {
			staticScript.multiplayMapID = value;
		}
	}
	public static bool IsAnyMapMod {
		get {
			return staticScript.isAnyMapMod;
		}
		set {
			staticScript.isAnyMapMod = value;
		}
	}
	
	/// <summary>
	/// Server-side queue filled by SendCommand and read front first, so commands are handled in
	/// arrival order.
	/// </summary>
	List<string> commandMessages = new List<string>();
	List<string> broadcastMessages = new List<string>();
	static Dictionary<string, int> fp;
	void Awake()
	{
		staticScript = this;	
	}
	
	void Start () {
	
	}
	
	void Update () {
		// Each role reads only its own queue, one message per frame, so three queued messages take
		// three frames.
		if(Network.isServer){
			if(commandMessages.Count > 0){
				CheckCommand(true);
			}
		}else if(Network.isClient){
			if(broadcastMessages.Count > 0){
				CheckCommand(false);
			}	
		}
	}
	
	public static bool haveConnected(){
		// Any state but Disconnected counts, so a connection that is still being set up already
		// returns true.
		if(Network.peerType != NetworkPeerType.Disconnected)
			return true;
		return false;
	}
	
	public static void StartMatching(){
		staticScript.RequestHostList();
	}
	
	/// <summary>
	/// If there isn't any host to connect then launch a server.
	/// </summary>
	void LaunchServer()
	{
		bool useNat = !Network.HavePublicAddress();

		Network.InitializeServer(32, 25000, useNat);
        // With the limit lowered to one, the first client to connect fills the room and starts the
        // match.
        Network.maxConnections = 1;
		MasterServer.dedicatedServer = true;
        // Registers under the game type that RequestHostList queries, so other players' requests
        // list this host.
        MasterServer.RegisterHost("TankAutoMatching", GameManager.ProfileID);		
		playerIP = Network.player.ipAddress;
		playerPort = Network.player.port;
	}
	
	/// <summary>
	/// Request the host list from the master server.
	/// </summary>
	void RequestHostList()
	{
        MasterServer.ClearHostList();
        MasterServer.RequestHostList("TankAutoMatching");
	}
	
	/// <summary>
	/// Handles the master server events.
	/// </summary>
	/// <param name="msEvent">Ms event.</param>
	void OnMasterServerEvent(MasterServerEvent msEvent)
	{
		switch (msEvent)
		{
			// The host list is now available
			case MasterServerEvent.HostListReceived:
				masterServerHost = MasterServer.PollHostList();
				// An empty or missing list makes this peer the host; otherwise it joins the first
				// listed host.
				if (masterServerHost == null || masterServerHost.Length == 0)
				{
                    LaunchServer();
				}
				else
				{
                    Network.Connect(masterServerHost[0]);
				}
			break;
		}
	}
	
	/// <summary>
	/// Starts a match.
	/// </summary>
	void OnPlayerConnected(NetworkPlayer player) 
	{
        Debug.Log("Network.connections.Length: " + Network.connections.Length);
        if (Network.connections.Length == Network.maxConnections)
        {
            OnRoomFull();
        }
    }

	public static void OnRoomFull()
	{
        MasterServer.UnregisterHost();
		
        if (Network.peerType != NetworkPeerType.Disconnected)
			staticScript.networkView.RPC("RPCPlayGame", RPCMode.AllBuffered, 1);
	}

    void OnApplicationQuit() 
	{
        MasterServer.UnregisterHost();
	}
    
	[RPC]
	void RPCPlayGame(int mapIndex)
	{
		if(InGameTutorialManager.staticScript != null){
			InGameTutorialManager.IsInGameTutorial = false;
		}
        int modeEnum = 2;
        // With one client, both sides get 2, since a client's only connection is to the server.
        GameManager.NumberOfPlayers = Network.connections.Length + 1;
        GameManager.UsedTrialWeapon(ShowRoomManager.selectedTankNumber + 1, ShowRoomManager.selectedTankUpgradeNumber);
        // Map indexes 1, 7 and 8 give the same argument, index 0 starts a grand prix, and unknown
        // indexes only play a sound.
        switch (mapIndex)
        {
            case 0:
                GameManager.StartGrandPrix(ShowRoomManager.selectedTankNumber + 1, ShowRoomManager.selectedTankUpgradeNumber, modeEnum);
                break;
            case 3:
                GameManager.StartNormalMode(4, modeEnum);
                break;
            case 2:
                GameManager.StartNormalMode(5, modeEnum);
                break;
            case 1:
                GameManager.StartNormalMode(9, modeEnum);
                break;
            case 4:
                GameManager.StartNormalMode(7, modeEnum);
                break;
            case 5:
                GameManager.StartNormalMode(6, modeEnum);
                break;
            case 6:
                GameManager.StartNormalMode(8, modeEnum);
                break;
            case 7:
                GameManager.StartNormalMode(9, modeEnum);
                break;
            case 8:
                GameManager.StartNormalMode(9, modeEnum);
                break;
            default:
                SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f);
                break;
        }
    }

	public static void Turn(int direction)
    {
		// Network number 2 turning left sends "01.2-1"; the server reads the number from one
		// character, so it must be a single digit.
		staticScript.networkView.RPC("SendCommand", RPCMode.Server, turnPrefix + GameManager.NetworkNumber.ToString() + direction);
	}

	public static void LoadedInGame()
	{

		staticScript.networkView.RPC("SendCommand", RPCMode.Server, loadedPrefix + GameManager.NetworkNumber.ToString());
	}

    public static void CreatedGameModel()
    {
        staticScript.networkView.RPC("SendCommand", RPCMode.Server, createdGModelPrefix + GameManager.NetworkNumber.ToString());
    }
    
    [RPC]
	void SendCommand(string singleControlMessage) // On server side
	{
		commandMessages.Add(singleControlMessage);
	}

	void CheckCommand(bool isServerSide)
    {
		string message;
		if(isServerSide){
			message = commandMessages[0];
			commandMessages.RemoveAt(0);
		}else{
			message = broadcastMessages[0];
			broadcastMessages.RemoveAt(0);
		}
		
		if(message == null || message.Length < 3){
			Debug.LogError("Wrong format: " + message);
			return;
		}
		string commandPrefix = message.Substring(0, 3);
		
		switch(commandPrefix){
		case loadedPrefix:
			int loadedNumber = 0;
			bool success = int.TryParse(message.Substring(3), out loadedNumber);
			if (!success)
				Debug.LogError("Wrong format: " + message);
			GameManager.OnClientLoadedLevel(loadedNumber);
			break;
		
		case createdGModelPrefix:
            int createdNumber = 0;
            success = int.TryParse(message.Substring(3), out createdNumber);
            if (!success)
                Debug.LogError("Wrong format: " + message);
            GameManager.OnGameModelCreated(createdNumber);
            break;
            
		case countingPrefix:
			GamePresentation.StartCounting();
            GameManager.IsAllClientsConnected = true;
            break;
        case setOwnerPrefix:
			int side;
			// The side is one digit at index 3, and the rest of the message is the view ID text.
			if(message.Length < 4 || !int.TryParse(message.Substring(3, 1), out side)){
				Debug.LogError("Wrong format: " + message);
				break;
			}
			string ownerViewID = message.Substring(4);
			ClientSetOwnerSide(side, ownerViewID);
			break;
			
		case turnPrefix:
			int networkNumber;
			int direction;
			// "01.2-1" gives network number 2 and direction -1, which TurnCar applies as a left
			// turn.
			if(message.Length < 5
				|| !int.TryParse(message.Substring(3, 1), out networkNumber)
				|| !int.TryParse(message.Substring(4), out direction)){
				Debug.LogError("Wrong format: " + message);
				break;
			}
			TurnCar(networkNumber, direction);
			break;
		
		case modifierColliderPrefix:
			int skillForm;
			int indexBox;
			// The skill form is one digit, the box index two digits, then the view ID follows:
			// skill 2 on box 7 arrives as "97.207" plus the ID.
			if(message.Length < 6
				|| !int.TryParse(message.Substring(3, 1), out skillForm)
				|| !int.TryParse(message.Substring(4, 2), out indexBox)
				|| indexBox < 0){
				Debug.LogError("Wrong format: " + message);
				break;
			}
			string networkViewIDString = message.Substring(6);
			SkillForm _skillForm = SkillForm.Normal;
			// Only Drop, Homing and Global pass through; any other value, including integers
			// outside the enum, becomes Normal.
			switch((SkillForm)skillForm){
			case SkillForm.Drop:
				_skillForm = SkillForm.Drop;
				break;
			case SkillForm.Homing:
				_skillForm = SkillForm.Homing;
				break;
			case SkillForm.Global:
				_skillForm = SkillForm.Global; 
				break;
			default:
				_skillForm = SkillForm.Normal;
				break;
			}
			ClientModifierCollision(networkViewIDString, _skillForm, indexBox);
			break;
		}
	}
	
	[RPC]
	void Broadcast(string singleControlMessage) // On client side
    {
		broadcastMessages.Add(singleControlMessage);
	}

	public static void StartCounting()
	{
		// RPCMode.Others keeps the sending peer from receiving its own broadcast.
		staticScript.networkView.RPC("Broadcast", RPCMode.Others, countingPrefix);
	}
	
	public static void SetOwnerSide(int side, NetworkViewID id)
	{
		staticScript.networkView.RPC("Broadcast", RPCMode.Others, setOwnerPrefix + side + id.ToString());
	}
	
	public static void ModifierCollision(NetworkViewID id, SkillForm _skill, int _indexBox)
	{
		// Zero-padding keeps the parser's fixed positions, so the skill value must be one digit
		// and the box index must lie from 0 to 99.
		string info = ((int)_skill)+(string.Format("{0:00}", _indexBox))+id.ToString();
		staticScript.networkView.RPC("Broadcast", RPCMode.Others, modifierColliderPrefix + info);
		Debug.Log(info);
	}
	
	void ClientSetOwnerSide(int side, string networkViewIDString)
	{
		GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
		// Cars are matched by the text of their view ID; the first match wins, and no match
		// changes nothing.
		foreach(GameObject car in cars)
		{
			if(car.networkView == null)
				continue;
			if(car.networkView.viewID.ToString() == networkViewIDString){
				car.GetComponent<Car>().SetOwnerSide(side);
				break;
			}
		}
	}
	
	void TurnCar(int networkNumber, int direction)
	{
		// Only network cars are searched, so a message never turns the local PlayerCar here.
		for(int i = 0; i < GameModel.NetworkCars.Count; i++){
			if(GameModel.NetworkCars[i].networkNumber == networkNumber){
				if(direction == 1){
					GameModel.NetworkCars[i].TurnRight(0f);
				}else if(direction == -1){
					GameModel.NetworkCars[i].TurnLeft(0f);
				}else{
					Debug.LogError("Wrong direction: " + direction);
				}
				break;
			}
		}
	}
	
	void ClientModifierCollision(string networkViewIDString, SkillForm _skillForm, int _indexBox)
	{
		GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
		foreach(GameObject car in cars)
		{
			if(car.networkView == null)
				continue;
			if(car.networkView.viewID.ToString() == networkViewIDString){
				Car carScript = car.GetComponent<Car>();
				carScript.carController.OnHitModifierBox(TrackManager.GetBoxTransform(_indexBox).position);
				carScript.RandomizeSkillForm(_skillForm);
				TrackManager.HideBox(TrackManager.GetBoxGameObject(_indexBox));
				break;
			}
		}
	}
}
