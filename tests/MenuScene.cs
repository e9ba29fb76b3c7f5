using UnityEngine;

/// <summary>
/// The main menu scene (build index 1) as its scene file would give it: the camera, the NGUI root with the
/// menu's panels (found by name in MainMenuManager.Start), the widgets its handlers use, and the profile
/// row prefab. The scene's NGUI buttons send their message names to the returned object.
/// </summary>
public static class MenuScene
{
	/// <summary>Builds scene 1's objects; returns the object carrying MainMenuManager.</summary>
	public static GameObject Build()
	{
		Boot.Prefab("Prefabs/AudioSourceOneShot", typeof(AudioSource));
		GameObject row = Boot.Prefab("Prefabs/ItemLoadRow", typeof(UIDragCamera), typeof(BoxCollider));
		Child(row, "Label").AddComponent<UILabel>();

		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		GameObject root = new GameObject("UI Root", typeof(UIRoot));
		GameObject anchor = Child(root, "Anchor");
		GameObject menuObject = Child(anchor, "MainMenu");
		menuObject.SetActive(false);
		MainMenuManager menu = menuObject.AddComponent<MainMenuManager>();
		menu._rootScript = root.GetComponent<UIRoot>();
		menu.uiTransform = anchor.transform;
		menu.bgLeft = Child(anchor, "BGLeft").AddComponent<Renderer>();
		menu.bgRight = Child(anchor, "BGRight").AddComponent<Renderer>();
		menu.detectIntegrateMenu = Child(anchor, "DetectIntegrateMenu");
		foreach (string panel in new[] { "StartGameCamera", "SettingCamera", "HelpCamera", "ContinueCamera", "ListLoadCamera", "ListAbout" })
			Child(root, panel).AddComponent<Camera>();

		menu.userName = Child(GameObject.Find("StartGameCamera"), "UserName").AddComponent<UIInput>();

		GameObject continuePanel = GameObject.Find("ContinueCamera");
		menu.deleteContinueBtn = Button(continuePanel, "DeleteButton");
		menu.loadContunueBtn = Button(continuePanel, "LoadButton");
		GameObject listPanel = GameObject.Find("ListLoadCamera");
		listPanel.AddComponent<UIDraggableCamera>();
		menu._grid = Child(listPanel, "Grid").AddComponent<UIGrid>();

		GameObject settingPanel = GameObject.Find("SettingCamera");
		menu.bgmSlider = Slider(settingPanel, "BGMSlider", menuObject, "OnSliderChangeBGM", out menu._thumbBGM);
		menu.sfxSlider = Slider(settingPanel, "SFXSlider", menuObject, "OnSliderChangeSFX", out menu._thumbSFX);
		menu.hideObjectFor102 = Child(settingPanel, "Controllers");
		menu.optionLists = new UISelectedOption[3];
		for (int i = 0; i < 3; i++)
		{
			UISelectedOption option = Child(menu.hideObjectFor102, "Controller" + (i + 1)).AddComponent<UISelectedOption>();
			option.texs = new Texture[] { new Texture2D(1, 1) { name = "option" }, new Texture2D(1, 1) { name = "option_border" } };
			option.bg = Child(option.gameObject, "BG").AddComponent<Renderer>();
			menu.optionLists[i] = option;
		}
		menuObject.SetActive(true);
		return menuObject;
	}

	/// <summary>
	/// Makes the menu scene's objects appear when level 1 loads, then loads it as the title screen does
	/// (GameManager.LoadScene(1)); returns the menu object once it is there.
	/// </summary>
	public static GameObject Open()
	{
		GameObject menu = null;
		PlayerLoop.LevelLoaded = level => { if (level == 1) menu = Build(); };
		GameManager.LoadScene(1);
		World.RunUntil(() => menu != null && !GameManager.IsLoadingLevel, 200);
		return menu;
	}

	/// <summary>
	/// A press on one of the scene's NGUI buttons: its message is sent to the target during a frame's Update,
	/// as NGUI's UICamera sends it, and that frame is run to its end.
	/// </summary>
	public static void Press(GameObject target, string message)
	{
		ButtonPress press = new GameObject("Press").AddComponent<ButtonPress>();
		press.target = target;
		press.message = message;
		World.Run(1);
	}

	class ButtonPress : MonoBehaviour
	{
		public GameObject target;
		public string message;

		void Update()
		{
			Destroy(gameObject);
			target.SendMessage(message);
		}
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static ButtonControl Button(GameObject parent, string name)
	{
		GameObject button = Child(parent, name);
		button.AddComponent<BoxCollider>();
		button.AddComponent<UIButtonColor>();
		ButtonControl control = button.AddComponent<ButtonControl>();
		control.bgRender = Child(button, "Background").AddComponent<Renderer>();
		control._text = Child(button, "Label").AddComponent<UILabel>();
		control.enableMat = new Material(Shader.Find("Unlit/Transparent Colored")) { name = "ButtonEnable" };
		control.disableMat = new Material(Shader.Find("Unlit/Transparent Colored")) { name = "ButtonDisable" };
		return control;
	}

	static UISlider Slider(GameObject parent, string name, GameObject receiver, string function, out Transform thumb)
	{
		GameObject slider = Child(parent, name);
		thumb = Child(slider, "Thumb").transform;
		UISlider control = slider.AddComponent<UISlider>();
		control.eventReceiver = receiver;
		control.functionName = function;
		return control;
	}
}
