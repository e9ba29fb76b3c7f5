/*
 * Runs the main menu as a small state machine. showState records which panel is open, and every
 * click handler plays the click sound first, then does nothing unless the menu is in that
 * handler's state. Start looks up the panel cameras by scene name and hides them. Opening a panel
 * turns on its cameras plus detectIntegrateMenu and sets the state, and closing it turns them off
 * and goes back to main. Profiles come from PlayerData, and saved ones are listed as rows named by
 * profile ID. Settings map 0–10 volumes onto 0–1 sliders and save volumes and controller type to
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuManager : MonoBehaviour
{
	GameObject startGameCamera;
	GameObject settingCamera;
	GameObject helpCamera;
	GameObject continueCamera;
	GameObject listLoadCamera;
	GameObject SelectedItemLoad;
	GameObject listAboutCamera;
	
	public GameObject hideObjectFor102;
	
	/// <summary>
	/// The menu always starts in main, so only ClickStartGame, ClickContinue, ClickSetting and
	/// ClickHelp can act until one of them changes the state.
	/// </summary>
	MainMenuState showState = MainMenuState.main;
	
	public UIGrid _grid;
	public UIInput userName;
	public UITexture logoTex;
	public UIRoot _rootScript;
	public Transform uiTransform;
	//this is the slider that will control the bgm volume and it will ranged between 0 and 1 for it depends on 10 palets
	public UISlider bgmSlider;
	//this is the slider that will control the sfx volume and it will ranged between 0 and 1 for it depends on 10 palets
	public UISlider sfxSlider;
	public Transform _thumbBGM;
	public Transform _thumbSFX;
	
	private float TIMERESETLOGO = 1f;
	
	public ButtonControl deleteContinueBtn;
	public ButtonControl loadContunueBtn;

	/// <summary>
	/// Set when the name-entry panel was opened from the continue list, so that cancelling returns
	/// to that list instead of the main menu.
	/// </summary>
	bool isNewContinue;
	
	void Start()
	{
		// Scaling runs before any lookup or panel work, so the UI root already has its
		// screen-ratio scale when panels are first shown.
		ScaleScene();
		
		// The six panel objects are found by exact scene name; the SetActive calls below assume
		// every one of them exists in the scene.
		if (!startGameCamera)
		{
			startGameCamera = GameObject.Find("StartGameCamera");
		}
		
		if (!settingCamera)
		{
			settingCamera = GameObject.Find("SettingCamera");
		}
		
		if (!helpCamera)
		{
			helpCamera = GameObject.Find("HelpCamera");
		}
		
		if (!continueCamera)
		{
			continueCamera = GameObject.Find("ContinueCamera");
		}
		
		if (!listLoadCamera)
		{
			listLoadCamera = GameObject.Find("ListLoadCamera");
		}
		
		if (!listAboutCamera)
		{
			listAboutCamera = GameObject.Find("ListAbout");
		}
		// All panels start hidden, so only the main menu is visible while showState is main.
		startGameCamera.SetActive(false);
		settingCamera.SetActive(false);
		helpCamera.SetActive(false);
		continueCamera.SetActive(false);
		listLoadCamera.SetActive(false);
		listAboutCamera.SetActive(false);
		
		bgLeft.material.mainTexture = TankTextureManager.GetGUITexByName("menu1");
		bgRight.material.mainTexture = TankTextureManager.GetGUITexByName("menu2");
		// Versions up to 102 hide this object, and ClickSetting also skips the controller option
		// borders for them.
		if (GameManager.CurrentVersion <= 102)
		{
			hideObjectFor102.SetActive(false);
		}
		
		if (GameManager.IsAdEnabled)
		{
			GameManager.CreateAdmobBanner(AdMobAndroidAd.phone320x50, AdMobAdPlacement.BottomLeft);
		}
	}
	
	void ClickStartGame()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState.main)
			return;
		// With a current profile set, the game resumes it directly and loads scene 2; with none,
		// the name-entry panel opens instead.
		if (PlayerData.GetCurrentProfile() != string.Empty)
		{
			Debug.Log("Click Start Game");
			ShowRoomManager.selectedTankNumber = 4;
			ShowRoomManager.zAngleShowing = 280f;
			GameManager.ClearProfile();
			GameManager.ProfileID = PlayerData.GetCurrentProfile();
			PlayerData.LoadProfile(PlayerData.GetCurrentProfile());
			Debug.Log("Click Start Game after load profile");
			GameManager.LoadScene(2);
		}
		else
		{
			startGameCamera.SetActive(true);
			detectIntegrateMenu.SetActive(true);
			showState = MainMenuState.startgame;
		}
	}
	
	void ClickContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState.main)
			return;
		LoadListProfile();
		continueCamera.SetActive(true);
		listLoadCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		showState = MainMenuState._continue;
	}
	
	void ClickSetting()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState.main)
			return;
		settingCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		// Stored volumes run 0–10 and the sliders 0–1, so a bgmVolume of 7 shows as 0.7.
		bgmSlider.sliderValue = SoundManager.bgmVolume/10f;
		sfxSlider.sliderValue = SoundManager.sfxVolume/10f;
		showState = MainMenuState.setting;
		
		// With no saved entry the controller defaults to SINGLE; the value is written back to
		// PlayerPrefs only by SaveSetting.
		if (!PlayerPrefs.HasKey("TypeController"))
		{
			GameManager.TypeController = (int) eControllerType.SINGLE;
		}
		else
		{
			GameManager.TypeController = PlayerPrefs.GetInt("TypeController");
		}
		
		if ((GameManager.CurrentVersion > 102))
		{
			UpdateSelectedOptionController();	
		}
	}
	
	
	void ClickHelp()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState.main)
			return;
		helpCamera.SetActive(true);
		listAboutCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		showState = MainMenuState.help;
	}
	
	void SubmitStartGame()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState.startgame)
			return;
		// An existing name only plays the bad sound and leaves the panel open for another entry.
		if (PlayerData.IsProfileExisted(userName.text))
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad, 0, uiTransform);
		}
		else
		{
			ShowRoomManager.selectedTankNumber = 4;
			ShowRoomManager.zAngleShowing = 280f;
			GameManager.StaticSript.CreateNewProfile(userName.text);
          	GameManager.IsMultiplay = false;
          	GameManager.LoadScene(2);
		}
	}
	
	void CancelStartGame()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState.startgame)
			return;
		// Without isNewContinue the panel returns to main and releases detectIntegrateMenu. In the
		// other branch detectIntegrateMenu stays on, because the continue panel uses it too.
		if (!isNewContinue)
		{
			startGameCamera.SetActive(false);
			detectIntegrateMenu.SetActive(false);
			showState = MainMenuState.main;	
		}
		else
		{
			isNewContinue = false;
			startGameCamera.SetActive(false);
			continueCamera.SetActive(true);
			listLoadCamera.SetActive(true);
			showState = MainMenuState._continue;	
		}
	}
	
	void LoadContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState._continue)
			return;
		// Unity's implicit bool is false for a destroyed object, so a row removed by a list
		// refresh counts as no selection here.
		if (!SelectedItemLoad)
			return;
		ShowRoomManager.selectedTankNumber = 4;
		ShowRoomManager.zAngleShowing = 280f;
		GameManager.ClearProfile();
		// Rows are named after their profile ID in LoadListProfile, so the selected row's name is
		// the profile to load.
		GameManager.ProfileID = SelectedItemLoad.name;
		PlayerData.LoadProfile(SelectedItemLoad.name);
		GameManager.IsMultiplay = false;
		GameManager.LoadScene(2);
	}
	
	void NewContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState._continue)
			return;
		// Records the detour so that CancelStartGame goes back to the continue list.
		isNewContinue = true;
		continueCamera.SetActive(false);
		listLoadCamera.SetActive(false);
		startGameCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		showState = MainMenuState.startgame;	
	}
	
	void CancelContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState._continue)
			return;
		continueCamera.SetActive(false);
		listLoadCamera.SetActive(false);
		detectIntegrateMenu.SetActive(false);
		// The rows are destroyed on close and rebuilt by ClickContinue, so the list always
		// reflects PlayerData when it is reopened.
		ClearListProfile();
		showState = MainMenuState.main;	
	}
	
	void DeleteContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (showState != MainMenuState._continue)
			return;
		if (!SelectedItemLoad)
			return;
		PlayerData.DeleteProfile(SelectedItemLoad.name);
		// The profile is deleted first, then the list is rebuilt from PlayerData in a coroutine so
		// that the deleted row is gone.
		StartCoroutine(IEDeleteContinue());
	}
	
	IEnumerator IEDeleteContinue()
	{
		ClearListProfile();
		// Destroy takes effect at the end of the frame, so waiting here lets the old rows
		// disappear before the new ones are added and the grid repositions.
		yield return new WaitForSeconds(0f);
		LoadListProfile();
	}
	
	void ClearListProfile()
	{
		// Indexing stays valid while destroying because Destroy is deferred, so the child count
		// does not shrink during the loop.
		for (int i=0; i < _grid.transform.GetChildCount(); i++)
		{
			Destroy(_grid.transform.GetChild(i).gameObject);
		}
	}
	
	void LoadListProfile()
	{
		List<string> listProfiles = PlayerData.GetListProfile();
		for (int i=0; i < listProfiles.Count; i++)
		{
			// Each profile becomes a prefab row that drags the list camera and sends
			// SelectLoadGame to this object when clicked.
			GameObject itemLoad = (GameObject)Instantiate(Resources.Load("Prefabs/ItemLoadRow"));
			itemLoad.GetComponent<UIDragCamera>().draggableCamera = listLoadCamera.GetComponent<UIDraggableCamera>();
			UIButtonMessage buttonMessage = itemLoad.AddComponent<UIButtonMessage>();
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "SelectLoadGame";
			itemLoad.name = listProfiles[i];
			itemLoad.transform.FindChild("Label").GetComponent<UILabel>().text = listProfiles[i];
			itemLoad.transform.parent = _grid.transform;
			// The row for the current profile is preselected, so Load and Delete act on it without
			// a click.
			if (PlayerData.GetCurrentProfile() == listProfiles[i])
			{
				SelectLoadGame(itemLoad);
			}
		}
		// Delete and Load are shown only when at least one profile exists.
		if (listProfiles.Count > 0)
		{
			deleteContinueBtn.VisibleButton();
			loadContunueBtn.VisibleButton();
		}
		else
		{
			deleteContinueBtn.InvisibleButton();
			loadContunueBtn.InvisibleButton();
		}
		_grid.Reposition();
	}
	
	/// <summary>
	/// Receives the clicked row. It turns the previous selection's label black and the new one's
	/// white, then stores the new row for LoadContinue and DeleteContinue.
	/// </summary>
	void SelectLoadGame(GameObject obj)
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform);
		if (SelectedItemLoad)
		{
			SelectedItemLoad.transform.FindChild("Label").GetComponent<UILabel>().color = Color.black;
		}
		obj.transform.FindChild("Label").GetComponent<UILabel>().color = Color.white;
		SelectedItemLoad = obj;
	}
	
	void CancelHelp()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform, 1f);
		if (showState != MainMenuState.help)
			return;
		helpCamera.SetActive(false);
		listAboutCamera.SetActive(false);
		detectIntegrateMenu.SetActive(false);
		showState = MainMenuState.main;	
	}
	
	void SaveSetting()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform, 1f);
		if (showState != MainMenuState.setting)
			return;
		// Converts the 0–1 slider values back to the 0–10 scale, so a slider at 0.35 stores 3.5.
		SoundManager.bgmVolume = bgmSlider.sliderValue*10f;
		SoundManager.sfxVolume = sfxSlider.sliderValue*10f;
		SoundManager.UpdateVolume();
        PlayerPrefs.SetFloat("sfxSoundVolume", SoundManager.sfxVolume);
        PlayerPrefs.SetFloat("bgmSoundVolume", SoundManager.bgmVolume);
        settingCamera.SetActive(false);
		detectIntegrateMenu.SetActive(false);
		// The controller choice made with the option buttons is persisted only here.
		PlayerPrefs.SetInt("TypeController", GameManager.TypeController);
		showState = MainMenuState.main;
	}
	
	void CancelSetting()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, uiTransform, 1f);
		if (showState != MainMenuState.setting)
			return;
		// Closing discards slider changes. A controller choice already written to
		// GameManager.TypeController stays for this run, while PlayerPrefs keeps the old value.
		settingCamera.SetActive(false);
		detectIntegrateMenu.SetActive(false);
		showState = MainMenuState.main;
	}
	
	public UISelectedOption[] optionLists;
	
	/// <summary>
	/// Shows a border only on the option whose array index equals TypeController, so optionLists
	/// must be ordered by eControllerType's integer values.
	/// </summary>
	void UpdateSelectedOptionController()
	{
		for (int i = 0; i < optionLists.Length; i++)
		{
			if (i == GameManager.TypeController)
			{
				optionLists[i].ShowBorder();
			}
			else
			{
				optionLists[i].HideBorder();
			}
		}
	}
	
	/// <summary>
	/// These three handlers set DOUBLE, BOUNCE and SINGLE respectively, then refresh the borders.
	/// </summary>
	void SelectedController1()
	{
		GameManager.TypeController = (int) eControllerType.DOUBLE;
		UpdateSelectedOptionController();
	}
	void SelectedController2()
	{
		GameManager.TypeController = (int) eControllerType.BOUNCE;
		UpdateSelectedOptionController();
	}
	void SelectedController3()
	{
		GameManager.TypeController = (int) eControllerType.SINGLE;
		UpdateSelectedOptionController();
	}
	
	void ScaleScene()
	{
		// Matches the screen ratio within 5 pixels of cross-product difference: 960x640 gives 1920
		// against 1920, so it counts as 3:2. The next checks match 8:5 (1280x800) and 4:3
		// (1024x768), and other ratios keep the existing scale.
		if (Mathf.Abs(Screen.width * 2 - Screen.height * 3) < 5)
		{
			_rootScript.manualHeight = 600;
			uiTransform.localScale = new Vector3(0.705f, 0.75f, uiTransform.localScale.z);
		}
		else if (Mathf.Abs(Screen.width * 5 - Screen.height * 8) < 5)
		{
			uiTransform.localScale = new Vector3(0.9f, uiTransform.localScale.y, uiTransform.localScale.z);
		}
		else if (Mathf.Abs(Screen.width * 3 - Screen.height * 4) < 5)
		{
			uiTransform.localScale = new Vector3(0.75f, uiTransform.localScale.y, uiTransform.localScale.z);
		}
	}
	
	public void OnSliderChangeBGM(float _value)
	{
		// Moves the custom thumb along 88 local units of track, so a value of 0.5 puts it at x 44.
		_thumbBGM.localPosition = new Vector3(0f + 88f * _value, _thumbBGM.localPosition.y, _thumbBGM.localPosition.z);
	}
	
	public void OnSliderChangeSFX(float _value)
	{
		_thumbSFX.localPosition = new Vector3(0f + 88f * _value, _thumbSFX.localPosition.y, _thumbSFX.localPosition.z);
	}
	
	void OnGUI()
	{
		
	}
	
	#region Multiplayer
	public GameObject detectIntegrateMenu;
	public Renderer bgLeft;
	public Renderer bgRight;
	
	/// <summary>
	/// Caches the profile list and flags that it has been loaded.
	/// </summary>
	void LoadMultiplayProfiles()
	{
		listMPProfiles = PlayerData.GetListProfile();
		isListProfileMultiplayLoaded = true;
	}
	
	List<string> listMPProfiles = new List<string>();
	bool isListProfileMultiplayLoaded = false;
	#endregion
}
