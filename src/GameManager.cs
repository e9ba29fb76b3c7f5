using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameManager : MonoBehaviour {

	private static GameManager staticScript;
	
	/// <summary>
	/// The skin.
	/// </summary>
	public GUISkin skin;
	
	public static GUISkin Skin {
		get { return staticScript.skin;}
	}

	public bool isDebugMode = true;
	
	public int currentVersion = 102;
    public string androidSubVersion = "1.4.2";
	public static List<GameObject> mapThemeSoundObjs = new List<GameObject>();
	public bool isInRaceTest = false ;

	//eNCRYPTION
	private EncryptedData encryptor;
	
	public static bool isFakePurchase = false;
	
	//IN GAME DATA
	/// <summary>
	/// The difficulty.
	/// </summary>
	private int difficulty;
	public static int Difficulty {
		get { return staticScript.difficulty;}
		set { staticScript.difficulty = value;}
	}
	
	public static GameManager StaticSript {
		get { return GameManager.staticScript;}
		set { GameManager.staticScript = value;}
	}
	
	public static bool IsDebugMode {
		get { return staticScript.isDebugMode;}
		set { staticScript.isDebugMode = value;}
	}
	
	public static bool IsInRaceTest{
		get { return staticScript.isInRaceTest; }
	}
	
	public static int CurrentVersion {
		get { return staticScript.currentVersion;}
	}
	
	public static string SubVersion {
		get { return staticScript.androidSubVersion;}
	}
	

	
	private int currentSceneIndex;
	public static int CurrentSceneIndex {
		get { return staticScript.currentSceneIndex;}
		set { staticScript.currentSceneIndex = value;}
	}
		
	private bool isShopping;
	public static bool IsShopping {
		get { return staticScript.isShopping;}
		set { staticScript.isShopping = value;}
	}
	
	public static int CurrentMapID {
		get { return staticScript._currentMapID;}
		set { staticScript._currentMapID = value;}
	}
	private int _currentMapID = 1;
	
	public static int ListMapDifficulty {
		get { return staticScript._listMapDifficulty;}
		set { staticScript._listMapDifficulty = value;}
	}
	private int _listMapDifficulty;
	
	private AsyncOperation loadAsyncOperation;
	
	private bool isLoadingLevel;
	public static bool IsLoadingLevel {
		get { return staticScript.isLoadingLevel;}
	}

	
	private bool isFullScreenLoading;
	
	private bool isTouchSceneLevel = true;
	
	/// <summary>
	/// The _network number.
	/// </summary>
	private int _networkNumber;
	public static int NetworkNumber {
		get { return staticScript._networkNumber;}
		set { staticScript._networkNumber = value;}
	}
	
	/// <summary>
	/// The number of players.
	/// </summary>
	int _numberOfPlayers = 1;
	public static int NumberOfPlayers {
		get { return staticScript._numberOfPlayers;}
		set { staticScript._numberOfPlayers = value;}
	}
	
	//NETWORK STUFF
	private List<int> loadingClients = new List<int>();
	private List<int> creatingGameObject = new List<int>();

	/// <summary>
	/// The _profile I.
	/// </summary>
	private string _profileID = string.Empty;
	public static string ProfileID {
		get { 
			return staticScript._profileID;
		}
		set { 
			Debug.Log("_profileID: " + value);
			staticScript._profileID = value;
		}	
	}
	
	/// <summary>
	/// The _check gold.
	/// </summary>
	private int _checkGold = 29;
	/// <summary>
	/// The _gold.
	/// </summary>
	private int _gold;
	public static int Gold {
		// Gold and Screws live in the encryptor under fixed keys 847 and 853 rather than in the
		// plain _gold and _screws fields.
		get {return staticScript.encryptor.GetInt(847);}
		set { staticScript.encryptor.SetInt(847,value);}
	}
		
	/// <summary>
	/// Kept beside Gold as a second copy shifted by 29; the stored field is value+29, so setting
	/// 100 stores 129 and reading gives 100 back. Every change to Gold is paired with the same
	/// change here.
	/// </summary>
	public static int ForCheckGold {
		get {return staticScript._checkGold-29;}
		set { staticScript._checkGold = value+29;}
	} 
	
	/// <summary>
	/// The _unlocked tanks.
	/// </summary>
	private List<int> _unlockedTanks = new List<int>();
	public static List<int> UnlockedTanks {
		get{ return staticScript._unlockedTanks;}
		set { staticScript._unlockedTanks = value;}
	}
	
	private int[] numberOfMapDodgeSuccess;
	public static int[] NumberOfMapDodgeSuccess {
		get {return staticScript.numberOfMapDodgeSuccess;}
		set { staticScript.numberOfMapDodgeSuccess = value;}
	}
	
	/// <summary>
	/// The number dod success sequence.
	/// </summary>
	private int numberDodSuccessSequence;
	public static int NumberDodSuccessSequence {
		get {return staticScript.numberDodSuccessSequence;}
		set { staticScript.numberDodSuccessSequence = value;}
	}
	
	/// <summary>
	/// The is use archiement nitro.
	/// </summary>
	private bool isUseArchiementNitro;
	public static bool IsUseArchiementNitro {
		get {return staticScript.isUseArchiementNitro;}
		set {staticScript.isUseArchiementNitro = value;}
	}
	
	/// <summary>
	/// The was view tutorial.
	/// </summary>
	private bool wasViewTutorial;
	
	/// <summary>
	/// The distance cover index.
	/// </summary>
	private float distanceCoverIndex = 0f;
	
	/// <summary>
	/// The max number of upgrade.
	/// </summary>
	private int maxNumberOfUpgrade = 5;
	
	/// <summary>
	/// The type controller.
	/// </summary>
	private int typeController;

	
	/// <summary>
	/// The _current weapon for tanks.
	/// </summary>
	private int[] _currentWeaponForTanks = new int[Common.tankNames.Length];
	public static int[] CurrentWeaponForTanks {
		get{ return staticScript._currentWeaponForTanks;}
		set { staticScript._currentWeaponForTanks = value;}
	}
	
		
	/// <summary>
	/// The _unlocked weapon for tanks.
	/// </summary>
	private int[] _unlockedWeaponForTanks = new int[Common.tankNames.Length];
	public static int[] UnlockedWeaponForTanks {
		get { return staticScript._unlockedWeaponForTanks;}
		set { staticScript._unlockedWeaponForTanks = value; }
	}
	
	/// <summary>
	/// The _trial weapon for tanks.
	/// </summary>
	private int[] _trialWeaponForTanks = new int[Common.tankNames.Length];
	public static int[] TrialWeaponForTanks {
		get { return GameManager.staticScript._trialWeaponForTanks;}
		set { GameManager.staticScript._trialWeaponForTanks=value; }
	}
	
	/// <summary>
	/// The _used trial weapon for tanks.
	/// </summary>
	private int[] _usedTrialWeaponForTanks = new int[Common.tankNames.Length];
	public static int[] UsedTrialWeaponForTanks {
		get { return GameManager.staticScript._usedTrialWeaponForTanks;}
		set { GameManager.staticScript._usedTrialWeaponForTanks=value;}
	}
	
	/// <summary>
	/// The _highscore each stages.
	/// </summary>
	private List<int[]> _highscoreEachStages = new List<int[]>();
	public static List<int[]> HighscoreEachStages {
		get { return GameManager.staticScript._highscoreEachStages;}
		set { GameManager.staticScript._highscoreEachStages=value;}
	}
	
	/// <summary>
	/// The winner cars info.
	/// </summary>
	private Dictionary<string, int> winnerCarsInfo = new Dictionary<string, int>();
	public static Dictionary<string, int> WinnerCarsInfo {
		get { return GameManager.staticScript.winnerCarsInfo;}
		set { GameManager.staticScript.winnerCarsInfo=value;}
	}
	

	
	public static bool WasViewTutorial {
		get {return staticScript.wasViewTutorial;}
		set {staticScript.wasViewTutorial = value;}
	}
	
	public static float DistanceCoverIndex {
		get {return staticScript.distanceCoverIndex;}
		set {staticScript.distanceCoverIndex = value;}
	}
	
	public static int TypeController {
		get {return staticScript.typeController;}
		set {staticScript.typeController = value;}
	}
	
	/// <summary>
	/// The star number for maps.
	/// </summary>
	private int[] starNumberForMaps = new int[8];
	public static int[] StarNumberForMaps {
		get { return staticScript.starNumberForMaps;}
		set { staticScript.starNumberForMaps = value;}
	}
	
	/// <summary>
	/// The _current map star.
	/// </summary>
	private int _currentMapStar;
	public static int CurrentMapStar {
		get { return GameManager.staticScript._currentMapStar;}
		set { GameManager.staticScript._currentMapStar=value;}
	}
	
	/// <summary>
	/// The description achievement text.
	/// </summary>
	public TextAsset descriptionAchievementText;
	
	public static TextAsset DescriptionAchievementText {
		get { return GameManager.staticScript.descriptionAchievementText;}
		set { GameManager.staticScript.descriptionAchievementText=value;}
	}

	/// <summary>
	/// The _highscore by all users.
	/// </summary>
	private List<KeyValuePair<string,int>> _highscoreByAllUsers = new List<KeyValuePair<string,int>>();
	public static List<KeyValuePair<string,int>> HighscoreByAllUsers {
		get { return staticScript._highscoreByAllUsers;}
		set { staticScript._highscoreByAllUsers=value;}
	}
	
	/// <summary>
	/// The win number of maps.
	/// </summary>
	private int[] winNumberOfMaps = new int[8];
	public static int[] WinNumberOfMaps {
		get{ return staticScript.winNumberOfMaps;}
		set { staticScript.winNumberOfMaps = value;}
	}
	
	/// <summary>
	/// The dodge drop time.
	/// </summary>
	private int dodgeDropTime;
	public static int DodgeDropTime {
		get {return staticScript.dodgeDropTime;}
		set {staticScript.dodgeDropTime = value;}
	}
	
	/// <summary>
	/// The normal kill time.
	/// </summary>
	private int normalKillTime;
	public static int NormalKillTime {
		get {return staticScript.normalKillTime;}
		set {staticScript.normalKillTime = value;}
	}
	
	/// <summary>
	/// The drop kill time.
	/// </summary>
	private int dropKillTime;
	public static int DropKillTime {
		get {return staticScript.dropKillTime;}
		set {staticScript.dropKillTime = value;}
	}
	
	/// <summary>
	/// The homing kill time.
	/// </summary>
	private int homingKillTime;
	public static int HomingKillTime {
		get {return staticScript.homingKillTime;}
		set {staticScript.homingKillTime = value;}
	}
	
	/// <summary>
	/// The global kill time.
	/// </summary>
	private int globalKillTime;
	public static int GlobalKillTime {
		get {return staticScript.globalKillTime;}
		set {staticScript.globalKillTime = value;}
	}
	
	/// <summary>
	/// The gun kill time.
	/// </summary>
	private int gunKillTime;
	public static int GunKillTime {
		get {return staticScript.gunKillTime;}
		set {staticScript.gunKillTime = value;}
	}
	
	/// <summary>
	/// The dot tex.
	/// </summary>
	public Texture loadingTex,dotTex;
	
	/// <summary>
	/// The fullscreanloading texuture.
	/// </summary>
	public Texture fullScreenLoadingBGTex,fullScreenLoadingBorderTex,fullScreenLoadingBarTex;
	
	/// <summary>
	/// The dot time.
	/// </summary>
	private int dotTime = 0;
	
	/// <summary>
	/// The draw dot time.
	/// </summary>
	private float drawDotTime = 0.1f;
	
	/// <summary>
	/// Statuses.
	/// </summary>
	public Rect loadingStatusRect,loadingStatus2Rect;
	private Rect fullScreenLoadingRect,fullScreenLoadingBorderRect;
	private Rect[] fullScreenLoadingBarRects;
	
	private bool _isAllClientsConnected;
	public static bool IsAllClientsConnected {
		// Counts as connected while offline, so single-player code that waits on this flag never
		// blocks.
		get {return staticScript._isAllClientsConnected || Network.peerType==NetworkPeerType.Disconnected;}
		set { staticScript._isAllClientsConnected = value;}
	}
	
	/// <summary>
	/// The _is all game model created.
	/// </summary>
	bool _isAllGameModelCreated;
	
	/// <summary>
	/// The ingame scene indexes.
	/// </summary>
	private int[] ingameSceneIndexes;
	
	/// <summary>
	/// The _screws.
	/// </summary>
	private int _screws;
	public static int Screws {
		get {return staticScript.encryptor.GetInt (853);}
		set { staticScript.encryptor.SetInt (853,value);}
	}
	
	/// <summary>
	/// The _is requesting product.
	/// </summary>
	private bool _isRequestingProduct;
	public static bool IsRequestingProduct {
		get { return GameManager.staticScript._isRequestingProduct;}
		set { GameManager.staticScript._isRequestingProduct=value;}
	}

	/// <summary>
	/// The _purchase done.
	/// </summary>
	private bool _purchaseDone;
	public static bool PurchaseDone {
		get { return GameManager.staticScript._purchaseDone;}
		set { GameManager.staticScript._purchaseDone=value;}
	}
	
	/// <summary>
	/// The _last purchase amount.
	/// </summary>
	private int _lastPurchaseAmount;
	public static int LastPurchaseAmount {
		get { return GameManager.staticScript._lastPurchaseAmount;}
		set { GameManager.staticScript._lastPurchaseAmount=value;}
	}

	bool canMakePayments;
	public static bool CanMakePayment {
		get { return GameManager.staticScript.canMakePayments; }
		set { GameManager.staticScript.canMakePayments = value; }
	}

	

	/// <summary>
	/// The current chartboost pos.
	/// </summary>
	int currentChartboostPos;
	
	/// <summary>
	/// The is chartboost interstitial cached.
	/// </summary>
	bool isChartboostInterstitialCached;
	
	/// <summary>
	/// The _is reward ads available.
	/// </summary>
	private bool _isRewardAdsAvailable = false;
	public static bool IsRewardAdsAvailable {
		get { return GameManager.staticScript._isRewardAdsAvailable; }
		set { GameManager.staticScript._isRewardAdsAvailable = value; }
	}
	
	/// <summary>
	/// The _is checking reward.
	/// </summary>
	private bool _isCheckingReward = false;
	public static bool IsCheckingReward {
		get{ return GameManager.staticScript._isCheckingReward; }
		set { GameManager.staticScript._isCheckingReward = value; }
	}
	
	/// <summary>
	/// The is tapjoy connected.
	/// </summary>
	private bool isTapjoyConnected;
	public static bool IsTapjoyConnected {
		get { return staticScript.isTapjoyConnected; }
	}
	
	/// <summary>
	/// The tapjoy conenct countdown.
	/// </summary>
	private float tapjoyConenctCountdown;
	
	/// <summary>
	/// The next fetch tapjoy countdown.
	/// </summary>
	private float nextFetchTapjoyCountdown = 60f;
	/// <summary>
	/// The no ad display count.
	/// </summary>
	float noAdDisplayCount = 0;
	/// <summary>
	/// The tryper ads.
	/// </summary>
	float tryPerAds = 1f;
	bool checkedUseWebview = false;
	public static bool CheckedUseWebView {
		get {return staticScript.checkedUseWebview; }
		set {staticScript.checkedUseWebview = value; }
	}
	private bool _isAdEnabled = true;
	public static bool IsAdEnabled {
		get {return staticScript._isAdEnabled;}
		set {staticScript._isAdEnabled = value;}
	}
		
	//Adcolony
	private bool _isAdColonyPlaying = false;
	public static bool IsAdColonyPlaying {
		get { return staticScript._isAdColonyPlaying; }
		set { staticScript._isAdColonyPlaying = value; }
	}
	
	private bool _isAdColonyInited;
	public static bool IsAdColonyInited {
		get { 
			return staticScript._isAdColonyInited;
		}
		set { staticScript._isAdColonyInited = value;}
	}
	
	//CHEAT PREVENTION
	bool _isContinueVerify = false;
	public static bool IsContinueVerify {
		get { return GameManager.staticScript._isContinueVerify;}
		set { GameManager.staticScript._isContinueVerify=value;}
	}

	/// <summary>
	/// The IP text.
	/// </summary>
	public TextAsset vnIPText;
	
	
	//AWAKE
	void Awake()
	{
		Debug.Log("id = " + SystemInfo.deviceUniqueIdentifier);

		WWW testWWW = new WWW("http://google.com");
		
		currentSceneIndex = 0;
		encryptor = new EncryptedData();
		
		mapThemeSoundObjs.Clear();
		// Every static property reads through this instance, so none may be used before this Awake
		// has run.
		staticScript=this;
		DontDestroyOnLoad(gameObject);
		
		ingameSceneIndexes = new int[6];
		ingameSceneIndexes[0] = 4;
		ingameSceneIndexes[1] = 5;
		ingameSceneIndexes[2] = 6;
		ingameSceneIndexes[3] = 7;
		ingameSceneIndexes[4] = 8;
		ingameSceneIndexes[5] = 9;
		
		numberOfMapDodgeSuccess = new int[7];
		for(int i=0; i<numberOfMapDodgeSuccess.Length; ++i) {
			numberOfMapDodgeSuccess[i] = 0;
		}
					
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Stays true until OnProductListReceived clears it.
		_isRequestingProduct = true;
		
		CheckInternetConnection();
		if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
		}
		else if(Application.platform==RuntimePlatform.Android)
		{
			// API level 14 and above gets the high quality level and a far plane of 300; older
			// devices get level 0 and 200.
			if(Utility.GetAPILevel(SystemInfo.operatingSystem)>=14)
			{
				Application.targetFrameRate = 60;
				QualitySettings.SetQualityLevel(5);
				CameraControl.ChildCamera.camera.far = 300;
			}else
			{
				QualitySettings.SetQualityLevel(0);
				CameraControl.ChildCamera.camera.far = 200;
				Application.targetFrameRate = 60;
			}
			GoogleIAB.setAutoVerifySignatures(true);
			GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
			canMakePayments = true;
		}
		else if(Application.platform != RuntimePlatform.WindowsEditor)
		{
			QualitySettings.SetQualityLevel(0);
			Application.targetFrameRate = 60;
		
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	IEnumerator Start()
	{
		InitRects();
		int adEnabledInt = EncryptedPlayerPrefs.GetInt("AdDisabled");
		if(adEnabledInt>0)
		{
			IsAdEnabled = false;
		}
		// Ads start 5 seconds after Start, and AdColony waits a further 10 seconds on top.
		yield return new WaitForSeconds(5f);
		InitAds();
		
		if(!PlayerPrefs.HasKey("ShowTutorial")){
			PlayerPrefs.SetInt("ShowTutorial",1);
		}
		if(!PlayerPrefs.HasKey("TypeController")){
			typeController = 2;
		}else{
			typeController = PlayerPrefs.GetInt("TypeController");
		}
		
		// Purchases saved locally but not yet sent are sent again on launch.
		string boughtString = PlayerData.GetUnCommitedUpgrade();
		if(!string.IsNullOrEmpty(boughtString)){
			PHPHandler.CommitBuy(boughtString);
		}
		
		string productTransactionString = PlayerData.GetUnCommitedProducts();
		if(!string.IsNullOrEmpty(productTransactionString)){
			PHPHandler.CommitRealMoneyTransaction(productTransactionString, EncryptedPlayerPrefs.GetInt("IsFake"));
		}
		
		InitMasterServer();
	}
	
	/// <summary>
	/// Inits the ads.
	/// </summary>
	void InitAds()
	{
		if(IsAdEnabled)
		{
			Debug.Log("Try to cache chartboost");
			ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID","YOUR_CHARTBOOST_APP_SIGNATURE");
			ChartBoostAndroid.onStart();
			ChartBoostAndroid.cacheInterstitial();
		}
		FlurryAndroid.addUserCookie("unityid",SystemInfo.deviceUniqueIdentifier);
		FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY",false,false,false);
		FlurryAndroid.setLogEnabled(true);
		
		InitAdColony();
		InitTapjoy();
		FetchTapjoyAds();
		AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
		AdMobAndroid.setTestDevices(new string[]{"YOUR_TEST_DEVICE_ID"});
	}
	
	/// <summary>
	/// Inits the adcolony.
	/// </summary>
	void InitAdColony()
	{
		StartCoroutine(IEInitAdColony(10f));
	}
	
	IEnumerator IEInitAdColony(float delay)
	{
		yield return new WaitForSeconds(delay);
		Debug.Log("Init AdColony");
		AdColony.OnVideoFinished = OnAdColonyVideoFinished;
		AdColony.OnV4VCResult = OnAdColonyOnV4VCResult;
		AdColony.SetCustomID(SystemInfo.deviceUniqueIdentifier);
		if(Application.platform==RuntimePlatform.IPhonePlayer){
			AdColony.Configure("version:1.0,store:google","YOUR_ADCOLONY_IOS_APP_ID",new string[]{ "YOUR_ADCOLONY_IOS_ZONE_ID" });
		}else if(Application.platform==RuntimePlatform.Android){
			AdColony.Configure("version:1.0,store:google","YOUR_ADCOLONY_ANDROID_APP_ID",new string[]{ "YOUR_ADCOLONY_ANDROID_ZONE_ID" });
		}
		IsAdColonyInited = true;
	}
	
	/// <summary>
	/// Inits the tapjoy.
	/// </summary>
	void InitTapjoy()
	{
		if(Application.platform==RuntimePlatform.Android){
			AndroidJNI.AttachCurrentThread();
		}
		
		TapjoyPlugin.SetCallbackHandler(name);
		TapjoyConnect();
	}
	
	void TapjoyConnect()
	{
		if(Application.platform==RuntimePlatform.Android){
			TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_ANDROID_APP_ID","YOUR_TAPJOY_ANDROID_SECRET_KEY");
			TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
		}else if(Application.platform==RuntimePlatform.IPhonePlayer){
			Dictionary<string, string> ht = new Dictionary<string, string>();
			ht.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
			TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_IOS_APP_ID","YOUR_TAPJOY_IOS_SECRET_KEY",ht);
			TapjoyPlugin.SetUserID(SystemInfo.deviceUniqueIdentifier);
		}
		
		Debug.Log("Trying to connect tapjoy");
	}
	
	/// <summary>
	/// Inits the rects.
	/// </summary>
	void InitRects()
	{
		loadingStatusRect = new Rect(Screen.width*0.2f,Screen.height*0.4f,Screen.width*0.6f,Screen.height*0.2f);
		loadingStatus2Rect = new Rect(Screen.width*0.2f,Screen.height*0.77f,Screen.width*0.6f,Screen.height*0.2f);
		
		//fullscreen
		fullScreenLoadingRect = new Rect(0,0,Screen.width,Screen.width*3/4f);
		
		
		//loading bar pos
		float backgroundWidth = Screen.height-Screen.width*430/800f;
		float loadingbarWidth = Screen.width*0.6f;
		// The bar art is 482 by 30 pixels, so height and segment offsets are scaled from 482; at a
		// 480-pixel bar the step between segments is 480*45/482, about 44.8.
		float loadingbarHeight = loadingbarWidth*30/482;
		
		float loadingbarX = (Screen.width-loadingbarWidth)/2;
		float loadingbarY = Screen.height-(backgroundWidth-loadingbarHeight)/2-loadingbarHeight;
		
		fullScreenLoadingBorderRect = new Rect(loadingbarX,loadingbarY,loadingbarWidth,loadingbarHeight);
		
		fullScreenLoadingBarRects = new Rect[10];
		
		//loadings bar 
		float loadingBarX = loadingbarWidth*10/482f;
		float loadingBarSeparate = loadingbarWidth*45/482f;
		float loadingBarWidth = loadingbarWidth*64/482f;
		for (int i = 0; i < fullScreenLoadingBarRects.Length; i++) {
			fullScreenLoadingBarRects[i] = new Rect(loadingBarX+loadingBarSeparate*i,0,loadingBarWidth,loadingbarHeight);
		}
		
		
		float tempUnlockWindowWidth = Screen.height*0.6f;
		unlockWindow = new Rect((Screen.width-tempUnlockWindowWidth)/2f,(Screen.height-tempUnlockWindowWidth)/3f,tempUnlockWindowWidth,tempUnlockWindowWidth);
		float tempUnLockWindowHeight = Screen.height*0.3f;
		unlockWindowSmallRect = new Rect((Screen.width-tempUnlockWindowWidth)/2f,(Screen.height-tempUnLockWindowHeight)/3f,tempUnlockWindowWidth,tempUnLockWindowHeight);
		
		loadingStatusWindowRect = new Rect((Screen.width-tempUnlockWindowWidth)/2f,(Screen.height-tempUnlockWindowWidth)/3f,tempUnlockWindowWidth,tempUnlockWindowWidth);

	}
	
	/// <summary>
	/// Inits the master server.
	/// </summary>
	void InitMasterServer()
	{
		MasterServer.ipAddress = "10.0.0.83";
		MasterServer.port = 23466;
		Network.natFacilitatorIP = "10.0.0.83";
		Network.natFacilitatorPort = 50005;
	}
	
	void Update()
	{
		// The encryptor only advances on scene 2 while no load is running.
		if(!IsLoadingLevel && CurrentSceneIndex==2){
			encryptor.Update(Time.deltaTime);
		}
		
		if(isLoadingLevel && loadAsyncOperation!=null)
		{
			if(Array.IndexOf(Common.testMaps,CurrentSceneIndex)<0)
			{
				if(loadAsyncOperation.isDone)
				{
					if(Array.IndexOf(ingameSceneIndexes,CurrentSceneIndex)>=0 || CurrentSceneIndex==10)
					{
						// The map model is loaded only after the scene itself finishes and only
						// when no other single model load is running, so each frame requests at
						// most one.
						if(CurrentSceneIndex!=10 && TankTextureManager.mapModelObj[CurrentSceneIndex-3]==null && !TankTextureManager.IsLoadingSingleMapModel)
						{
							TankTextureManager.LoadMapModel(CurrentSceneIndex-3);
						}
						if(CurrentSceneIndex==10 && TankTextureManager.mapModelObj[3]==null && !TankTextureManager.IsLoadingSingleMapModel)
						{
							TankTextureManager.LoadMapModel(3);
						}
					}
				}
			}
			
			// The load is finished once the async load is done and either the scene is not a map,
			// is a test map, or its map model exists and (outside scene 10) its music reports 100
			// percent. Map scenes sit at build indexes 4 to 9, so their model slot is
			// CurrentSceneIndex-3, giving 1 to 6; scene 10 always uses slot 3.
			if(loadAsyncOperation.isDone && ((Array.IndexOf(ingameSceneIndexes,CurrentSceneIndex)<0 && CurrentSceneIndex!=10) || Array.IndexOf(Common.testMaps,CurrentSceneIndex)>=0 || ((CurrentSceneIndex!=10 && TankTextureManager.mapModelObj[CurrentSceneIndex-3]!=null && TankTextureManager.LoadBGMProgressPercent(CurrentSceneIndex-3)==100f)||(CurrentSceneIndex==10 && TankTextureManager.mapModelObj[3]!=null))))
			{
				// IELoadScene paused sending and the message queue before the load; they are only
				// turned back on here, so network messages wait until the new scene's objects
				// exist.
				if(Network.peerType!=NetworkPeerType.Disconnected)
				{
					Network.SetSendingEnabled(0, true);
					Network.isMessageQueueRunning = true;
				}
				
				isLoadingLevel = false;
				loadAsyncOperation = null;
				OnSceneLoaded(CurrentSceneIndex);
			}
		}
		
		
		
		// googlePing is never assigned, so this branch runs only if isCheckingNetwork is set
		// somewhere; it gives up after timeOut seconds, 5.
		if(isCheckingNetwork)
		{
			if(!googlePing.isDone)
			{
				timeSinceStartCheckInternet+=Time.deltaTime;
				if(timeSinceStartCheckInternet>=timeOut)
				{
					isConnectedToInternet = false;
					isCheckingNetwork=false;
				}
			}else
			{
				isConnectedToInternet = true;
				isCheckingNetwork = false;
			}
		}

		
		if(nextFetchTapjoyCountdown>0){
			nextFetchTapjoyCountdown -= Time.deltaTime;
		}
		
		// While Tapjoy is not connected, the connect attempt is retried every 15 seconds, and the
		// timer restarts without calling out while there is no internet.
		if(!isTapjoyConnected && tapjoyConenctCountdown>0){
			tapjoyConenctCountdown -= Time.deltaTime;
			if(tapjoyConenctCountdown<=0){
				if(isConnectedToInternet)
				{
					TapjoyConnect();
				}else
				{
					tapjoyConenctCountdown = 15;
				}
			}
		}
	}
	
	/// <summary>
	/// Determines whether this instance is in game scene.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is in game scene; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsIngameScene()
	{
		return Array.IndexOf(staticScript.ingameSceneIndexes,CurrentSceneIndex)>=0;
	}
	
	/// <summary>
	/// Gets the combined unlocks weapon value.
	/// </summary>
	/// <returns>
	/// The combined unlocks weapon value.
	/// </returns>
	/// <param name='weaponValues'>
	/// Weapon values.
	/// </param>
	int GetCombinedUnlocksWeaponValue(bool[] weaponValues)
	{
		// Inverse of GetUnlockWeaponValue: slot i adds 10^(maxNumberOfUpgrade-1-i), so with five
		// slots [true,false,true,false,false] gives 10000+100 = 10100.
		int combinedUnlockValue=0;
		for (int i = 0; i < weaponValues.Length; i++) {
			if(weaponValues[i])
			{
				combinedUnlockValue+= (int)Mathf.Pow(10,(maxNumberOfUpgrade-1-i));
			}
		}
		
		return combinedUnlockValue;
	}
	
	
	/// <summary>
	/// Gets the unlock weapon value.
	/// </summary>
	/// <returns>
	/// The unlock weapon value.
	/// </returns>
	/// <param name='combinedValue'>
	/// Combined value.
	/// </param>
	bool[] GetUnlockWeaponValue(int combinedValue)
	{
		// Weapon unlocks are packed as decimal digits, one per slot, most significant first; the
		// digit string is read left to right, so a value whose first slot is unset loses its
		// leading zeros and the array comes back shorter than five.
		string valueString = combinedValue.ToString();
		bool[] weaponValues = new bool[valueString.Length];
		for (int i = 0; i < weaponValues.Length; i++) {
			weaponValues[i] = false;
			if(valueString[i]=='1')
			{
				weaponValues[i] = true;
			}
		}
		
		return weaponValues;
	}
	
	
	public void CreateNewProfile(string profileName)
	{
		ClearProfile();
		UnlockTank(1);
		UnlockTank(2);
		UnlockTank(3);
		UnlockTank(4);
		UnlockTank(5);
		ProfileID = profileName;
		PlayerData.SaveProfile(profileName);
		Debug.Log("Before load achievement Create Profile");
		PlayerData.LoadProfile(profileName);
		Debug.Log("After load achievement Create Profile");
		ShowRoomManager.ResetUpgradeIndexes();
		Debug.Log("After ResetUpgradeIndexes");
	}
	
	
	/// <summary>
	/// Clears the profile.
	/// </summary>
	public static void ClearProfile( )
	{
		NumberDodSuccessSequence = 0;
		NumberOfMapDodgeSuccess = new int[7];
		for (int i = 0; i < 7; i++) {
				NumberOfMapDodgeSuccess[i] = 0;
		}
		TrialWeaponForTanks = new int[Common.tankNames.Length];
		UsedTrialWeaponForTanks = new int[Common.tankNames.Length];
		UnlockedTanks.Clear();
		Gold = 0;
		ForCheckGold = 0;
		Screws = 0;
		HighscoreEachStages.Clear();
		WinNumberOfMaps = new int[8];
		StarNumberForMaps = new int[8];
		WasViewTutorial = false;
		DistanceCoverIndex = 0;
		DodgeDropTime = 0;
		NormalKillTime = 0;
		DropKillTime = 0;
		HomingKillTime = 0;
		GlobalKillTime = 0;
		GunKillTime = 0;
		WinnerCarsInfo.Clear();
		CurrentWeaponForTanks = new int[Common.tankNames.Length];
	}
	
	/// <summary>
	/// Unlocks the tank.
	/// </summary>
	/// <param name='tankNo'>
	/// Tank no.
	/// </param>
	void UnlockTank(int tankNo)
	{
		Debug.Log("UnlockedTanks COUNT: " + UnlockedTanks.Count);
		UnlockedTanks.Add(tankNo);
		// 10000 sets only the first digit, so a new tank starts with weapon slot 0 unlocked, on
		// trial and marked in the used-trial value, and every other slot off.
		UnlockedWeaponForTanks[tankNo] = 10000;
		TrialWeaponForTanks[tankNo] = 10000;
		UsedTrialWeaponForTanks[tankNo] = 10000;
	}
	
	/// <summary>
	/// Unlocks the weapon.
	/// </summary>
	/// <param name='weaponIndex'>
	/// Weapon index.
	/// </param>
	public static void UnlockWeapon(int tankNo, int weaponIndex)
	{
		// The decoded array is only as long as the stored number has digits, so weaponIndex must
		// fall inside it; the value 10000 decodes to five entries.
		bool[] unlocks = staticScript.GetUnlockWeaponValue(UnlockedWeaponForTanks[tankNo]);
		unlocks[weaponIndex] = true;
		int result = staticScript.GetCombinedUnlocksWeaponValue(unlocks);
		UnlockedWeaponForTanks[tankNo] = result;
		PlayerData.SaveProfile(ProfileID);
		PHPHandler.CommitTransactionActivities();
	}
	
	/// <summary>
	/// Trials the weapon.
	/// </summary>
	/// <param name='weaponIndex'>
	/// Weapon index.
	/// </param>
	public static void TrialWeapon(int tankNo, int weaponIndex)
	{
		// Marks the slot both as currently on trial and in the used-trial value, so
		// HaveTankUsedTrial reports it as used from now on.
		bool[] unlocks = staticScript.GetUnlockWeaponValue(TrialWeaponForTanks[tankNo]);
		unlocks[weaponIndex] = true;
		
		
		bool[] usedUnlocks = staticScript.GetUnlockWeaponValue(UsedTrialWeaponForTanks[tankNo]);
		usedUnlocks[weaponIndex] = true;
		
		int result = staticScript.GetCombinedUnlocksWeaponValue(unlocks);
		int usedResult = staticScript.GetCombinedUnlocksWeaponValue(usedUnlocks);
		TrialWeaponForTanks[tankNo] = result;
		UsedTrialWeaponForTanks[tankNo] = usedResult;
		PlayerData.SaveProfile(ProfileID);
	}
	
	/// <summary>
	/// Useds the trial weapon.
	/// </summary>
	/// <param name='weaponIndex'>
	/// Weapon index.
	/// </param>
	public static void UsedTrialWeapon(int tankNo, int weaponIndex)
	{
		// Only the current-trial value is cleared; the used-trial value keeps its digit, so the
		// same trial cannot be granted again through HaveTankUsedTrial.
		bool[] unlocks = staticScript.GetUnlockWeaponValue(TrialWeaponForTanks[tankNo]);
		if(weaponIndex>0) //weapon 0 is free, so no need to change
		{
			unlocks[weaponIndex] = false;
		}
		int result = staticScript.GetCombinedUnlocksWeaponValue(unlocks);
		TrialWeaponForTanks[tankNo] = result;
		PlayerData.SaveProfile(ProfileID);
	}
	
	
	/// <summary>
	/// Determines whether tank is unlocked the specified tankNumber upgradeNumber.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is tank unlocked the specified tankNumber upgradeNumber; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='tankNumber'>
	/// Tank number.
	/// </param>
	/// <param name='upgradeNumber'>
	/// Upgrade number.
	/// </param>
	public static bool IsTankUnlocked(int tankNumber, int upgradeNumber)
	{
		// Slots at or past maxNumberOfUpgrade have no digit in the packed value, so they read as
		// locked instead of indexing past the array.
		if(upgradeNumber>=staticScript.maxNumberOfUpgrade){
			return false;
		}
		bool[] unlocks = staticScript.GetUnlockWeaponValue(UnlockedWeaponForTanks[tankNumber]);
		
		return unlocks[upgradeNumber];
	}
	
	/// <summary>
	/// Determines whether tank has used trial the specified tankNumber upgradeNumber.
	/// </summary>
	/// <returns>
	/// <c>true</c> if tank has used trial the specified tankNumber upgradeNumber; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='tankNumber'>
	/// Tank number.
	/// </param>
	/// <param name='upgradeNumber'>
	/// Upgrade number.
	/// </param>
	public static bool HaveTankUsedTrial(int tankNumber, int upgradeNumber)
	{
		if(upgradeNumber>=staticScript.maxNumberOfUpgrade){
			return false;
		}
		bool[] unlocks = staticScript.GetUnlockWeaponValue(UsedTrialWeaponForTanks[tankNumber]);
		
		// Inverted on purpose: a set digit in the used-trial value means the trial was taken, so
		// the result is true while the trial is still unused.
		return !unlocks[upgradeNumber];
	}
	
	/// <summary>
	/// Determines whether tank is trial the specified tankNumber upgradeNumber.
	/// </summary>
	/// <returns>
	/// <c>true</c> if tank is trial the specified tankNumber upgradeNumber; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='tankNumber'>
	/// Tank number.
	/// </param>
	/// <param name='upgradeNumber'>
	/// Upgrade number.
	/// </param>
	public static bool IsTankTrial(int tankNumber, int upgradeNumber)
	{
		if(upgradeNumber>=staticScript.maxNumberOfUpgrade){
			return false;
		}
		bool[] unlocks = staticScript.GetUnlockWeaponValue(TrialWeaponForTanks[tankNumber]);
		
		return unlocks[upgradeNumber];
	}
	
	/// <summary>
	/// Determines whether tank have type upgradeNumber the specified tankNumber upgradeNumber.
	/// </summary>
	/// <returns>
	/// <c>true</c> if tank have type upgradeNumber the specified tankNumber upgradeNumber; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='tankNumber'>
	/// Tank number.
	/// </param>
	/// <param name='upgradeNumber'>
	/// Upgrade number.
	/// </param>
	public static bool HaveTankType(int tankNumber, int upgradeNumber)
	{
		if(upgradeNumber>=staticScript.maxNumberOfUpgrade){
			return false;
		}
		
		// A tank offers an upgrade only while upgradeNumber+1 is within Common.MaxUpgradeNumber
		// for that tank, so with a maximum of 3, upgrades 0 to 2 exist.
		if(Common.MaxUpgradeNumber(tankNumber)<upgradeNumber+1){
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Loads the scene.
	/// </summary>
	/// <param name='levelIndex'>
	/// Level index.
	/// </param>
	public static void LoadScene(int levelIndex)
	{
		Logs.LogSceneLeft(CurrentSceneIndex);
		
		IsShopping = false;
		if(CurrentSceneIndex==10)
		{
			InGameTutorialManager.staticScript.ResetDataTurorial();
		}
		staticScript.OnSceneLoading(levelIndex);
		staticScript.StartCoroutine(staticScript.IELoadScene(levelIndex));
	}
	
	/// <summary>
	/// Loads the shop.
	/// </summary>
	public static void LoadShop()
	{
		IsShopping = true;
		if(CurrentSceneIndex==10)
		{
			InGameTutorialManager.staticScript.ResetDataTurorial();
		}
		staticScript.OnSceneLoading(2);
		staticScript.StartCoroutine(staticScript.IELoadScene(2));
	}
	
	/// <summary>
	/// Ies the load scene.
	/// </summary>
	/// <returns>
	/// The load scene.
	/// </returns>
	/// <param name='levelIndex'>
	/// Level index.
	/// </param>
	IEnumerator IELoadScene(int levelIndex)
	{
		if(CurrentSceneIndex!=levelIndex)
		{
			if(Network.peerType!=NetworkPeerType.Disconnected)
			{
				if(Network.isServer && System.Array.IndexOf(ingameSceneIndexes,levelIndex)>=0)
				{
					// The host expects one report from each of players 1 to NumberOfPlayers-1;
					// OnClientLoadedLevel and OnGameModelCreated remove them, and an empty list
					// means all are ready. Player 0 is the host, so a single-player count leaves
					// both lists empty.
					loadingClients = new List<int>();
					creatingGameObject = new List<int>();
					for (int i = 1; i < NumberOfPlayers; i++) {
						loadingClients.Add(i);
						creatingGameObject.Add(i);
					}
				}
				// Messages are held while the level loads, and the level prefix is set to the new
				// index so messages sent for the old level are not applied to the new one.
				Network.SetSendingEnabled(0, false);
				Network.isMessageQueueRunning = false;
				
				Network.SetLevelPrefix(levelIndex);
			}
			CurrentSceneIndex = levelIndex;
			loadAsyncOperation = Application.LoadLevelAsync(levelIndex);
			isLoadingLevel = true;
			
			if( System.Array.IndexOf(ingameSceneIndexes,levelIndex)>=0 || levelIndex==10 )
			{
				isFullScreenLoading = true;
			}else
			{
				isFullScreenLoading = false;
			}
			
			yield return loadAsyncOperation;
		}
	}
	
	/// <summary>
	/// Resets the scene.
	/// </summary>
	public static void ResetScene()
	{
		if(CurrentSceneIndex==10)
		{
			InGameTutorialManager.staticScript.ResetDataTurorial();
		}
		staticScript.StartCoroutine(staticScript.IEResetScene(CurrentSceneIndex));
	}
	
	/// <summary>
	/// Ies the reset scene.
	/// </summary>
	/// <returns>
	/// The reset scene.
	/// </returns>
	IEnumerator IEResetScene(int levelIndex)
	{
		// A reset reloads the current index directly, skipping the CurrentSceneIndex != levelIndex
		// check in IELoadScene.
		ClearOldMapData();
		CurrentSceneIndex = levelIndex;
		loadAsyncOperation = Application.LoadLevelAsync(levelIndex);
		isLoadingLevel = true;
		isFullScreenLoading = true;
		Car.isUseSkill = false;
		yield return loadAsyncOperation;
	}
	
	public static void PauseGame()
	{
		Time.timeScale = 0;
	}
	
	public static void UnPauseGame()
	{
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// Clears the old map data.
	/// </summary>
	void ClearOldMapData()
	{
		StopSoundBG();
		// Clearing every model slot forces Update to load the model again for the next map.
		for(int i=0;i<TankTextureManager.mapModelObj.Length; i++) {
						TankTextureManager.mapModelObj[i] = null;
		}
	}
	
	/// <summary>
	/// Raises the scene loading event.
	/// </summary>
	/// <param name='levelIndex'>
	/// Level index.
	/// </param>
	void OnSceneLoading(int levelIndex)
	{
		Debug.Log("OnSceneLoading " + levelIndex);
		
		// Leaving a map stops its applause loop; going into a map or scene 10 drops the banner and
		// the old map models and detaches EffectManager so it is not carried along with this
		// persistent object.
		if(Array.IndexOf(ingameSceneIndexes,CurrentSceneIndex)>=0)
		{
			SoundManager.StopLoopingClip("applauseClap");
		}
		
		SoundManager.ClearSoundFX();
		
		if(Array.IndexOf(ingameSceneIndexes,levelIndex)>=0)
		{
			DestroyAdmobBanner();
			ClearOldMapData();
			
			TankTextureManager.LoadBackgroundMusic(Array.IndexOf(ingameSceneIndexes,levelIndex)+1);
			EffectManager em = transform.GetComponentInChildren<EffectManager>();
			if(em!=null)
			{
				em.transform.parent = null;
			}
		}else if(levelIndex==10)
		{
			DestroyAdmobBanner();
			ClearOldMapData();
			SoundManager.StopLoopingClip("Theme BG");
			EffectManager em = transform.GetComponentInChildren<EffectManager>();
			if(em!=null)
			{
				em.transform.parent = null;
			}
		}else if(Array.IndexOf(ingameSceneIndexes,CurrentSceneIndex)>=0)
		{
			StopSoundBG();
			SoundManager.PlayBGM(SoundClipEnum.theme_menu,0f,"Theme BG",true);
		}
		

	}
	
	/// <summary>
	/// Raises the scene loaded event.
	/// </summary>
	/// <param name='levelIndex'>
	/// Level index.
	/// </param>
	void OnSceneLoaded(int levelIndex)
	{
		StartCoroutine( IEOnSceneLoaded(levelIndex) );
		
	}
	
	IEnumerator IEOnSceneLoaded(int levelIndex)
	{
		// Online, the scene's network controller must have registered itself before the load is
		// reported to the host, so this polls every 0.1 seconds until it exists.
		while(NetworkControllerManager.staticScript==null && Network.peerType!=NetworkPeerType.Disconnected)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// -1 for any scene outside ingameSceneIndexes; map IDs from 0 to 5 follow the order of
		// that array.
		CurrentMapID = Array.IndexOf(ingameSceneIndexes,levelIndex);
		if(CurrentMapID>=0){
			if(Network.isClient){
				NetworkControllerManager.LoadedInGame();
				// The host's game model arrives before its network controller, so it exists here.
				NetworkControllerManager.CreatedGameModel();
			}
			if(Network.peerType==NetworkPeerType.Disconnected)
			{
				GameModel.OnSceneLoaded();
			}
			Logs.LogStartMap(CurrentMapID);
		}
		else 
		{
			Logs.LogSceneEntered(levelIndex);
			if(levelIndex==10)
			{
				InGameTutorialManager.OnSceneLoaded();
			}
		}
		
		isTouchSceneLevel = false;
		if(levelIndex==2)
		{
			// The shop scene always runs at normal speed, so a pause held from gameplay ends
			// there.
			Time.timeScale = 1f;
		}
	}
	
	void UpdateCameraFarSight(int levelIndex)
	{
		if(IsIngameScene())
		{
			if(Application.platform==RuntimePlatform.IPhonePlayer)
			{
			}
			else if(Application.platform==RuntimePlatform.Android)
			{
				CameraControl.ChildCamera.camera.far = 300;
			}
		}else
		{
			CameraControl.ChildCamera.camera.far = 300;
		}
	}
	
	/// <summary>
	/// Reloads the scene.
	/// </summary>
	public static void ReloadScene()
	{
		staticScript.ClearOldMapData();
		Application.LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// Starts the in game tutorial.
	/// </summary>
	public static void StartInGameTutorial()
	{
		
		Debug.Log("StartInGameTutorial");
		if(InGameTutorialManager.staticScript==null)
		{
			staticScript.gameObject.AddComponent<InGameTutorialManager>();
		}
		InGameTutorialManager.StartInGameTutorial();
		
	}
	
	/// <summary>
	/// Starts the grand prix.
	/// </summary>
	/// <param name='chosenTankType'>
	/// Chosen tank type.
	/// </param>
	/// <param name='chosenUpgrade'>
	/// Chosen upgrade.
	/// </param>
	/// <param name='difficulty'>
	/// Difficulty.
	/// </param>
	public static void StartGrandPrix(int chosenTankType,int chosenUpgrade,int difficulty)
	{
		Logs.LogStartGrandPrix();
		
		PlayerData.SetCurrentDiffculty(difficulty);
		Difficulty = difficulty;
		
		//in game tutorial cannot start grand prix
		if(InGameTutorialManager.staticScript!=null)
		{
			InGameTutorialManager.IsInGameTutorial = false;
		}
		
		staticScript.gameObject.AddComponent<GrandPrixManager>();
		GrandPrixManager.TankTypeList = new int[5];
		GrandPrixManager.TankTypeList[0] = chosenTankType;
		GrandPrixManager.UpgradeList = new int[5];
		GrandPrixManager.UpgradeList[0] = chosenUpgrade;
		GrandPrixManager.PlayerWinPerMap = new int[5]{-1,-1,-1,-1,-1};
		List<int> tankTypeArray = new List<int>();
		tankTypeArray.Add(1);
		tankTypeArray.Add(2);
		tankTypeArray.Add(3);
		tankTypeArray.Add(4);
		tankTypeArray.Add(5);
		tankTypeArray.Remove(chosenTankType);
		
		int newDifficulty = difficulty;
		// Difficulty above 3 is capped at 3 for picking AI upgrades; the stored difficulty is set
		// above without the cap.
		if(newDifficulty>3){
			newDifficulty = 3;
		}
		
		// Fills AI slots 1 to 4 from the four tanks left after removing the player's, each taken
		// once, so no two racers share a tank type.
		for (int i = 1; i < GrandPrixManager.TankTypeList.Length; i++) {
		
			int r = UnityEngine.Random.Range(0,tankTypeArray.Count);
			GrandPrixManager.TankTypeList[i] = tankTypeArray[r];
			// Random.Range with ints excludes the upper bound, so an AI upgrade never reaches
			// Common.MaxUpgradeNumber itself.
			GrandPrixManager.UpgradeList[i] = UnityEngine.Random.Range(Common.MinUpgradeNumber(GrandPrixManager.TankTypeList[i],newDifficulty),Common.MaxUpgradeNumber(GrandPrixManager.TankTypeList[i],newDifficulty));
			
			tankTypeArray.RemoveAt(r);
		}
		
		GrandPrixManager.MapList = new int[5];
		List<int> mapArray = new List<int>();
		mapArray.Add(1);
		mapArray.Add(2);
		mapArray.Add(3);
		mapArray.Add(4);
		mapArray.Add(5);
		mapArray.Add(6);
		// Picks five of the six maps without repeats, in random order.
		for (int i = 0; i < GrandPrixManager.MapList.Length; i++) {
			int r = UnityEngine.Random.Range(0,mapArray.Count);
			GrandPrixManager.MapList[i] = mapArray[r];
			mapArray.RemoveAt(r);
		}
		
		//generate tank names
		GrandPrixManager.RacersName = new string[5]{ProfileID,"","","",""};
		for (int i = 1; i < 5; i++) {
			// AI names come from the tank type and upgrade as two-digit numbers, for example type
			// 3 upgrade 2 gives "Tank0302".
			GrandPrixManager.RacersName[i] = string.Format("Tank{0:00}{1:00}",GrandPrixManager.TankTypeList[i],GrandPrixManager.UpgradeList[i]);
		}

		GrandPrixManager.ResetOldData();
		
		GrandPrixManager.IsGrandPrix = true;
		GrandPrixManager.IsGrandPrixPlatium = false;
		GrandPrixManager.LoadNextMap();
	}
	
	/// <summary>
	/// Starts the grand platium.
	/// </summary>
	/// <param name='chosenTankType'>
	/// Chosen tank type.
	/// </param>
	/// <param name='chosenUpgrade'>
	/// Chosen upgrade.
	/// </param>
	public static void StartGrandPlatium(int chosenTankType,int chosenUpgrade)
	{
		//in game tutorial cannot start grand prix
		if(InGameTutorialManager.staticScript!=null)
		{
			InGameTutorialManager.IsInGameTutorial = false;
		}
		
		staticScript.gameObject.AddComponent<GrandPrixManager>();
		GrandPrixManager.TankTypeList = new int[5];
		GrandPrixManager.TankTypeList[0] = chosenTankType;
		GrandPrixManager.UpgradeList = new int[5];
		GrandPrixManager.UpgradeList[0] = chosenUpgrade;
		List<int> tankTypeArray = new List<int>();
		tankTypeArray.Add(1);
		tankTypeArray.Add(2);
		tankTypeArray.Add(3);
		tankTypeArray.Add(4);
		tankTypeArray.Add(5);
		tankTypeArray.Remove(chosenTankType);
		
		GrandPrixManager.StarGrandPlatium = PlayerData.GetStarGrandPlatium();
		
		// The stored star count from PlayerData is used straight as the AI difficulty, with no
		// cap.
		int newDifficulty = GrandPrixManager.StarGrandPlatium;
		Difficulty = newDifficulty;
		
		for (int i = 1; i < GrandPrixManager.TankTypeList.Length; i++) {
		
			int r = UnityEngine.Random.Range(0,tankTypeArray.Count);
			GrandPrixManager.TankTypeList[i] = tankTypeArray[r];
			GrandPrixManager.UpgradeList[i] = UnityEngine.Random.Range(Common.MinUpgradeNumber(GrandPrixManager.TankTypeList[i],newDifficulty),Common.MaxUpgradeNumber(GrandPrixManager.TankTypeList[i],newDifficulty));
			
			tankTypeArray.RemoveAt(r);
		}
		
		GrandPrixManager.MapList = new int[5];
		List<int> mapArray = new List<int>();
		mapArray.Add(1);
		mapArray.Add(2);
		mapArray.Add(3);
		mapArray.Add(4);
		mapArray.Add(5);
		// Only five maps are listed for five races, so this draw only shuffles the order of maps 1
		// to 5.
		for (int i = 0; i < GrandPrixManager.MapList.Length; i++) {
			int r = UnityEngine.Random.Range(0,mapArray.Count);
			GrandPrixManager.MapList[i] = mapArray[r];
			mapArray.RemoveAt(r);
		}
		
		//generate tank names
		GrandPrixManager.RacersName = new string[5]{ProfileID,"","","",""};
		for (int i = 1; i < 5; i++) {
			GrandPrixManager.RacersName[i] = string.Format("Tank{0:00}{1:00}",GrandPrixManager.TankTypeList[i],GrandPrixManager.UpgradeList[i]);
		}

		GrandPrixManager.ResetOldData();
		
		GrandPrixManager.IsGrandPrix = true;
		GrandPrixManager.IsGrandPrixPlatium = true;
		GrandPrixManager.LoadNextMap();
	}
	
	/// <summary>
	/// Starts the normal mode.
	/// </summary>
	/// <param name='levelIndex'>
	/// Level index.
	/// </param>
	/// <param name='difficulty'>
	/// Difficulty.
	/// </param>
	public static void StartNormalMode(int levelIndex,int difficulty)
	{
		PlayerData.SetCurrentDiffculty(difficulty);
		Car.isUseSkill = false;
		//in game tutorial cannot start grand prix
		if(InGameTutorialManager.staticScript!=null)
		{
			InGameTutorialManager.IsInGameTutorial = false;
		}
		
		if(GrandPrixManager.staticScript!=null)
		{
			GrandPrixManager.IsGrandPrix = false;
		}
		Difficulty = difficulty;
		LoadScene(levelIndex);
	}
	
	/// <summary>
	/// Raises the client loaded level event.
	/// </summary>
	/// <param name='networkClientNumber'>
	/// Network client number.
	/// </param>
	public static void OnClientLoadedLevel(int networkClientNumber)
	{
		// Removing a client that is not in the list does nothing; the ready flag is set only when
		// the list becomes empty.
		staticScript.loadingClients.Remove(networkClientNumber);
		if(staticScript.loadingClients.Count==0)
		{
			//all clients connected
			staticScript._isAllClientsConnected = true;
		}
	}
	
	/// <summary>
	/// Raises the game model created event.
	/// </summary>
	/// <param name='networkClientNumber'>
	/// Network client number.
	/// </param>
	public static void OnGameModelCreated(int networkClientNumber)
	{
		staticScript.creatingGameObject.Remove(networkClientNumber);
		if(staticScript.creatingGameObject.Count==0)
		{
			//all gameobject created
 	  		staticScript._isAllGameModelCreated = true;
			// Only the host starts the countdown, once every player's game model exists.
			if(Network.peerType == NetworkPeerType.Server)
			{
				GamePresentation.StartCounting();
				NetworkControllerManager.StartCounting();
			}
		}
	}
	
	
	/// <summary>
	/// Raises the GU event.
	/// </summary>
	void OnGUI()
	{
		int qualityIndex = QualitySettings.GetQualityLevel();
		// Works out the next quality index, wrapping to 0 after the last.
		int newQualityIndex = qualityIndex+1;
		if(newQualityIndex==QualitySettings.names.Length){
			newQualityIndex = 0;
		}
		
		
		if(isLoadingLevel)
		{
			if(!isFullScreenLoading)
			{
				if(isTouchSceneLevel)
				{
					loadingStatus2Rect = GUI.ModalWindow(0,loadingStatus2Rect,DrawLoadingStatus,string.Empty,skin.GetStyle("LoadingWindow"));
				}else
				{
					loadingStatusRect = GUI.ModalWindow(0,loadingStatusRect,DrawLoadingStatus,string.Empty,skin.GetStyle("LoadingWindow"));
				}
			}else
			{
				fullScreenLoadingRect = GUI.ModalWindow(0,fullScreenLoadingRect,DrawFSLoadingStatus,string.Empty,skin.GetStyle("NoBG"));
			}
		}
		
		if(isShowingNotification)
		{
			unlockWindow = GUI.ModalWindow(0,unlockWindow,DrawNotification,string.Empty,skin.window);
		}
	}
	
	void DrawNotification(int windowID)
	{
		float buttonWidth = unlockWindow.width*0.8f;
		float buttonX = (unlockWindow.width - buttonWidth)/2;
		float buttonHeight = buttonWidth/5;
		
		float buttonY = buttonHeight;
		
		GUI.Label(new Rect(0,buttonY,loadingStatusWindowRect.width,buttonHeight*2), notificationString,skin.label);
		if(GUI.Button(new Rect(buttonX,buttonY+2.5f*buttonHeight,buttonWidth,buttonHeight),"OK",skin.GetStyle("IAPButton")))
		{
			isShowingNotification = false;
		}
	}
	
	bool isShowingNotification;
	string notificationString;
	Rect unlockWindow;
	Rect loadingStatusWindowRect;
	Rect unlockWindowSmallRect;
	
	void DrawLoadingStatus(int windowID)
	{
		GUI.DrawTexture(new Rect(loadingStatusRect.width/3,loadingStatusRect.height/2,loadingStatusRect.width/3,loadingStatusRect.height/3),loadingTex);
	}
	
	void DrawFSLoadingStatus(int windowID)
	{
		GUI.DrawTexture(fullScreenLoadingRect, fullScreenLoadingBGTex);
		
		// Bar count for the full-screen loader, out of 10: the scene's load progress (0 to 1, so
		// the int cast gives 1 only when done), 1 once resources are downloaded, 1 once the map
		// model exists, and up to 7 for music progress. For example 50 percent music adds
		// (int)(50*7/100) = 3.
		int loadingProgress = (int)loadAsyncOperation.progress;
		if(!TankTextureManager.IsDownloadingResources()){
			loadingProgress+=1;
		}
		if(Array.IndexOf(Common.testMaps,CurrentSceneIndex)>=0)
		{
			loadingProgress+=1;
		}else if(CurrentSceneIndex!=10 && TankTextureManager.mapModelObj[CurrentSceneIndex-3])
		{
			loadingProgress+=1;
		}else if(CurrentSceneIndex==10 && TankTextureManager.mapModelObj[3])
		{
			loadingProgress+=1;
		}
		
		if(Array.IndexOf(Common.testMaps,CurrentSceneIndex)>=0)
		{
			loadingProgress+=7;
		}else
		{
			if(CurrentSceneIndex!=10)
			{
				loadingProgress+=(int)(TankTextureManager.LoadBGMProgressPercent(CurrentSceneIndex-3)*7f/100f);
			}else
			{
				loadingProgress+=7;
			}
		}
		GUI.BeginGroup(fullScreenLoadingBorderRect);
		// loadingProgress must stay at or below 10, the length of fullScreenLoadingBarRects.
		for (int i = 0; i < loadingProgress; i++) {
			GUI.DrawTexture(fullScreenLoadingBarRects[i],fullScreenLoadingBarTex);
		}
		GUI.EndGroup();
		
		GUI.DrawTexture(fullScreenLoadingBorderRect,fullScreenLoadingBorderTex);
	}
	
	/// <summary>
	/// Ons the purchase successful.
	/// </summary>
	/// <param name='transaction'>
	/// Transaction.
	/// </param>
	public static void OnPurchaseSuccessful(GooglePurchase transaction)
	{
		// When isFakePurchase is set nothing is credited, yet the profile is still saved.
		if(!isFakePurchase)
		{
			if(transaction.productId == Common.skuIdentifiers[0])
			{
				Screws+=1000;
				PurchaseDone = true;
				LastPurchaseAmount = 1000;
				TransactionLog.AddScrewAction(TransactionAction.InAppPurchaseAndroid,1000);
				PHPHandler.CommitRealMoneyTransaction(PlayerData.GetAndroidProductsBuyString(transaction), EncryptedPlayerPrefs.GetInt("IsFake"));
			}
			else if(transaction.productId == Common.skuIdentifiers[1])
			{
				Screws+=5000;
				PurchaseDone = true;
				LastPurchaseAmount = 5000;
				TransactionLog.AddScrewAction(TransactionAction.InAppPurchaseAndroid,5000);
				// The larger pack and the third product also turn ads off; the SaveProfile below
				// keeps that as "AdDisabled".
				IsAdEnabled = false;
				PHPHandler.CommitRealMoneyTransaction(PlayerData.GetAndroidProductsBuyString(transaction), EncryptedPlayerPrefs.GetInt("IsFake"));
			}
			else if(transaction.productId == Common.skuIdentifiers[2])
			{
				PurchaseDone = true;
				LastPurchaseAmount= 0;
				IsAdEnabled = false;
				PHPHandler.CommitRealMoneyTransaction(PlayerData.GetAndroidProductsBuyString(transaction), EncryptedPlayerPrefs.GetInt("IsFake"));
			}else
			{
				Debug.LogError("Transaction error: " + transaction.purchaseState);
			}
		}
		
		
		PlayerData.SaveProfile(GameManager.ProfileID);
	}
	
	public static void OnPurchaseFailed(string error)
	{
		PurchaseFailErrorString = error;
	}
	
	public static void OnPurchaseCancelled(string error)
	{
		PurchaseCancelErrorString = error;
	}
	
	public static void OnProductListReceived()
	{
		Debug.Log("got product list");
		staticScript._isRequestingProduct = false;
	}
	
	public static void OnProductListRequestFailed()
	{
		// Each failed product-list request retries the inventory query until tryRequestTimes,
		// starting at 10, reaches 0.
		staticScript.tryRequestTimes--;
		if(staticScript.tryRequestTimes>0)
		{
			Debug.Log("Querrying inventory google");
			GoogleIAB.queryInventory(Common.skuIdentifiers);
		}
	}
	
	bool isMultiplay;
	public static bool IsMultiplay{
		get {return staticScript.isMultiplay;}
		set {staticScript.isMultiplay = value;}
	}
	
	string _purchaseFailErrorString = string.Empty;
	public static string PurchaseFailErrorString {
		get { return GameManager.staticScript._purchaseFailErrorString;}
		set { GameManager.staticScript._purchaseFailErrorString=value;}
	}
	
	string _purchaseCancelErrorString = string.Empty;
	public static string PurchaseCancelErrorString {
		get { return GameManager.staticScript._purchaseCancelErrorString;}
		set { GameManager.staticScript._purchaseCancelErrorString=value;}
	}
	
	/// <summary>
	/// Determines whether this instance is using VN IP.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is using VN IP; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsVietNamIP()
	{
		return IPChecker.IsIPOfCountry(staticScript.vnIPText,Network.player.externalIP);
	}
	
	float timeOut = 5f;
	
	bool isConnectedToInternet;
	bool isCheckingNetwork;
	float timeSinceStartCheckInternet;
	
	Ping googlePing;
	/// <summary>
	/// Checks the internet connection.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is connected to internet; otherwise, <c>false</c>.
	/// </returns>
	public static bool CheckInternetConnection()
	{
		staticScript.isConnectedToInternet = true;
		
		bool isWifi = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		bool isCarrier = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		
		staticScript.isConnectedToInternet= isWifi || isCarrier;
		
		return staticScript.isConnectedToInternet;
	}
	

		

	int tryRequestTimes = 10;
	

		
	public static void PlayV4VCAd()
	{
		IsAdColonyPlaying = true;
		Debug.Log("Play AdColony V4VC Ad");
		// Time stops while the video plays, and OnAdColonyVideoFinished starts it again.
		GameManager.PauseGame();
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
			AdColony.ShowV4VC(true,"YOUR_ADCOLONY_ANDROID_ZONE_ID");
			break;
		case RuntimePlatform.IPhonePlayer:
			AdColony.ShowV4VC(true,"YOUR_ADCOLONY_IOS_ZONE_ID");
			break;
		}
		
	
		
		
	}
	
	
	public static void OnClickChartboostAds()
	{
		PHPHandler.LogChartboost( staticScript.currentChartboostPos );
	}
	
	public static void OnCachedInterstitialEvent()
	{
		staticScript.isChartboostInterstitialCached = true;
	}
	
	/// <summary>
	/// Tries to display ad.
	/// </summary>
	public static bool TryToDisplayAd(int adPos)
	{
		Debug.Log("GameManager.IsAdEnabled: " + IsAdEnabled);
		if(IsAdEnabled==false)
		{
			return false;
		}
		
		// Counts calls and shows an ad once every tryPerAds calls; subtracting instead of
		// resetting keeps any fraction when tryPerAds is not whole. With 1 every call goes on.
		staticScript.noAdDisplayCount++;
		if(staticScript.noAdDisplayCount>=staticScript.tryPerAds)
		{
			staticScript.noAdDisplayCount-=staticScript.tryPerAds;
		}else
		{
			return false;
		}
		
		staticScript.currentChartboostPos = adPos;
		Debug.Log("Trying to display ads");
		// Both branches show and recache, so this returns true whether or not an interstitial was
		// cached.
		if( ChartBoostAndroid.hasCachedInterstitial())
		{
			Debug.Log("showInterstitial");
			ChartBoostAndroid.showInterstitial();
			ChartBoostAndroid.cacheInterstitial();
			return true;
		}else
		{
			ChartBoostAndroid.showInterstitial();
			ChartBoostAndroid.cacheInterstitial();
			return true;
		}
	}
	
	public static void UpdateRewardAdsAvailability()
	{
		FlurryAndroid.checkIfAdIsAvailable("Tank_Android",FlurryAdPlacement.RewardAdUnit,1);
	}
	
	public void TapjoyConnectSuccess(string errorString)
	{
		Debug.Log("TapjoyConnectSuccess: " + errorString);
		isTapjoyConnected = true;
		if(!IsRewardAdsAvailable)
		{
			FetchTapjoyAds();
		}
	}
	
	public void TapjoyConnectFail(string errorString)
	{
		Debug.Log("TapjoyConnectFail: " + errorString);
		isTapjoyConnected = false;
		tapjoyConenctCountdown = 15;
	}
	
	public void FullScreenAdError(string error)
	{
		Debug.Log("FullScreenAdError " + error);
		IsRewardAdsAvailable = false;
	}
	
	public void FullScreenAdLoaded()
	{
		Debug.Log("FullScreenAdLoaded");
		IsRewardAdsAvailable = true;
	}
	
	public void ViewOpened(string message)
	{
		Debug.Log("ViewOpened: " + message);
	}
	
	public void ViewClosed(string message)
	{
		Debug.Log("ViewClosed: " + message);
		CheckForReward(RewardService.Tapjoy);
	}
	
	public static void RegisterCatalogClickEvent()
	{
		int catalogClicks = PlayerPrefs.GetInt("catalogClicks");
		catalogClicks ++;
		Debug.Log("register " + catalogClicks);
		PlayerPrefs.SetInt("catalogClicks",catalogClicks);
	}
	
	public static void CheckForAnyReward()
	{
		CheckForReward(RewardService.Tapjoy);
	}
	
	public static void CheckForReward(RewardService rewardService)
	{
		Debug.Log("Trying to get reward");
		staticScript._isCheckingReward = true;
		PHPHandler.GetReward(rewardService);
	}
	
	/// <summary>
	/// Raises the reward received event.
	/// </summary>
	/// <param name='quantity'>
	/// Quantity.
	/// </param>
	/// <param name='fguid'>
	/// Fguid.
	/// </param>
	public static void OnRewardReceived(int quantity,string fguid,RewardService rewardService)
	{
		// Every reward received lowers catalogClicks by one, matching the increment made in
		// RegisterCatalogClickEvent.
		int catalogClicks = PlayerPrefs.GetInt("catalogClicks");
		catalogClicks--;
		PlayerPrefs.SetInt("catalogClicks",catalogClicks);
		
		// The profile is saved before the server confirmation goes out, so a payout already
		// counted on the device stays there even if that confirmation fails.
		Gold += quantity;
		ForCheckGold+=quantity;
		switch(rewardService)
		{
		case RewardService.AdColony:
			TransactionLog.AddAction(TransactionAction.RewardAC,quantity);
			break;
		case RewardService.Flurry:
			TransactionLog.AddAction(TransactionAction.RewardFlurry,quantity);
			break;
		case RewardService.Tapjoy:
			TransactionLog.AddAction(TransactionAction.RewardTapjoy,quantity);
			break;
		}
		
		PlayerData.SaveProfile(ProfileID);
		
		PHPHandler.ConfirmReward(fguid, quantity, rewardService);
	}
	
	/// <summary>
	/// Raises the ad colony v4VC result event.
	/// </summary>
	/// <param name='success'>
	/// Success.
	/// </param>
	/// <param name='name'>
	/// Name.
	/// </param>
	/// <param name='amount'>
	/// Amount.
	/// </param>
	void OnAdColonyOnV4VCResult(bool success,string name,int amount)
	{
		if(success)
		{
			Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
			Gold += amount;
			ForCheckGold+=amount;
			TransactionLog.AddAction(TransactionAction.RewardAC,amount);
			PlayerData.SaveProfile(ProfileID);
		}else
		{
			Debug.LogWarning("V4VC FAILED!");
		}
	}
	
	/// <summary>
	/// Raises the ad colony video finished event.
	/// </summary>
	void OnAdColonyVideoFinished()
	{
		UnPauseGame();
	}
	
	void OnApplicationQuit()
	{
		FlurryAndroid.onEndSession();
	}
	
	/// <summary>
	/// Raises the application focus event.
	/// </summary>
	/// <param name='isFocusing'>
	/// Is focusing.
	/// </param>
	void OnApplicationFocus(bool isFocusing)
	{
		if(isFocusing)
		{
			// Coming back from an AdColony video clears the playing flag and, when online, asks
			// the server for any pending Tapjoy reward.
			if(IsAdColonyPlaying){
				IsAdColonyPlaying = false;
			}
			if(CheckInternetConnection())
			{
				CheckForAnyReward();
			}
		}
	}
	
	/// <summary>
	/// Fetches the flurry ads.
	/// </summary>
	public static void FetchFlurryAds()
	{
		FlurryAndroid.fetchAdsForSpace("Tank_Android" ,FlurryAdPlacement.RewardAdUnit);
	}
	
	/// <summary>
	/// Fetches the tapjoy ads.
	/// </summary>
	public static void FetchTapjoyAds()
	{
		// Tapjoy fetches are limited to one per 30 seconds, and the first one waits 60 seconds
		// from startup.
		if(staticScript.nextFetchTapjoyCountdown<=0)
		{
			if(Application.platform==RuntimePlatform.Android || Application.platform==RuntimePlatform.IPhonePlayer)
			{
				TapjoyPlugin.GetFullScreenAdWithCurrencyID("YOUR_TAPJOY_ANDROID_APP_ID");
				staticScript.nextFetchTapjoyCountdown = 30f;
			}
		}
	}
	
	/// <summary>
	/// Stops the sound BG.
	/// </summary>
	public static void StopSoundBG(){
		for (int i = 0; i < mapThemeSoundObjs.Count; i++) {
			if(mapThemeSoundObjs[i]!=null){
				SoundManager.StopLoopingClip(mapThemeSoundObjs[i].name);	
			}
		}
		mapThemeSoundObjs.Clear();
	}
	
	/// <summary>
	/// Stops the sound loop.
	/// </summary>
	public static void StopSoundLoop(){
		Debug.LogWarning("stop sound die");
		SoundManager.StopLoopingClip(SoundClipEnum.finish_map.ToString());	
		SoundManager.StopLoopingClip(SoundClipEnum.finish_die.ToString());	
		SoundManager.StopLoopingClip(SoundClipEnum.warning.ToString());	
	}
	
	/// <summary>
	/// Shows the notification.
	/// </summary>
	/// <param name='_notification'>
	/// _notification.
	/// </param>
	public static void ShowNotification(string _notification)
	{
		staticScript.notificationString = _notification;
		staticScript.isShowingNotification = true;
	}
	
	/// <summary>
	/// Creates the admob banner.
	/// </summary>
	/// <param name='_admobTypeAd'>
	/// _admob type ad.
	/// </param>
	/// <param name='_admobPlaceAd'>
	/// _admob place ad.
	/// </param>
	public static void CreateAdmobBanner(AdMobAndroidAd _admobTypeAd, AdMobAdPlacement _admobPlaceAd)
	{
		Debug.Log ("CreateAdmobBanner");
		AdMobAndroid.createBanner(_admobTypeAd,_admobPlaceAd);
	}
	
	/// <summary>
	/// Destroies the admob banner.
	/// </summary>
	public static void DestroyAdmobBanner()
	{
		Debug.Log("DestroyAdmobBanner");
		AdMobAndroid.destroyBanner();
	}
}
