/*
 * Downloads tank textures, GUI textures, map models and background music as Unity asset bundles,
 * and keeps them in static arrays for the rest of the game. IEStart runs the stages in a fixed
 * order, repeating each one until its flag is set, and pauses whenever a level, tutorial or
 * in-game scene is active. A failed download switches between two hosts, and Update's timers open
 * a modal that offers a scene reload. The static accessors use the single instance stored in
 * Awake, so they need this object to exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TankTextureManager : MonoBehaviour {
	private static TankTextureManager staticScript;
	public int version = 9;
	private bool isThisVersionDownload;	

	/// <summary>
	/// Rows are indexed by tank number 1..5 and columns by upgrade level; row 0 is never resized,
	/// and Start sizes the rest.
	/// </summary>
	public static Texture[][] tankTexture = new Texture[][]
	{
		new Texture[0],
		new Texture[0],
		new Texture[0],
		new Texture[0],
		new Texture[0],
		new Texture[0]
	};
	
	public static Texture[][] dirtyTankTexture = new Texture[][]
	{
		new Texture[0],
		new Texture[0],
		new Texture[0],
		new Texture[0],
		new Texture[0],
		new Texture[0]
	};
	
	bool[][] isLoadingTextures = new bool[][]
	{
		new bool[0],
		new bool[0],
		new bool[0],
		new bool[0],
		new bool[0],
		new bool[0]
	};
	
	bool[][] isTexturesLoaded = new bool[][]
	{
		new bool[0],
		new bool[0],
		new bool[0],
		new bool[0],
		new bool[0],
		new bool[0]
	};
	
	/// <summary>
	/// Row 0 keeps five -1 entries so GetNextTextureToload can index it when nothing else wins.
	/// </summary>
	int[][] loadingPriority = new int[][]
	{
		new int[]{-1,-1,-1,-1,-1},
		new int[0],
		new int[0],
		new int[0],
		new int[0],
		new int[0]
	};

	private static Texture[] guiTexture = new Texture[8];
	public static bool isTexturesGUILoaded = false;
	public static bool isMapModelLoaded = false;
	public static GameObject[] mapModelObj = new GameObject[6];
	
	private bool isFirstbatchLoaded = false;
	private bool isSecondbatchLoaded = false;
	private bool isThirdBatchLoaded = false;
	private bool isFourthBatchLoaded = false;
	private bool isFifthBatchLoaded = false;
	private bool isAllTexLoaded = false;
	float _totalDownloadedPercent = 0f;
	float checkConnectionTimeout = 0f;
	WWW _singleDownloadingWWW;
	private WWW singleDownloadingWWW
	{
		get
		{
			return _singleDownloadingWWW;
		}
		// Assigning a new download restarts the 15 s connection check that Update counts down.
		set
		{
			if( value != null)
			{
				checkConnectionTimeout = 15;
			}
			_singleDownloadingWWW = value;
		}
	}
	
	bool _isLoadingSingleMapModel = false;
	
	bool isLoadingGUITextures = false;
	float loadGUITextureTimeout = 0f;
	
	bool isLoadingMapModels = false;
	bool isAllBGMLoaded = false;
	
	bool isTryToDestroy = false;
	
	public static bool IsThisVersionDownload
	{
		get
		{
			return staticScript.isThisVersionDownload;
		}
	}
	
	public static bool IsFirstbatchLoaded
	{
		get
		{
			return staticScript.isFirstbatchLoaded;
		}
	}
	
	public static bool IsSecondbatchLoaded
	{
		get
		{
			return staticScript.isSecondbatchLoaded;
		}
	}
	
	public static bool IsAllTexLoaded
	{
		get
		{
			return staticScript.isAllTexLoaded;
		}
	}

	public static float TotalDownloadedPercent
	{
		get
		{
			if(staticScript.singleDownloadingWWW == null)
			{
				return staticScript._totalDownloadedPercent;
			}
			else
			{
				// Below 75 a running bundle can add up to 24 points to its 25-point stage; during
				// map models it adds up to 4, matching the +4 per model. Example: base 25 with
				// progress 0.5 gives 25 + 12 = 37.
				if(staticScript._totalDownloadedPercent < 75)
				{
					return staticScript._totalDownloadedPercent + (int)(staticScript.singleDownloadingWWW.progress * 24);
				}
				return staticScript._totalDownloadedPercent + (int)(staticScript.singleDownloadingWWW.progress * 4);
			}
		}
	}
	
	public static bool IsLoadingSingleMapModel
	{
		get
		{
			return staticScript._isLoadingSingleMapModel;
		}
	}
	
	public static List<AudioClip> bgmClips = new List<AudioClip>();
	
	bool[] isBGMLoadings = new bool[7];
	public bool[] isBGMLoadeds = new bool[7];
	float tempBGMLoadTimeout = 30;
	float restartSceneCountdown = 360f;
	
	void Awake()
	{
		staticScript = this;
	}
	
	void Start()
	{
		InitRect();
		//Do it first
		if(PlayerData.IsCompleteDownloadBundle(version))
		{
			isThisVersionDownload = true;
		}
		else
		{
			Logs.LogDownloadStart();
		}
			
		for (int i = 1; i <= 5; i++)
		{
			// Each tank gets one slot per upgrade level; a new int array starts at 0, which is
			// above the -1 that GetNextTextureToload starts from.
			tankTexture[i] = new Texture[Common.MaxUpgradeNumber(i)];
			dirtyTankTexture[i] = new Texture[Common.MaxUpgradeNumber(i)];
			isLoadingTextures[i] = new bool[Common.MaxUpgradeNumber(i)];
			isTexturesLoaded[i] = new bool[Common.MaxUpgradeNumber(i)];
			loadingPriority[i] = new int[Common.MaxUpgradeNumber(i)];
		}
					
		isTexturesGUILoaded = false;
		loadGUITextureTimeout = 180;
		bgmClips.Clear();
		isBGMLoadings = new bool[7];
		isBGMLoadeds = new bool[7];
		
		// In debug mode nothing downloads and GetGUITexByName returns null.
		if(!GameManager.IsDebugMode)
		{
			StartCoroutine(IEStart());
		}
	}
	
	IEnumerator IEStart()
	{
		var checkIP = new WWW("http://google.com");
		yield return checkIP;
		
		
		DefineHost();
		// Each stage repeats until its flag is set; a failed try with no connection sets
		// isWaitingForReload, which makes OnGUI show the reload modal.
		while(!isFirstbatchLoaded)
		{
			yield return StartCoroutine(IELoadBatchTextures(0));
			
			if(!isFirstbatchLoaded && !GameManager.CheckInternetConnection())
			{
				isWaitingForReload = true;
			}
		}
		
		singleDownloadingWWW = null;
		_totalDownloadedPercent = 25f;
		
		
		while(isFirstbatchLoaded && !isSecondbatchLoaded)
		{
			yield return StartCoroutine(IELoadBatchTextures(1));
			
			if(!isSecondbatchLoaded && !GameManager.CheckInternetConnection())
			{
				isWaitingForReload = true;
			}
		}
		
		singleDownloadingWWW = null;
		_totalDownloadedPercent = 50f;

		while(isSecondbatchLoaded && !isTexturesGUILoaded)
		{
			Debug.Log("StartCoroutine(IELoadBGTextures()");
			yield return StartCoroutine(IELoadBGTextures());	
			
			if(!isTexturesGUILoaded && !GameManager.CheckInternetConnection())
			{
				isWaitingForReload = true;
			}	
		}

		_totalDownloadedPercent = 75f;
		singleDownloadingWWW = null;
		// Seven slots, so map numbers 1..6 can be used directly as indices.
		mapModelObj = new GameObject[7];
		
		while(isTexturesGUILoaded && !isMapModelLoaded)
		{
			yield return StartCoroutine(IELoadAllMapModels());
			
			if(!isMapModelLoaded && !GameManager.CheckInternetConnection())
			{
				isWaitingForReload = true;
			}
		}
		
		// The six map models add 4 each, from 75 to 99, and this sets the final 100.
		_totalDownloadedPercent = 100f;
		singleDownloadingWWW = null;	
		
		if(!IsThisVersionDownload)
		{
			Logs.LogDownloadFinish();
		}
		
		TouchScreen.OnFinishedLoading();
		
		while(GameManager.IsLoadingLevel || InGameTutorialManager.IsTutorial() || GameManager.IsIngameScene())
		{
			//Wait until out of loading scene
			yield return new WaitForSeconds(15);
		}
		
		while(isMapModelLoaded && !isAllBGMLoaded)
		{
			yield return StartCoroutine(IELoadAllBackgroundMusic());
		}
		// Upgrade batches 2..4 load in the background, one at a time, between game sessions; the
		// pass repeats until all three flags are set.
		while(!isThirdBatchLoaded|| !isFourthBatchLoaded || !isFifthBatchLoaded)
		{
			for(int i=2; i < 5; i++)
			{
				while(GameManager.IsLoadingLevel || InGameTutorialManager.IsTutorial() || GameManager.IsIngameScene())
				{
					//Wait until out of loading scene
					yield return new WaitForSeconds(15);
				}
				yield return StartCoroutine(IELoadBatchTextures(i));
				yield return new WaitForSeconds(0.5f);
			}
		}
		// Only reached after every stage, so the next run with the same version skips the
		// download-start log.
		PlayerData.SetCompleteDownloadBundle(version);
	}
	
	string urlRoot;
	string tankTexURL;
	
	bool isWaitingForReload = false;
	void DefineHost()
	{
		urlRoot = Common.tankTexURL;
		// The starting host depends on GameManager's IP check; SwichHost toggles it after each
		// failure.
		if(!GameManager.IsVietNamIP())
		{
			urlRoot = Common.tankTexURLJP;
		}
		switch(Application.platform)
		{
		// The platform suffix selects the bundle build: Android and iOS get their own folders, and
		// other platforms use the root.
		case RuntimePlatform.Android:
			tankTexURL = urlRoot + "android";
			break;
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
			tankTexURL = urlRoot + "ios";
			break;
		default:
			tankTexURL = urlRoot;
			break;
		}
	}

	void SwichHost()
	{
		if(urlRoot == Common.tankTexURL)
		{
			urlRoot = Common.tankTexURLJP;
		}
		else
		{
			urlRoot = Common.tankTexURL;
		}
		
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
			tankTexURL = urlRoot + "android";
			break;
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
			tankTexURL = urlRoot + "ios";
			break;
		default:
			tankTexURL = urlRoot;
			break;
		}
	}
	
	#region Shows Notification
	bool showChangedHost = false;
	Rect unlockWindow;
	Rect loadingStatusRect;
	void InitRect()
	{
		float windowHeight = Screen.height*0.6f;
		float windowWidth = Screen.width*0.6f;
		
		unlockWindow = new Rect((Screen.width - windowWidth)/2, (Screen.height - windowHeight)/3, windowWidth, windowHeight
		                        );
		// A square whose side is the window height, horizontally centred.
		loadingStatusRect = new Rect((Screen.width - windowHeight)/2,(Screen.height - windowHeight)/3, windowHeight, windowHeight);
	}
	
	#endregion
	
	void Update()
	{
		// The GUI timeout runs only while some stage is loading; when it reaches zero, OnGUI shows
		// the failure modal.
		if(isLoadingGUITextures || isLoadingMapModels || !isFirstbatchLoaded || !isSecondbatchLoaded )
		{
			if(loadGUITextureTimeout > 0)
			{
				loadGUITextureTimeout -= Time.deltaTime;
			}
		}		
	
		if(tempBGMLoadTimeout > 0)
		{
			tempBGMLoadTimeout -= Time.deltaTime;
		}
		
		// Only on scene index 0: if map models are not loaded after the countdown, the reload
		// prompt is raised and the countdown rearmed to 300 s.
		if(GameManager.CurrentSceneIndex == 0)
		{
			restartSceneCountdown -= Time.deltaTime;
			if(!isMapModelLoaded && restartSceneCountdown <= 0)
			{		
				restartSceneCountdown = 300;
				isWaitingForReload = true;
			}
		}
		
		if(checkConnectionTimeout > 0)
		{
			checkConnectionTimeout -= Time.deltaTime;
			// If the connection check expires with no connection, the scene countdown drops to 1
			// s, so the prompt comes almost at once.
			if(checkConnectionTimeout <= 0 && !GameManager.CheckInternetConnection())
			{
				restartSceneCountdown = 1;
			}
		}
	}
	
	void OnGUI()
	{
		if(loadGUITextureTimeout <= 0 || isWaitingForReload)
		{
			Debug.Log(loadGUITextureTimeout);
			Debug.Log(isWaitingForReload);
			unlockWindow = GUI.ModalWindow(0, unlockWindow, DrawNotification, string.Empty,GameManager.Skin.window);
		}
		
		if(showChangedHost)
		{
			unlockWindow = GUI.ModalWindow(0, unlockWindow, DrawChangeHostNotification, string.Empty,GameManager.Skin.window);
		}
	}
	
	void DrawNotification(int windowID)
	{
		float buttonWidth = unlockWindow.width*0.8f;
		float buttonStartPosX = (unlockWindow.width - buttonWidth)/2;
		float buttonHeight = buttonWidth/5;
		float buttonStartPosY = unlockWindow.height - (buttonHeight*1.2f);
		GUI.Label(new Rect(0,0,unlockWindow.width,unlockWindow.height),"Failed to download resource, please recheck your internet connection and try again",GameManager.Skin.label);
		// Reload path: clears the prompt state, stops the theme, reloads the scene and destroys
		// this manager.
		if( GUI.Button(new Rect(buttonStartPosX,buttonStartPosY,buttonWidth,buttonHeight),"OK",GameManager.Skin.GetStyle("IAPButton")))
		{
			isWaitingForReload = false;
			loadGUITextureTimeout = 180;
			SoundManager.StopLoopingClip("Theme BG");
			GameManager.ReloadScene();
			Destroy(gameObject);
		}
	}
	
	void DrawChangeHostNotification(int windowID)
	{
		float buttonWidth = unlockWindow.width*0.8f;
		float buttonStartPosX = (unlockWindow.width - buttonWidth)/2;
		float buttonHeight = buttonWidth/5;
		float buttonStartPosY = buttonHeight;
		GUI.Label(new Rect(0,buttonStartPosY,loadingStatusRect.width,buttonHeight*2),"Failed to connect to primary-content.example, now trying to connect to backup-content.example",GameManager.Skin.label);
		if( GUI.Button(new Rect(buttonStartPosX,buttonStartPosY + (buttonHeight* 2.5f),buttonWidth,buttonHeight),"OK",GameManager.Skin.GetStyle("IAPButton")))
		{
			showChangedHost = false;
			loadGUITextureTimeout = 180;
			StartCoroutine(IEStart());
		}
	}
	
	IEnumerator IELoadBatchTextures(int upgradeNumber)
	{
		for(int i=1; i <= 5; i++)
		{
			if(isLoadingTextures[i].Length > upgradeNumber)
			{
				isLoadingTextures[i][upgradeNumber] = true;
			}
		}
		
		// One bundle holds every tank's texture for one upgrade level; the level is formatted as
		// two digits. Caching is keyed by version, so raising version forces new downloads.
		WWW wwwBundle = WWW.LoadFromCacheOrDownload(string.Format("{0}tank0x{1:00}tex422.unity3d", tankTexURL ,upgradeNumber), version);
		singleDownloadingWWW = wwwBundle;
		
		yield return wwwBundle;
		
		if(!string.IsNullOrEmpty(wwwBundle.error))
		{
			//Change HOST
			SwichHost();
		}
		else
		{
			try
			{
				AssetBundle myLoadedAssetBundle = wwwBundle.assetBundle;		
				UnityEngine.Object[] allTexesObj = myLoadedAssetBundle.LoadAll();
				foreach( UnityEngine.Object singleTexObj in allTexesObj)
				{
					// Characters 4-5 of each asset name give the tank index. A parse error or an
					// index outside the arrays throws and is handled by the catch, which switches
					// host.
					int tankNumber = int.Parse( singleTexObj.name.Substring( 4,2) );
					// Assets whose names contain "destroy" fill only the dirty set and leave the
					// loaded flags untouched.
					if(singleTexObj.name.Contains("destroy"))
					{
						dirtyTankTexture[tankNumber][upgradeNumber] = (Texture)singleTexObj;
					}
					else
					{
						tankTexture[tankNumber][upgradeNumber] = (Texture)singleTexObj;
						loadingPriority[tankNumber][upgradeNumber]=-1;
						isLoadingTextures[tankNumber][upgradeNumber] = false;
						isTexturesLoaded[tankNumber][upgradeNumber] = true;
					}
				}
				
				singleDownloadingWWW = null;
				wwwBundle.Dispose();
				// Unload(false) frees the bundle but keeps the loaded textures alive in the
				// arrays.
				myLoadedAssetBundle.Unload(false);
				
				if(upgradeNumber == 4)
				{
					isAllTexLoaded = true;
				}
				
				if(upgradeNumber == 0)
				{
					isFirstbatchLoaded = true;
				}
				if(upgradeNumber == 1)
				{
					isSecondbatchLoaded = true;
				}
				if(upgradeNumber == 2)
				{
					isThirdBatchLoaded = true;
				}
				if(upgradeNumber == 3)
				{
					isFourthBatchLoaded = true;
				}
				if(upgradeNumber == 4)
				{
					isFifthBatchLoaded = true;
				}
			}
			catch
			{
				//Change HOST
				SwichHost();
			}
		}
	}

	IEnumerator IELoadBGTextures()
	{
		isLoadingGUITextures = true;	

		WWW wwwBundle = WWW.LoadFromCacheOrDownload(string.Format("{0}guitex422.unity3d",tankTexURL), version);
		Debug.Log(wwwBundle.url);
		singleDownloadingWWW = wwwBundle;
		
		yield return wwwBundle;	
		if(!string.IsNullOrEmpty(wwwBundle.error))
		{
			Debug.Log(wwwBundle.error);
			//Change HOST
				
			SwichHost();
			// Waits 10 s after a failure before IEStart retries.
			yield return new WaitForSeconds(10);
		}
		else
		{
			try
			{
				AssetBundle myLoadedAssetBundle = wwwBundle.assetBundle;		
				UnityEngine.Object[] allTexesObj = myLoadedAssetBundle.LoadAll();
				for(int i = 0; i < allTexesObj.Length; i ++)
				{
					// guiTexture holds 8 entries; a bundle with more assets throws, and the catch
					// switches host.
					guiTexture[i]= (Texture)allTexesObj[i];
				}
				singleDownloadingWWW = null;
				wwwBundle.Dispose();
				myLoadedAssetBundle.Unload(false);

				isLoadingGUITextures = false;
				isTexturesGUILoaded = true;
			}
			catch (Exception e)
			{
				Debug.Log("Exception " + e.Message);
				//Change HOST
				SwichHost();
			}
		}
	}
	
	public static void LoadMapModel(int mapNumber)
	{
		staticScript.StartCoroutine(staticScript.IELoadMapModels(mapNumber));
	}
	
	IEnumerator IELoadMapModels( int mapNumber)
	{
		_isLoadingSingleMapModel = true;
		string mapBundleName = string.Empty;
		switch(mapNumber)
		{
		case 1:
			mapBundleName = "dock" ;
			break;
		case 2:
			mapBundleName = "desert";
			break;
		case 3:
			mapBundleName = "city";
			break;
		case 4:
			mapBundleName = "forest";
			break;
		case 5:
			mapBundleName = "island";
			break;
		case 6:
			mapBundleName = "hagiang";
			break;
		}
		
		// Map numbers 1..6 choose the bundle name; the shared WWW also feeds
		// TotalDownloadedPercent and the connection check.
		WWW wwwBundle = WWW.LoadFromCacheOrDownload(string.Format("{0}road{1}422.unity3d",tankTexURL, mapBundleName), version);
		singleDownloadingWWW = wwwBundle;
		yield return wwwBundle;
		
		if(!string.IsNullOrEmpty(wwwBundle.error))
		{
			//Change HOST
			SwichHost();
		}
		else
		{
			try
			{
				AssetBundle mapModelBundle = wwwBundle.assetBundle;		
				mapModelObj[mapNumber] = mapModelBundle.mainAsset as GameObject;
				
				// When a game or tutorial scene is active, the model is spawned at once.
				if(GameManager.IsIngameScene() || (InGameTutorialManager.staticScript != null && InGameTutorialManager.IsInGameTutorial))
				{
					Instantiate(mapModelObj[mapNumber]);
				}
				
				singleDownloadingWWW = null;
				wwwBundle.Dispose();
				mapModelBundle.Unload(false);
				
			}
			catch
			{
				//Change HOST
				SwichHost();
			}
		}
		_isLoadingSingleMapModel = false;
	}
	
	IEnumerator IELoadAllMapModels()
	{
		isLoadingMapModels = true;
		
		for(int i=1; i <=6; i++)
		{
			yield return StartCoroutine(IELoadMapModels(i));
			// Each map adds 4% whether or not it loaded; the check below decides success.
			_totalDownloadedPercent += 4;
		}

		isMapModelLoaded = true;
		for(int i=1; i < mapModelObj.Length; i++)
		{
			if(mapModelObj[i] == null)
			{
				isMapModelLoaded = false;
			}
		}
		
		// The loaded models are then destroyed with asset destruction allowed, so the array holds
		// no usable objects after this pass.
		for(int i=1; i < mapModelObj.Length; i++)
		{
			DestroyImmediate(mapModelObj[i],true);
		}
		
		isLoadingMapModels = false;
	}
	
	void TryToAddClip(AudioClip clip)
	{
		for(int i=0; i < bgmClips.Count; i++)
		{
			// Clips are matched by name, so loading the same map twice does not add duplicates.
			if(bgmClips[i] != null && (bgmClips[i]).name == clip.name)
			{
				return;
			}
		}
		bgmClips.Add(clip);
		Debug.Log("Add clip " + clip);
	}
	
	/// <summary>
	/// When shouldUse is false, the bundle is only downloaded into the cache and marked loaded;
	/// when true, its clips are added to bgmClips, plus an extra clip for maps 3 and 4.
	/// </summary>
	IEnumerator IELoadBackgroundMusic(int mapNumber, bool shouldUse)
	{
		// Restarting the 30 s timer resets the value behind LoadBGMProgressPercent for this map.
		tempBGMLoadTimeout = 30;
		isBGMLoadings[mapNumber] = true;
		
		WWW wwwBundle = WWW.LoadFromCacheOrDownload(string.Format("{0}map{1}bgm422.unity3d", tankTexURL,mapNumber), version);
		yield return wwwBundle;
		
		if(!string.IsNullOrEmpty(wwwBundle.error))
		{
			//Change HOST
			Debug.Log(wwwBundle.error + " " + wwwBundle.url);
			SwichHost();
			yield return new WaitForSeconds(10);
		}
		else
		{
			try
			{
				AssetBundle bgmBundle = wwwBundle.assetBundle;		
				Debug.Log("IELoadBackgroundMusic: " + mapNumber);
				
				if(shouldUse)
				{
					AudioClip mainClip = bgmBundle.Load("map" + mapNumber) as AudioClip;
					Debug.Log("mainClip: " + mainClip);
					TryToAddClip(mainClip);
			
					switch(mapNumber)
					{
					case 3:
						AudioClip clip = bgmBundle.Load("map3_intro") as AudioClip;
						Debug.Log("clip: " + clip);
						TryToAddClip(clip);
						break;
					case 4:
						clip = bgmBundle.Load("map4_2") as AudioClip;
						TryToAddClip(clip);
						break;
					}
				}
			
				wwwBundle.Dispose();
				bgmBundle.Unload(false);
				isBGMLoadeds[mapNumber] = true;
			}
			catch
			{
				//Change HOST
				SwichHost();
			}
		}

		isBGMLoadings[mapNumber] = false;
	}
	
	/// <summary>
	/// Drops the current clip list before loading one map's music for use.
	/// </summary>
	public static void LoadBackgroundMusic(int mapNumber)
	{
		for(int i=0; i < bgmClips.Count; i++)
		{
			bgmClips[i] = null;
		}
		bgmClips.Clear();
		Debug.Log("BGM cleared");
		staticScript.StartCoroutine(staticScript.IELoadBackgroundMusic(mapNumber, true));
	}


	IEnumerator IELoadAllBackgroundMusic()
	{
		// Snapshot of clips in use when the pass starts, so ones replaced in the meantime can be
		// destroyed afterwards.
		List<AudioClip> clipsAtPassStart = new List<AudioClip>(bgmClips);
		// Map 2 is fetched first, and the loop then skips it.
		yield return StartCoroutine(IELoadBackgroundMusic(2, false));
		for(int i=1; i <= 6; i++)
		{
			while(GameManager.IsIngameScene())
			{
				yield return new WaitForSeconds(10);
			}
			yield return new WaitForSeconds(0.5f);
			if(i != 2)
			{
				yield return StartCoroutine(IELoadBackgroundMusic( i, false));
			}
		}
		
		for(int i=0; i < clipsAtPassStart.Count; i++)
		{
			if(clipsAtPassStart[i] != null && !bgmClips.Contains(clipsAtPassStart[i]))
			{
				DestroyImmediate(clipsAtPassStart[i],true);
			}
		}
		
		isAllBGMLoaded = true;
		// Success needs maps 1..6 all loaded in this pass; the flags are then cleared, so a failed
		// pass repeats from scratch.
		for(int i=1; i < isBGMLoadeds.Length; i++)
		{
			if(!isBGMLoadeds[i])
			{
				isAllBGMLoaded = false;
			}
			isBGMLoadeds[i] = false;
		}
	}

	public static bool IsDownloadingResources()
	{
		for( int i=1;i < staticScript.isBGMLoadings.Length;i++)
		{
			if(staticScript.isBGMLoadings[i])
			{
				return true;
			}
		}
		
		if(IsLoadingSingleMapModel)
		{
			return true;
		}
		
		if(staticScript.isLoadingGUITextures)
		{
			return true;
		}
		
		// BGM downloads never set singleDownloadingWWW, so they are checked separately above.
		if(staticScript.singleDownloadingWWW != null)
		{
			return true;
		}
		
		return false;
	}
	
	
	public static bool IsBackgroundMusicLoaded( int mapNumber)
	{
		return true;
	}
	
	public static bool IsBackgroundMusicLoadTimeout()
	{
		return true;
	}
	
	public static float LoadBGMProgressPercent(int mapNumber)
	{
		if(staticScript.isBGMLoadeds[mapNumber])
		{
			return (float)100;
		}
		else
		{
			// Integer arithmetic on the timer: with 15 s left, (30 - 15) * 100 / 30 = 50.
			return ((30 - (int)staticScript.tempBGMLoadTimeout) * 100 )/ 30;
		}
	}
	
	public static Texture GetGUITexByName(string texName)
	{
		if(GameManager.IsDebugMode)
		{
			return null;
		}
		foreach( Texture tex in guiTexture)
		{
			if(tex != null && tex.name == texName)
			{
				return tex;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns {tank, upgrade} for the highest priority across tanks 1..5, with ties going to the
	/// lower tank and the first index. If every entry is -1, it returns {0, 0} and marks all
	/// textures loaded.
	/// </summary>
	int[] GetNextTextureToload()
	{
		int retTank = 0;
		int retPriority = -1;	
		int retUpgrade = 0;
		
		int maxPriorityCharacter = Mathf.Max(loadingPriority[1]);
		if( maxPriorityCharacter  > retPriority)
		{
			retTank = 1;
			retPriority = maxPriorityCharacter;
			retUpgrade = Array.IndexOf(loadingPriority[1] , retPriority);
		}
		
		int maxPriorityTanks = Mathf.Max(loadingPriority[2]);
		if( maxPriorityTanks > retPriority)
		{
			retTank = 2;
			retPriority = maxPriorityTanks;
			retUpgrade = Array.IndexOf(loadingPriority[2] , retPriority);
		}
		
		int maxPriorityTriangleFaces = Mathf.Max(loadingPriority[3]);
		if( maxPriorityTriangleFaces > retPriority)
		{
			retTank = 3;
			retPriority = maxPriorityTriangleFaces;
			retUpgrade = Array.IndexOf(loadingPriority[3] , retPriority);
		}
		
		int maxPrioritySquareFaces = Mathf.Max(loadingPriority[4]);
		if( maxPrioritySquareFaces > retPriority)
		{
			retTank = 4;
			retPriority = maxPrioritySquareFaces;
			retUpgrade = Array.IndexOf(loadingPriority[4] , retPriority);
		}
		
		int maxPriorityTurrent = Mathf.Max(loadingPriority[5]);
		if( maxPriorityTurrent > retPriority)
		{
			retTank = 5;
			retPriority = maxPriorityTurrent;
			retUpgrade = Array.IndexOf(loadingPriority[5] , retPriority);
		}
		
		if(retTank == 0)
		{
			isAllTexLoaded = true;
		}
		
		return new int[]{retTank,retUpgrade};
	}

	public static void BumpPriority( int tankNumber, int tankUgrade)
	{
		int[] maxTextureToLoad = staticScript.GetNextTextureToload();
		
		// Sets the requested slot one above the current maximum. For example, with all entries at
		// 0 the winner is tank 1 upgrade 0, so BumpPriority(3, 2) sets that slot to 1.
		staticScript.loadingPriority[tankNumber][tankUgrade] = staticScript.loadingPriority[maxTextureToLoad[0]][maxTextureToLoad[1]] + 1;
	}
	
	public static bool IsTextureLoaded(int tankNumber, int tankUgrade)
	{
		return staticScript.isTexturesLoaded[tankNumber][tankUgrade];
	}
}
