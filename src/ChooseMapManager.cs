/*
 * Runs the map selection screen: a carousel of map transforms moved by arrow keys, swipes or
 * buttons, a difficulty selector, and buttons that go back, start a race or start the tutorial.
 * Start lays the carousel out instantly, after which NextShow and PrevShow change indexShowing and
 * UpdateSelectedMap tweens every map to its slot. PlayGame starts a single-player race through
 * RPCPlayGame, which turns indexShowing into a game mode, or starts matchmaking in multiplayer.
 * Three click flags shared by the back, play and tutorial handlers let only one of them take
 * effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using Smart;

public class ChooseMapManager : MonoBehaviour {
	public Transform[] listMap;

	/// <summary>
	/// Index into listMap of the centered map, which NextShow and PrevShow keep within 0 to
	/// listMap.Length - 1.
	/// </summary>
	public int indexShowing = 0;

	public InputChooseManager inputManager;
	
	/// <summary>
	/// Difficulty index from 0 to 3, used to read Common.difficulty and loaded from PlayerData in
	/// Awake.
	/// </summary>
	public int difficultyMap = 0;

    private bool isHosting = false;
    private string playerIP = "";
    private int playerPort;

    public Transform bgTransform;
    public Transform buttonsTransform;
    public Transform tutorialButtonTransform;
    public Transform difficultGroupTransform;
    public Transform tutorialTransform; 

    public Renderer bgLeft;
    public Renderer bgRight;

    public UILabel nextButtonText;
    public UILabel backButtonText;
    public UILabel difficulteyButtonText;

    /// <summary>
    /// Each flag is set once a back, play or tutorial click is accepted and is never cleared here,
    /// so later clicks on any of these buttons are ignored.
    /// </summary>
    private bool wasClickBackBtn = false;
    private bool wasClickPlayBtn = false;
    private bool wasClickPlayTutBtn = false;

    private string hostIP = string.Empty;
    private string hostPort = string.Empty;

    private List<string> hostNames = new List<string>();

	void Awake()
	{
        // Builds with version 102 or lower get no tutorial button.
        if (GameManager.CurrentVersion <= 102)
        {
            tutorialButtonTransform.gameObject.SetActive(false);
        }

		difficultyMap = PlayerData.GetCurrentDifficulty();
		difficulteyButtonText.text = Common.difficulty[difficultyMap];
	}

	// Use this for initialization
	void Start () {
        ScaleScene();

		if (!inputManager)
		{
			inputManager = gameObject.GetComponent<InputChooseManager>();
		}
		
		// A right swipe shows the previous map and a left swipe the next one.
		inputManager._SlideRight += PrevShow;
		inputManager._SlideLeft += NextShow;

        // Places the maps without tweens, stars or the change sound, so the screen opens already
        // laid out.
        UpdateSelectedMapImmediately();

        bgLeft.material.mainTexture = TankTextureManager.GetGUITexByName("map1");
		bgRight.material.mainTexture = TankTextureManager.GetGUITexByName("map2");
        
		if (GameManager.IsMultiplay)
		{
            difficultGroupTransform.gameObject.SetActive(false);
            tutorialTransform.gameObject.SetActive(false);
		}

        if (GameManager.IsAdEnabled)
        {
            GameManager.CreateAdmobBanner(AdMobAndroidAd.phone320x50, AdMobAdPlacement.BottomCenter);
        }
	}
	
	// Update is called once per frame
	void Update () {
		// GetKey is true on every frame the key is held, and the tween guard in PrevShow and
		// NextShow limits this to one step per finished 0.5 second tween.
		if (Input.GetKey (KeyCode.LeftArrow) )
		{
			PrevShow ();		
		}
		if (Input.GetKey (KeyCode.RightArrow)) 
		{
			NextShow ();
		}
		
		// Past index 6 the Next label is emptied outside the Windows editor, and PlayGame refuses
		// to start while that label is empty; moving back to 6 or below restores it.
		if (indexShowing > 6 && !(Application.platform == RuntimePlatform.WindowsEditor) && nextButtonText.text != string.Empty)
		{
            HidePlayButton();
		}
		else if (indexShowing <= 6 && nextButtonText.text == string.Empty)
		{
		    nextButtonText.text = "Next";
		}
	}

    private void HidePlayButton()
    {
        nextButtonText.text = string.Empty;
    }

    private void UpdateSelectedMapImmediately()
    {
        for (int i = 0; i < listMap.Length; ++i)
        {
            if (i == indexShowing)
            {
                listMap[i].transform.localPosition = new Vector3(-0.155f, 0.3f, 0.0f);
            }
            else
            {
                // With indexShowing 2 and i 0, x is 0.3 * 2 - 0.155 = 0.445; the clamps at 1.045
                // and -1.355 equal four slots to either side, so farther maps pile up at the edge.
                float x = 0.3f * (indexShowing - i) - 0.155f;
                if (x > 1.045f)
                    x = 1.045f;
                if (x < -1.355f)
                    x = -1.355f;

                listMap[i].transform.localPosition = new Vector3(x, -10, -0.15f);
            }
        }
    }

	/// <summary>
	/// Tweens the centered map to the front with its stars shown and z scale 1.3, and every other
	/// map to its slot offset below with stars hidden and z scale 0.8, then plays the change sound.
	/// </summary>
	private void UpdateSelectedMap()
	{
		for (int i=0; i < listMap.Length; i++)
		{
			if (i == indexShowing)
			{
				listMap[i].GetComponent<MapItem>().ShowStarForMap();
				MoveMap(i, -0.155f, 0.3f, 0, 1.3f);
			}
			else
			{
				listMap[i].GetComponent<MapItem>().HideStar();
				
				//  0.3f - khoảng cách giữa 2 map; -0.155f - vị trí của map ngay chính giữa Camera
				float x = 0.3f * (indexShowing - i) - 0.155f;
				if (x > 1.045f)
					x = 1.045f;
				if (x < -1.355f)
					x = -1.355f;
				
				MoveMap(i, x, -10, -0.15f, 0.8f);
			}
		}

        SoundManager.PlayClipEnum(SoundClipEnum.changeMap, 0f);
	}
	
	/// <summary>
	/// Starts two 0.5 second local-space iTweens on the map, one moving it to (_x, _y, _z) and one
	/// scaling only its z to zScale.
	/// </summary>
	private void MoveMap(int _index, float _x, float _y, float _z, float zScale)
	{
		Hashtable ht = new Hashtable();
		ht.Add ("x", _x);
		ht.Add ("y", _y);
		ht.Add ("z", _z);
		ht.Add ("time", 0.5f);
		ht.Add ("islocal", true);
		iTween.MoveTo(listMap[_index].gameObject, ht);

        ht.Clear();
		ht.Add ("z", zScale);
		
		ht.Add ("time", 0.5f);
		ht.Add ("islocal", true);
		
		iTween.ScaleTo(listMap[_index].gameObject, ht);
	}

	private void NextShow()
	{
        // An iTween component on the current map means its tween is still running, so the step is
        // skipped.
        if (listMap[indexShowing].GetComponent<iTween>() != null)
            return;

		indexShowing +=1;
		// Stops at the last map instead of wrapping around.
		if (indexShowing >= listMap.Length)
		{
			indexShowing = (listMap.Length-1);
		}
		
		UpdateSelectedMap();
	}

	private void PrevShow()
	{
        if (listMap[indexShowing].GetComponent<iTween>() != null)
            return;

		indexShowing -=1;
		if (indexShowing < 0)
		{
			indexShowing = 0;
		}
		
		UpdateSelectedMap();
	}

	private void BackMainMenu()
	{
        // Any click already accepted by this, PlayGame or PlayTutorialGame blocks this one.
        if (wasClickBackBtn || wasClickPlayBtn || wasClickPlayTutBtn)
        {
            return;
        }
        
        // Emptying both labels hides the button text while the scene loads.
        nextButtonText.text = string.Empty;
        backButtonText.text = string.Empty;

        wasClickBackBtn = true;

        SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, this.bgTransform);

        GameManager.LoadScene(2);
	}

	private void BackDifficulty()
	{
		// Stops at 0, as NextDifficulty stops at 3, while Difficulty wraps from 3 back to 0.
		if (difficultyMap > 0)
		{
            SoundManager.PlayClipEnum(SoundClipEnum.button_click);
			difficultyMap--;
			difficulteyButtonText.text = Common.difficulty[difficultyMap];
		}
	}

	private void NextDifficulty()
	{
		if (difficultyMap < 3)
		{
            SoundManager.PlayClipEnum(SoundClipEnum.button_click);
			difficultyMap++;
			difficulteyButtonText.text = Common.difficulty[difficultyMap];
		}
	}

	private void Difficulty()
	{
        SoundManager.PlayClipEnum(SoundClipEnum.button_click);

        if (difficultyMap >= 3)
		{
			difficultyMap = 0;
		}
		else
		{
			difficultyMap += 1;
		}

		difficulteyButtonText.text = Common.difficulty[difficultyMap];
	}

	#region Play Game

	//Co kiem tra nut next co dang hien thi hay khong
	private void PlayGame()
	{
        // The empty Next label check also blocks play on maps past index 6 outside the Windows
        // editor.
        if (wasClickBackBtn || wasClickPlayBtn || wasClickPlayTutBtn || nextButtonText.text == string.Empty)
        {
            return;
        }
        
        nextButtonText.text = string.Empty;
        backButtonText.text = string.Empty;

        wasClickPlayBtn = true;

        SoundManager.StopLoopingClip("Theme BG");
        SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, this.bgTransform);

        //Single Play => Play Now
        if (GameManager.IsMultiplay == false)
        {
            RPCPlayGame();
        }
        else
        {
            //  Multi Play => Enter Matching room
            NetworkControllerManager.StartMatching();
        }
	}

	private void PlayTutorialGame()
	{
        if (wasClickBackBtn || wasClickPlayBtn || wasClickPlayTutBtn)
        {
            return;
        }
        
        nextButtonText.text = string.Empty;
        backButtonText.text = string.Empty;

        wasClickPlayTutBtn = true;

        SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, this.bgTransform);

        GameManager.StartInGameTutorial();
	}

    [RPC]
    private void RPCPlayGame()
    {
        // Leaves tutorial mode when a tutorial manager instance exists, so a normal race starts.
        if (InGameTutorialManager.staticScript != null)
        {
            InGameTutorialManager.IsInGameTutorial = false;
        }

        // The tank is passed as ShowRoomManager's selected number plus one, here and for the Grand
        // Prix.
        GameManager.UsedTrialWeapon(ShowRoomManager.selectedTankNumber + 1, ShowRoomManager.selectedTankUpgradeNumber);

        // Carousel index 0 starts the Grand Prix with the chosen tank, indices 1 to 8 start normal
        // mode with the number listed for each, and any other index only plays the bad sound.
        switch (indexShowing)
        {
            case 0:
                GameManager.StartGrandPrix(ShowRoomManager.selectedTankNumber + 1, ShowRoomManager.selectedTankUpgradeNumber, difficultyMap);
                break;

            case 3:
                GameManager.StartNormalMode(4, difficultyMap);
                break;

            case 2:
                GameManager.StartNormalMode(5, difficultyMap);
                break;

            case 1:
                GameManager.StartNormalMode(9, difficultyMap);
                break;

            case 4:
                GameManager.StartNormalMode(7, difficultyMap);
                break;

            case 5:
                GameManager.StartNormalMode(6, difficultyMap);
                break;

            case 6:
                GameManager.StartNormalMode(8, difficultyMap);
                break;

            case 7:
                GameManager.StartNormalMode(9, difficultyMap);
                break;

            case 8:
                GameManager.StartNormalMode(9, difficultyMap);
                break;

            default:
                SoundManager.PlayClipEnum(SoundClipEnum.bad, 0f);
                break;
        }
	}

	#endregion

    void OnGUI()
    {
    }

    private void LaunchServer()
    {
        // Uses NAT punchthrough only when the machine has no public address, then opens a server
        // for 32 connections on port 25000, registers it with the master server under the profile
        // ID and records the local address and port.
        bool useNat = !Network.HavePublicAddress();

        Network.InitializeServer(32, 25000, useNat);
        MasterServer.RegisterHost("TankAutoMatching", GameManager.ProfileID);

        playerIP = Network.player.ipAddress;
        playerPort = Network.player.port;
    }

    /// <summary>
    /// Coroutine that asks the master server for hosts of the same game type, waits five seconds,
    /// then adds each host's game name to hostNames without clearing earlier entries.
    /// </summary>
    private System.Collections.IEnumerator ConnectServer()
    {
        MasterServer.RequestHostList("TankAutoMatching");

        yield return new WaitForSeconds(5);

        HostData[] hostDatas = MasterServer.PollHostList();

        foreach (HostData singleHostData in hostDatas)
        {
            hostNames.Add(singleHostData.gameName);
        }
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
        
    }

    void OnConnectedToServer()
    {
        // Stores the local player's network number, parsed from its string form.
        GameManager.NetworkNumber = int.Parse(Network.player.ToString());
    }

    //0.85 - 3:2
    //0.9 - 5:8
    //0.75 - 3:4

    private void ScaleScene()
    {
        // Each test compares the screen with an aspect ratio and accepts a difference under 5, so
        // 960x640 gives 1920 - 1920 = 0 and matches 3:2; screens matching none of the three keep
        // their scale.
        if (Mathf.Abs(Screen.width * 2 - Screen.height * 3) < 5)
        {
            //  Scale 0.85
            bgTransform.localScale = new Vector3(0.85f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.85f, bgTransform.localScale.y, bgTransform.localScale.z);
        }
        else if(Mathf.Abs(Screen.width * 5 - Screen.height * 8) < 5)
        {
            //  Scale 0.9
            bgTransform.localScale = new Vector3(0.9f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.9f, bgTransform.localScale.y, bgTransform.localScale.z);
        }
        else if (Mathf.Abs(Screen.width * 3 - Screen.height * 4) < 5)
        {
            //  Scale 0.75
            bgTransform.localScale = new Vector3(0.75f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.75f, bgTransform.localScale.y, bgTransform.localScale.z);
        }   
    }

    #region Update Map 6,7,8

    /// <summary>
    /// Jumps the carousel straight to map 6 through the normal tweened update, and the two handlers
    /// below do the same for maps 7 and 8.
    /// </summary>
    private void ClickMap6ComingSoon()
    {
        indexShowing = 6;

        UpdateSelectedMap();
    }

    private void ClickMap7ComingSoon()
    {
        indexShowing = 7;

        UpdateSelectedMap();
    }

    private void ClickMap8ComingSoon()
    {
        indexShowing = 8;

        UpdateSelectedMap();
    }

    #endregion
}
