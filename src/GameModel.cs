/*
 * Runs one race match as a scene singleton: Awake stores the instance that every static property
 * reads and writes, and Start, on the host or offline, spawns or repositions the tanks on the
 * track's start points. StartRace then starts their engines and gathers them into AllCars. Each
 * frame, Update adds to the match time and checks the dead and finished lists to decide when the
 * match is over. UpdateRankCars sorts cars by lap, checkpoint and distance and shifts the max
 * speed of non-player cars depending on who leads. EndMatch turns the final order into gold, win
 * counts and saved high scores, and OnSceneLoaded runs the countdown that sets the camera, lap
 * count and map music.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameModel : MonoBehaviour
{
    /// <summary>
    /// Multiplier for the max-speed shift in UpdateRankCars; with StarCurrentMap 2 each shift is 1
    /// * 2 / 3.0f, about 0.667.
    /// </summary>
    private const int maxSpeedBoostCheat = 1;
	/// <summary>
	/// Set in Awake; every static property dereferences it, so reading one before Awake throws,
	/// except the two getters that check for null.
	/// </summary>
	private static GameModel staticScript;

	public Transform cameraObj;
	private NetworkControllerManager networkControllerManager;

	private Car _playerCar;
	// this list contains all cars in this match.
	private List<Car> _allCars = new List<Car>();
	// this list contains all AI cars in this match.
	private List<Car> _AICars = new List<Car>();
	// this list contains all network cars in this match.
	private List<Car> _networkCars = new List<Car>();
	// treepost list to control proximity animation
	private List<Transform> _treePostList = new List<Transform>();
	// order list for rank: first place will be the first item;
	private List<Car> _rankCars = new List<Car>();
	// dead car list
	private List<Car> _deadCars = new List<Car>();

	/// <summary>
	/// Seconds of play, added in Update only while the match has not ended.
	/// </summary>
	private float matchTime;
	// lapNo show the number of laps need to complete
    private int[] lapNosByMap = new int[] {3, 4, 4, 3, 3, 3};
	private int lapNo = 3;
	private bool _hadEndMatch;

	/// <summary>
	/// Final order: index 0 is the winner, as EndMatch and ScoreByCar read it.
	/// </summary>
	private List<Car> resultList = new List<Car>();

	private bool _isGrandPrix;
	private bool _isGrandPrixPlatium;
	public static bool isWinGranPrix = true;
	private bool _isInGameTutorial;

	private bool _isGameStarted;
	private bool _isGameAwarded;
	private bool allCarDied;
	/// <summary>
	/// Copied from GameManager.Difficulty in Awake; it sets the AI upgrade ranges and the size of
	/// the rank-based speed shift.
	/// </summary>
	private int _starCurrentMap;

	#region PROPERTIES
	public static NetworkControllerManager NetworkManager
	{
		get
		{
			return staticScript.networkControllerManager;
		}
		set
		{
			staticScript.networkControllerManager = value;
		}
	}

	public static Transform CameraObj {
		get {
			return staticScript.cameraObj;
		}
		set {
			staticScript.cameraObj = value;
		}
	}

	public static Car PlayerCar {
		get {
			return staticScript._playerCar;
		}
		set {
			staticScript._playerCar = value;
		}
	}

	public static List<Car> AllCars {
		get {
			return staticScript._allCars;
		}
		set {
			staticScript._allCars = value;
		}
	}

	public static List<Car> AICars {
		get {
			return staticScript._AICars;
		}
		set {
			staticScript._AICars = value;
		}
	}

	public static List<Car> NetworkCars
	{
		get
		{
			return staticScript._networkCars;
		}
		set
		{
			staticScript._networkCars = value;
		}
	}

	public static List<Transform> TreePostList {
		get {
			return staticScript._treePostList;
		}
		set {
			staticScript._treePostList = value;
		}
	}

	public static List<Car> RankCars {
		get {
			return staticScript._rankCars;
		}
		set {
			staticScript._rankCars = value;
		}
	}

	public static List<Car> DeadCars {
		get {
			return staticScript._deadCars;
		}
		set {
			staticScript._deadCars = value;
		}
	}

    public static int LapNo {
		get {
			return staticScript.lapNo;
		}
		set {
			staticScript.lapNo = value;
		}
	}

	public static List<Car> ResultCar {
		get {
			return staticScript.resultList;
		}
		set {
			staticScript.resultList = value;
		}
	}

    public static float MatchTime {
		get {
			return staticScript.matchTime;
		}
		set {
			staticScript.matchTime = value;
		}
	}

	public static bool AllCarDied {
		get {
			return staticScript.allCarDied;
		}
		set {
			staticScript.allCarDied = value;
		}
	}

	public static bool HadEndMatch {
		get {
			return staticScript._hadEndMatch;
		}
		set {
			staticScript._hadEndMatch = value;
		}
	}

	// Grand prix
	public static bool IsGrandPrix {
		get {
			return staticScript._isGrandPrix;
		}
		set {
			staticScript._isGrandPrix = value;
		}
	}

	public static bool IsGrandPrixPlatium {
		get {
			return staticScript._isGrandPrixPlatium;
		}
		set {
			staticScript._isGrandPrixPlatium = value;
		}
	}

	public static bool IsInGameTutorial {
		get {
			return staticScript._isInGameTutorial;
		}
		set {
			staticScript._isInGameTutorial = value;
		}
	}

	/// <summary>
	/// In a race test this reports started even when no instance exists; otherwise a missing
	/// instance reads as not started.
	/// </summary>
	public static bool IsGameStarted {
        get {
			if (GameManager.IsInRaceTest) {
				return true;
			}
			if (staticScript == null) {
				return false;
			}
            return staticScript._isGameStarted;
        }
        set {
            staticScript._isGameStarted = value;
        }
    }

    public static bool IsGameAwarded
    {
		get {
			if (staticScript == null) {
				return false;
			}
			return staticScript._isGameAwarded;
		}
		set {
            staticScript._isGameAwarded = value;
        }
    }
	public static int StarCurrentMap {
		get {
			return staticScript._starCurrentMap;
		}
		set {
			staticScript._starCurrentMap = value;
		}
	}

	#endregion

	/// <summary>
	/// Publishes this instance first so the property setters below can run. The tutorial and grand
	/// prix flags are copied only when those managers exist in the scene, and they default to false
	/// otherwise.
	/// </summary>
	void Awake()
	{
		staticScript = this;
		GamePresentation.WasEndGame = false;
		_starCurrentMap = GameManager.Difficulty;

		if (InGameTutorialManager.staticScript != null)
		{
			IsInGameTutorial = InGameTutorialManager.IsInGameTutorial;
        }
		else
		{
			IsInGameTutorial = false;
        }

		if (GrandPrixManager.staticScript != null)
		{
			IsGrandPrix = GrandPrixManager.IsGrandPrix;
		}
		else
		{
			IsGrandPrix = false;
		}
	}

	/// <summary>
	/// Runs as a coroutine. Only the host or an offline game places tanks, and debug mode skips
	/// placement entirely.
	/// </summary>
	private IEnumerator Start()
	{
		MatchTime = 0;

		// Falls back to the object tagged MainCamera when no camera was assigned in the inspector.
		if (!this.cameraObj)
		{
			this.cameraObj = GameObject.FindGameObjectWithTag("MainCamera").transform;
		}
		
		if ((Network.isServer) || (Network.peerType == NetworkPeerType.Disconnected))
		{
			if (!GameManager.IsDebugMode)
			{
				// Only a networked host spawns the shared controller manager through
				// Network.Instantiate; offline play leaves NetworkManager unset.
				if (Network.peerType != NetworkPeerType.Disconnected)
				{
					GameObject networkManager = (GameObject)Network.Instantiate(Resources.Load("Prefabs/NetworkControllerManager"), Vector3.zero, Quaternion.identity, 0);
					NetworkManager = networkManager.GetComponent<NetworkControllerManager>();
				}

				// Polls once per frame until every client is connected, so the tanks are placed
				// only after all peers can receive them.
				while (!GameManager.IsAllClientsConnected)
				{
					yield return new WaitForEndOfFrame();
				}
                if (!_isInGameTutorial)
                {
                    PlaceTanks();
                }
                else
                {
                    PlaceTanksTutorial();
                }
				yield return new WaitForEndOfFrame();
			}
		}

        yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Starts the engines in the order player, network cars, AI cars and appends them to AllCars in
	/// that order. AllCars is not cleared first.
	/// </summary>
	public static void StartRace()
	{
		IsGameAwarded = false;
		IsGameStarted = true;
		PlayerCar.StartEngine();
		AllCars.Add(PlayerCar);
		for (int i = 0; i < NetworkCars.Count; i++)
		{
			NetworkCars[i].StartEngine();
			AllCars.Add(NetworkCars[i]);
		}
		for (int i = 0; i < AICars.Count; i++)
		{
			AICars[i].StartEngine();
			AllCars.Add(AICars[i]);
		}
	}

	#region NETWORK
	
	[RPC]
	void LogTest(string logString)
	{
	}

	#endregion

	#region CAR

	/// <summary>
	/// Places two tanks: side 0 gets tank type 3 on the third start point, and side 1 gets tank
	/// type 1 on the first. CreateTank decides from each side whether it is player- or
	/// AI-controlled.
	/// </summary>
	private void PlaceTanksTutorial()
	{
        Vector3 AIPos = TrackManager.StartPoints[2].position;
        Vector3 AIForward = TrackManager.StartPoints[2].forward;
		Vector3 startTankPos = TrackManager.StartPoints[0].position;
		Vector3 startTankForward = TrackManager.StartPoints[0].forward;
        CreateTank(0, 3, 0, AIPos, AIForward);
        CreateTank(1, 1, 0, startTankPos, startTankForward);
	}

	/// <summary>
	/// Fills five sides. Tagged cars already in the scene are slotted by their owner side and only
	/// moved. Empty slots get new tanks, but only when GameManager.NetworkNumber is 0.
	/// </summary>
	private void PlaceTanks()
	{
        GameObject[] carObjects = new GameObject[5];
        // find existed cars in the map
        GameObject[] existedCars = GameObject.FindGameObjectsWithTag("Car");
        // At most five existing cars are taken; each lands in the slot equal to its controller's
        // ownerSide.
        for (int i = 0; i < Mathf.Min(existedCars.Length, 5); i++)
        {
            Debug.Log(existedCars[i].name + " " + existedCars[i].transform.position);
            int index = existedCars[i].GetComponent<Car>().carController.ownerSide;
            carObjects[index] = existedCars[i];
        }

        int[] tankUpgradeList;
        int[] tankTypeList = GetRandomTankTypeList(out tankUpgradeList);
		// A grand prix replaces the random lineup with the one GrandPrixManager holds.
		if (IsGrandPrix)
		{
			tankTypeList = GrandPrixManager.TankTypeList;
			tankUpgradeList = GrandPrixManager.UpgradeList;
		}
        List<int> StartPointList = new List<int> { 1, 2, 3, 4, 5 };
        for (int i = 0; i < 5; i++)
        {
			int startIndex = i + 1;
            if (IsGrandPrix)
            {
                // LastRanks holds 1-based places that Update writes at the end of a grand prix
                // race, so last race's finishing place becomes this race's start point.
                startIndex = GrandPrixManager.LastRanks[i];
            }
            else
            {
                // Random startIndex
                int randomIndex = UnityEngine.Random.Range(0, StartPointList.Count);
                // Side 0 always takes index 2 of the full list, which is start point 3. For
                // example, the pool {1,2,3,4,5} then becomes {1,2,4,5} for the other sides to draw
                // from without repeats.
                if (i == 0)
                {
                    randomIndex = 2;
                }
                startIndex = StartPointList[randomIndex];
                StartPointList.RemoveAt(randomIndex);
            }
			// Start indices are 1-based, so the StartPoints array is indexed with startIndex - 1.
			Vector3 startTankPos = TrackManager.StartPoints[startIndex-1].position;
			Vector3 startTankForward = TrackManager.StartPoints[startIndex-1].forward;
			if (carObjects[i] == null)
            {
                if (GameManager.NetworkNumber == 0)
                {
                    // Create random cars
                    int tankNumber = tankTypeList[i];
                    CreateTank(i, tankNumber, tankUpgradeList[i], startTankPos, startTankForward);
                }
			}
            else
            {
                carObjects[i].transform.position = startTankPos;
                carObjects[i].transform.forward = startTankForward;
            }
        }
    }

    /// <summary>
    /// Creates the tank.
    /// </summary>
    /// <param name="side">Side.</param>
    /// <param name="tankNumber">Tank number.</param>
    /// <param name="tankUpgrade">Tank upgrade.</param>
    /// <param name="startTankPos">Start tank position.</param>
    /// <param name="startTankForward">Start tank forward.</param>
    private void CreateTank(int side, int tankNumber, int tankUpgrade, Vector3 startTankPos, Vector3 startTankForward)
	{
        GameObject tank = null;
		if (Network.peerType == NetworkPeerType.Disconnected)
        {
            // The prefab name joins the path with two-digit numbers, so tank 3 with upgrade 2
            // loads "Tank0302" under Common.tankPrefabPath.
            tank = (GameObject)GameObject.Instantiate(Resources.Load(string.Format("{0}Tank{1:00}{2:00}", Common.tankPrefabPath, tankNumber, tankUpgrade)), startTankPos, Quaternion.LookRotation(startTankForward));
        }
        else
        {
			tank = (GameObject)Network.Instantiate(Resources.Load(string.Format("{0}Tank{1:00}{2:00}", Common.tankPrefabPath, tankNumber, tankUpgrade)), startTankPos, Quaternion.LookRotation(startTankForward), 0);
		}

        // Sides below NumberOfPlayers get a PlayerController and all higher sides an AIController,
        // both tagged with the same side.
        if (side < GameManager.NumberOfPlayers)
        {
            PlayerController playerController = tank.AddComponent<PlayerController>();
            playerController.ownerSide = side;
        }
        else
        {
            AIController playerController = tank.AddComponent<AIController>();
            playerController.ownerSide = side;
        }

        Car carScript = tank.GetComponent<Car>();
        carScript.SetOwnerSide(side);
        carScript.carType = Common.GetTankName(tankNumber, tankUpgrade);
        // On the host, each car's side is sent with its network view ID so the clients can match
        // the car to its side.
        if (Network.peerType == NetworkPeerType.Server)
        {
            NetworkControllerManager.SetOwnerSide(side, tank.networkView.viewID);
        }
        // Offline there are no peers to sync, so the tank's network view is switched off.
        if (Network.peerType == NetworkPeerType.Disconnected)
        {
            tank.networkView.enabled = false;
        }
        carScript.SetActive();
	}

	/// <summary>
	/// Returns five tank numbers in the range 1 to 5 and, through the out array, one upgrade for
	/// each. Slot 0 is the player's showroom choice plus one, which maps the 0-based selection into
	/// that range. The four AI slots draw without repeats from the four remaining numbers, so each
	/// other tank type appears exactly once in random order.
	/// </summary>
	private int[] GetRandomTankTypeList(out int[] tankUpgradeList)
	{
		int[] tankNumberList = new int[5];
		tankUpgradeList = new int[5];

		// Player set
		tankNumberList[0] = ShowRoomManager.selectedTankNumber + 1;
		tankUpgradeList[0] = ShowRoomManager.selectedTankUpgradeNumber;

		// AI set
		List<int> listChoiceNumber = new List<int>() { 1, 2, 3, 4, 5 };
		listChoiceNumber.Remove(ShowRoomManager.selectedTankNumber + 1);
		for (int i = 1; i < tankNumberList.Length; i++)
		{
			int randomIndex = UnityEngine.Random.Range(0, listChoiceNumber.Count);

			tankNumberList[i] = listChoiceNumber[randomIndex];
			// Unity's integer Random.Range excludes the maximum, so a min of 1 and a max of 3
			// yields 1 or 2.
			tankUpgradeList[i] = UnityEngine.Random.Range(Common.MinUpgradeNumber(tankNumberList[i], _starCurrentMap), Common.MaxUpgradeNumber(tankNumberList[i], _starCurrentMap));

			listChoiceNumber.RemoveAt(randomIndex);
		}
		return tankNumberList;
	}

	#endregion

	/// <summary>
	/// Once the match has ended, only the grand prix rank copy runs each frame. Otherwise the
	/// checks below test the dead and finished counts for five cars and, when one matches, complete
	/// resultList and flag the end.
	/// </summary>
	void Update()
    {
        if (IsGameStarted)
        {
            if (!IsEndMatch())
            {
                matchTime += Time.deltaTime;
            }
            else
            {
                if (IsGrandPrix)
                {
                    for (int i = 0; i < RankCars.Count; i++)
                    {
						// Stores a 1-based place per owner side, and PlaceTanks reads it back as
						// the next race's start point.
						GrandPrixManager.LastRanks[RankCars[i].carController.ownerSide] = i + 1;
                    }
                }
				return;
            }

            // All four opponents are dead while the player lives. Walking DeadCars from the end
            // puts the most recently added dead car first among the appended results.
            if ((DeadCars.Count == 4) && !DeadCars.Contains(PlayerCar))
            {
                allCarDied = true;
                PlayerCar.FinishMatch();
				for (int i = DeadCars.Count - 1; i >= 0; i--)
                {
                    resultList.Add(DeadCars[i]);
                }                
            }

            // Every opponent has either finished or died and the player has done neither, so the
            // player is finished automatically.
            if (((resultList.Count + DeadCars.Count) == 4) && (!DeadCars.Contains(PlayerCar) && (!resultList.Contains(PlayerCar))))
            {
                HadEndMatch = true;
                PlayerCar.FinishMatch(); //auto end race match for AI
                for (int i = DeadCars.Count - 1; i >= 0; i--)
                {
                    resultList.Add(DeadCars[i]);
                }
            }

            // The player is dead and one opponent remains in the AI and network lists; those are
            // ranked ahead of the dead cars.
            if (((AICars.Count + NetworkCars.Count == 1) && DeadCars.Contains(PlayerCar)))
            {
                ResultCar.AddRange(AICars);
                ResultCar.AddRange(NetworkCars);
                for (int i = DeadCars.Count - 1; i >= 0; i--)
                {
                    resultList.Add(DeadCars[i]);
                }
                HadEndMatch = true;
            }
            else
            {
                if ((AICars.Count + NetworkCars.Count == 0) && DeadCars.Contains(PlayerCar))
                {
					for (int i = DeadCars.Count - 1; i >= 0; i--)
                    {
                        resultList.Add(DeadCars[i]);
                    }
                    HadEndMatch = true;
                }
            }

            // Counts network cars as settled. Dead cars already in the results are skipped here so
            // they are not listed twice.
            if (((resultList.Count + DeadCars.Count + NetworkCars.Count) == 5))
            {
				for (int i = DeadCars.Count - 1; i >= 0; i--)
                {
		           if (!resultList.Contains(DeadCars[i]))
			       {
				        resultList.Add(DeadCars[i]);
			       }
                }
                HadEndMatch = true;
            } 
        }
    }

    /// <summary>
    /// Puts the camera 2 units above the given point.
    /// </summary>
    public static void ResetCamera(Vector3 pos)
    {
        CameraObj.transform.position = pos + Vector3.up * 2f;
    }

	/// <summary>
	/// Calls OnInvoked before OnCast on the same skill.
	/// </summary>
	public static void Invoke(Skill skill)
	{
		skill.OnInvoked();
		CastSkill(skill);
	}

	public static void CastSkill(Skill skill)
	{
		skill.OnCast();
	}

	/// <summary>
	/// The first call seeds the list with player, AI and network cars. Each call then re-sorts it
	/// and writes each car's 0-based place to currentRank.
	/// </summary>
	public static void UpdateRankCars()
	{
		bool firstTime = false;
		if (RankCars.Count == 0)
		{
			RankCars.Add(PlayerCar);
			RankCars.AddRange(AICars);
			RankCars.AddRange(NetworkCars);
			firstTime = true;
		}

		Car previouscar1 = RankCars[0];
		RankCars.Sort(SortRankList);
        // On the first sort every non-player car except the leader gains the speed shift.
        // Afterwards, when the lead changes, the old leader gains it and the new leader loses it,
        // so a non-player leader drives without it.
        if (firstTime) {
			for (int i = 1; i<RankCars.Count; i++) {
				if (RankCars[i] != PlayerCar)
					RankCars[i].ModifierMaxSpeed += maxSpeedBoostCheat * StarCurrentMap / 3.0f;
			}	
		} else {
			if (RankCars[0] != previouscar1)
			{
				if (previouscar1 != PlayerCar)
					previouscar1.ModifierMaxSpeed += maxSpeedBoostCheat* StarCurrentMap / 3.0f;
				if (RankCars[0] != PlayerCar)
					RankCars[0].ModifierMaxSpeed -= maxSpeedBoostCheat* StarCurrentMap / 3.0f;
			}
		}
		for (int i = 0; i < RankCars.Count; i++)
        {
			RankCars[i].currentRank = i;
        }
	}

	/// <summary>
	/// Comparison for List.Sort, where a negative result ranks the first car ahead. Living cars
	/// come before dead ones, then the higher lap wins, then a car with no checkpoint goes behind,
	/// then the higher official checkpoint index wins.
	/// </summary>
	private static int SortRankList(Car _car1, Car _car2)
    {
		if (!_car1.IsDied && _car2.IsDied) return -1;
        if (_car1.IsDied && !_car2.IsDied) return 1;
        if (_car1.IsDied && _car2.IsDied) return 0;

		if (_car1.Lap > _car2.Lap) return -1;
        if (_car1.Lap < _car2.Lap) return 1;

        if (_car1.CheckPointTranform == null) return 1;
        if (_car2.CheckPointTranform == null) return -1;
        // compare CheckPointTranform.OfficialIndex (official waypoint)
        if (_car1.CheckPointTranform.OfficialIndex > _car2.CheckPointTranform.OfficialIndex) return -1;
        if (_car1.CheckPointTranform.OfficialIndex < _car2.CheckPointTranform.OfficialIndex) return 1;
        // same offical waypoint, check index
        if (_car1.CheckPointTranform.isShortcutCheckPoint && !_car2.CheckPointTranform.isShortcutCheckPoint) return -1;        
        if (!_car1.CheckPointTranform.isShortcutCheckPoint && _car2.CheckPointTranform.isShortcutCheckPoint) return 1;
        if (_car1.CheckPointTranform.isShortcutCheckPoint && _car2.CheckPointTranform.isShortcutCheckPoint && _car1.CheckPointTranform.index != _car2.CheckPointTranform.index)
            return (int)Mathf.Sign(_car2.CheckPointTranform.index - _car1.CheckPointTranform.index); // from big to small
        // same offical waypoint in the same road, compare distance
        if ((_car1.carTransform.position - _car1.CheckPointTranform.myTranform.position).sqrMagnitude >
            (_car2.carTransform.position - _car2.CheckPointTranform.myTranform.position).sqrMagnitude) return -1;
        return 1;
    }

    /// <summary>
    /// Ranks only the living cars and returns the one a place ahead. The leader wraps around to the
    /// last living car.
    /// </summary>
    public static Car GetAheadCar(Car currentCar)
    {
        List<Car> finalRank = new List<Car>(RankCars);
        for (int i = 0; i < DeadCars.Count; i++)
        {
            finalRank.Remove(DeadCars[i]);
        }
        int currentIndex = finalRank.IndexOf(currentCar);

        int nextIndex = currentIndex - 1;
        if (nextIndex == -1)
        {
            nextIndex = finalRank.Count - 1;
        }

        return finalRank[nextIndex];
    }

    /// <summary>
    /// Gets the score by car.
    /// </summary>
    /// <returns>1000 points per car finishing behind, minus the finish time.</returns>
    /// <param name="carScript">Car script.</param>
    public static int ScoreByCar(Car carScript)
    {
        return (staticScript.resultList.Count - staticScript.resultList.IndexOf(carScript) - 1) * 1000 - carScript.FinishTime;
    }

    /// <summary>
    /// Needs the player in ResultCar, because the player's place indexes GoldWinBonus.
    /// </summary>
    public static void EndMatch()
    {
		Logs.LogFinishMap(GameManager.CurrentMapID);
        if (IsGrandPrix)
        {
            GrandPrixManager.SetCurrentTrackRanking();
        }
		// Gold is the place bonus plus gold collected in the race, and it is added to both Gold
		// and ForCheckGold.
		int gold = Common.GoldWinBonus[ResultCar.IndexOf(PlayerCar)] + PlayerCar.carGoldCollec;
		GameManager.Gold += gold;
		GameManager.ForCheckGold += gold;
		TransactionLog.AddAction(TransactionAction.EndMatch, gold);
        Debug.Log("GameManager.Gold: " + GameManager.Gold + "---GameManager.ForCheckGold: " + GameManager.ForCheckGold);

        // Only a win counts toward a map: scenes 4 to 9 map to WinNumberOfMaps slots 0 to 5.
        if (ResultCar[0] == PlayerCar)
        {
            switch (GameManager.CurrentSceneIndex)
            {
                case 4:
                    GameManager.WinNumberOfMaps[0] += 1;
                    break;
                case 5:
                    GameManager.WinNumberOfMaps[1] += 1;
                    break;
                case 6:
                    GameManager.WinNumberOfMaps[2] += 1;
                    break;
                case 7:
                    GameManager.WinNumberOfMaps[3] += 1;
                    break;
                case 8:
                    GameManager.WinNumberOfMaps[4] += 1;
                    break;
                case 9:
                    GameManager.WinNumberOfMaps[5] += 1;
                    break;
                default:
                    break;
            }
        }

        // Counts every completed match for the player's car type, whatever the place.
        if (GameManager.WinnerCarsInfo.ContainsKey(PlayerCar.carType))
        {
            GameManager.WinnerCarsInfo[PlayerCar.carType] = GameManager.WinnerCarsInfo[PlayerCar.carType] + 1;
        }
        else
        {
            GameManager.WinnerCarsInfo.Add(PlayerCar.carType, 1);
        }

        PlayerData.SaveProfile(GameManager.ProfileID);

        // Records one name and score pair per result car, using ScoreByCar.
        for (int i = 0; i < ResultCar.Count; i++)
        {
            GameManager.HighscoreByAllUsers.Add(new KeyValuePair<string, int>(ResultCar[i].carName, ScoreByCar(ResultCar[i])));
        }

        // Saves high scores only for scenes 4 to 8, as maps 1 to 5.
        switch (GameManager.CurrentSceneIndex)
        {
            case 4:
                PlayerData.SaveHighscoreByMap(1);
                break;
            case 5:
                PlayerData.SaveHighscoreByMap(2);
                break;
            case 6:
                PlayerData.SaveHighscoreByMap(3);
                break;
            case 7:
                PlayerData.SaveHighscoreByMap(4);
                break;
            case 8:
                PlayerData.SaveHighscoreByMap(5);
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// The match counts as over once either the all-opponents-dead flag or the end flag is set.
	/// </summary>
	public static bool IsEndMatch()
	{
		if (AllCarDied)
		{
			return true;
		}
		if (HadEndMatch)
		{
			return true;
		}
		return false;
	}

    public static void OnSceneLoaded()
    {
        staticScript.StartCoroutine(staticScript.LaunchCounting());
    }

    /// <summary>
    /// Scene 6 plays a one-shot intro and starts the looping theme after the intro's clip length;
    /// scene 7 starts two looping tracks together. Only the looping tracks are kept in
    /// mapThemeSoundObjs.
    /// </summary>
    private IEnumerator PlayMapThemeSound(float delay)
    {
		yield return new WaitForSeconds(delay);
        switch (GameManager.CurrentSceneIndex)
        {
            case 4:
                GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map1, 0, "Map1_Theme", true));
                break;
            case 5:
                GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map2, 0, "Map2_Theme", true));
                break;
            case 6:
                SoundManager.PlayBGM(SoundClipEnum.map3_intro, 0, "map3_intro", false);
                GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map3, SoundManager.GetClipLength(SoundClipEnum.map3_intro), "Map3_Theme", true));
                break;
            case 7:
                GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map4, 0, "Map4_Theme", true));
                GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map4_2, 0, "Map4_2_Theme", true));
                break;
            case 8:
                GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map5, 0, "Map5_Theme", true));
                break;
            case 9:
                GameManager.mapThemeSoundObjs.Add(SoundManager.PlayBGM(SoundClipEnum.map6, 0, "Map6_Theme", true));
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Timeline from the start of the countdown: at 0.5 s the theme coroutine starts and plays
	/// after a further 5 s, at 5.5 s the camera moves to the player, and at 8 s it follows the
	/// player, the lap count is set and the previous match's display data is reset.
	/// </summary>
	private IEnumerator LaunchCounting()
    {
        GamePresentation.StartCounting();
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(PlayMapThemeSound(5f));
        yield return new WaitForSeconds(5.0f);
        CameraControl.DisableSlideCamera();
        CameraControl.MoveToTarget(PlayerCar.carTransform);
        yield return new WaitForSeconds(2.5f);
        CameraControl.DisableSlideCamera();
        CameraControl.SetFollowTransform(PlayerCar.carTransform);
        LapNo = lapNosByMap[GameManager.CurrentMapID];
		GamePresentation.ResetDataOfPrevMatch();
    }

	/// <summary>
	/// A time scale of 0 freezes scaled time, so coroutines that wait with WaitForSeconds stop
	/// advancing until the time scale is restored.
	/// </summary>
	public static void StartTutorial()
	{
		Time.timeScale = 0;
		GamePresentation.HasDrawTutorial = true;
	}
}
