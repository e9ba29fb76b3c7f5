using UnityEngine;

/// <summary>
/// The showroom scene (build index 2) as its scene file would give it: the camera, the ShowRoomManager object
/// (with the swipe reader InputChooseManager), the pedestal with the five tanks and their models, the lock and
/// loading overlays, the stat bars and labels, and the NGUI buttons of the models (UnlockUpgradeButton), which
/// send OnUpgradeClick with themselves to the ShowRoomManager object.
/// </summary>
public static class ShowroomScene
{
	/// <summary>The object carrying ShowRoomManager: the scene's NGUI buttons send their messages to it.</summary>
	public static GameObject Showroom;
	/// <summary>The model buttons, by model index (UnlockUpgradeButton reads the index after the 11-letter name prefix).</summary>
	public static GameObject[] UpgradeButtons;

	public static ShowRoomManager Build()
	{
		// The player of the scene's one-shot sounds (button clicks, the pedestal's turn).
		Boot.Prefab("Prefabs/AudioSourceOneShot", typeof(AudioSource));
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";

		Showroom = new GameObject("ShowRoomManager");
		Showroom.SetActive(false);
		ShowRoomManager showroom = Showroom.AddComponent<ShowRoomManager>();
		InputChooseManager input = Showroom.AddComponent<InputChooseManager>();
		input._viewCamera = camera.GetComponent<Camera>();
		showroom.inputManager = input;

		showroom.pedestal = MenuScene.Child(Showroom, "Pedestal").transform;
		showroom.listCar = new Transform[Common.numberTypeCar];
		for (int tank = 1; tank <= Common.numberTypeCar; tank++)
		{
			GameObject car = MenuScene.Child(showroom.pedestal.gameObject, "Tank" + tank);
			CarShowRoom carShowRoom = car.AddComponent<CarShowRoom>();
			carShowRoom.transformerUpgrades = new int[0];
			carShowRoom.upgrades = new Transform[Common.MaxUpgradeNumber(tank)];
			for (int model = 0; model < carShowRoom.upgrades.Length; model++)
			{
				GameObject body = MenuScene.Child(car, "Model" + model);
				MenuScene.Child(body, "Body").AddComponent<Renderer>();
				body.SetActive(false);
				carShowRoom.upgrades[model] = body.transform;
			}
			showroom.listCar[tank - 1] = car.transform;
		}
		GameObject blockBox = MenuScene.Child(Showroom, "BlockBox");
		blockBox.AddComponent<BoxCollider>().enabled = false;
		showroom.blockBoxTransform = blockBox.transform;
		showroom.LockTank = MenuScene.Child(Showroom, "LockTank");
		showroom.loadingImageObj = MenuScene.Child(Showroom, "LoadingImage");

		showroom.bgTransform = MenuScene.Child(Showroom, "Background").transform;
		showroom.bgLeft = MenuScene.Child(showroom.bgTransform.gameObject, "BGLeft").AddComponent<Renderer>();
		showroom.bgRight = MenuScene.Child(showroom.bgTransform.gameObject, "BGRight").AddComponent<Renderer>();
		GameObject buttons = MenuScene.Child(Showroom, "Buttons");
		showroom.buttonsTransform = buttons.transform;
		showroom.showSkillBtnTransform = MenuScene.Child(buttons, "ShowSkillButton").transform;
		showroom.nextButtonText = MenuScene.Child(buttons, "NextLabel").AddComponent<UILabel>();
		showroom.backButtonText = MenuScene.Child(buttons, "BackLabel").AddComponent<UILabel>();
		showroom.lbMoney = MenuScene.Child(buttons, "TankName").AddComponent<UILabel>();
		showroom.barHealth = MenuScene.Child(buttons, "BarHealth").AddComponent<UISlider>();
		showroom.barAttack = MenuScene.Child(buttons, "BarAttack").AddComponent<UISlider>();
		showroom.barHanding = MenuScene.Child(buttons, "BarHandling").AddComponent<UISlider>();
		showroom.barAccel = MenuScene.Child(buttons, "BarAccel").AddComponent<UISlider>();
		showroom.avatarIcon = MenuScene.Child(buttons, "Avatar").transform;
		showroom.avatarIcon.gameObject.AddComponent<Renderer>();
		showroom.avatarTexs = new Texture[5];
		for (int i = 0; i < 5; i++) showroom.avatarTexs[i] = Tex("avatar" + (i + 1));
		showroom.skillDesBG = MenuScene.Child(buttons, "SkillDescription");
		showroom.skillDesText = MenuScene.Child(showroom.skillDesBG, "Text").AddComponent<UILabel>();
		showroom.skillDesBG.SetActive(false);
		showroom.listUpgradeTankImage = new Material[Common.GetTankIndex(5, Common.MaxUpgradeNumber(5))];
		for (int i = 0; i < showroom.listUpgradeTankImage.Length; i++) showroom.listUpgradeTankImage[i] = new Material((Shader)null);
		showroom.goldLabelTex = Tex("gold_label");
		showroom.screwLabelTex = Tex("screw_label");
		showroom.shopButtonTex = Tex("shop_button");
		showroom.unPauseTex = Tex("unpause");
		Showroom.SetActive(true);

		// The model buttons register with the ShowRoomManager in their Awake, so they come after it.
		UpgradeButtons = new GameObject[5];
		for (int model = 0; model < 5; model++)
		{
			GameObject button = MenuScene.Child(buttons, "UpgradeBtn_" + model);
			button.SetActive(false);
			button.AddComponent<BoxCollider>();
			UnlockUpgradeButton unlock = button.AddComponent<UnlockUpgradeButton>();
			unlock.texTank = MenuScene.Child(button, "Image").AddComponent<UITexture>();
			unlock.textMesh = MenuScene.Child(button, "Lock").AddComponent<UITexture>();
			button.SetActive(true);
			UpgradeButtons[model] = button;
		}
		return showroom;
	}

	/// <summary>Makes scene 2's objects appear when it loads, loads it as the menus do (GameManager.LoadScene(2)) and returns its ShowRoomManager.</summary>
	public static ShowRoomManager Open()
	{
		ShowRoomManager showroom = null;
		PlayerLoop.LevelLoaded = level => { if (level == 2) showroom = Build(); };
		GameManager.LoadScene(2);
		World.RunUntil(() => showroom != null && !GameManager.IsLoadingLevel, 200);
		return showroom;
	}

	static Texture Tex(string name)
	{
		return new Texture2D(1, 1) { name = name };
	}
}
