using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The race scenes (4-9) and the map choice (scene 3), as their scene files and prefabs would give them:
/// the tank, gadget, GameModel and effect prefabs, and per race level (and the tutorial, 10) a round track (start grid,
/// checkpoints with a shortcut, waypoints, pickup boxes), the camera rig, InputManager and GamePresentation.
/// </summary>
public static class RaceScene
{
	public const float Radius = 60f;
	public const int CheckpointCount = 20;
	public const int WaypointCount = 12;

	/// <summary>On the started game: the race scenes, the tank downloads done, and a new profile of this name.</summary>
	public static void Ready(GameManager game, string profile)
	{
		Install();
		Assert.True(World.RunUntil(() => TankTextureManager.TotalDownloadedPercent >= 100, 20000));
		game.CreateNewProfile(profile);
	}

	/// <summary>Registers the prefabs, builds the map choice when scene 3 loads and the track whenever a race level loads.</summary>
	public static void Install()
	{
		for (int tank = 1; tank <= Common.numberTypeCar; tank++)
			for (int upgrade = 0; upgrade < Common.MaxUpgradeNumber(tank); upgrade++)
				Tank(tank, upgrade);
		foreach (string[] row in Common.tankGadgetsPrefab)
			foreach (string path in row.Where(p => !string.IsNullOrEmpty(p)))
				Gadget(path);
		Boot.Prefab(Common.gameModelPrefab, typeof(GameModel));
		Boot.Prefab("Prefabs/BackCamera", typeof(Camera));
		Boot.Prefab("Prefabs/AudioSourceOneShot", typeof(AudioSource));
		Effects();
		PlayerLoop.LevelLoaded += level => { if (level == 3) ChooseMapScene(); if (level >= 4 && level <= 10) Track(); };
	}

	/// <summary>A point of the round track: angle 0 is the start line at the origin, driving towards +z.</summary>
	public static Vector3 OnTrack(float degrees)
	{
		float a = degrees * Mathf.Deg2Rad;
		return new Vector3(Radius - Radius * Mathf.Cos(a), 0f, Radius * Mathf.Sin(a));
	}

	/// <summary>The checkpoint of this index (index 0 at the start line, the last one the finish).</summary>
	public static Checkpoint CheckpointAt(int index) { return GameObject.Find("Track/Checkpoints/Checkpoint" + index).GetComponent<Checkpoint>(); }

	public static Checkpoint ShortcutCheckpointAt(int index) { return GameObject.Find("Track/Shortcut/ShortcutCheckpoint" + index).GetComponent<Checkpoint>(); }

	public static Transform WaypointAt(int index) { return GameObject.Find("Track/Waypoints/Waypoint" + index).transform; }

	/// <summary>Plays the physics: the car's body enters this trigger.</summary>
	public static void Enter(Car car, Component trigger) { car.gameObject.SendMessage("OnTriggerEnter", trigger.collider, SendMessageOptions.DontRequireReceiver); }

	/// <summary>Drives the car through the checkpoints first..last in order, a few frames apart.</summary>
	public static void Pass(Car car, int first, int last)
	{
		for (int i = first; i <= last; i++)
		{
			Enter(car, CheckpointAt(i));
			World.Run(5);
		}
	}

	/// <summary>One full lap from the start line over the finish (checkpoint 0 to the last).</summary>
	public static void Lap(Car car) { Pass(car, 0, CheckpointCount - 1); }

	/// <summary>Plays the physics of the road under every tank: all wheels touch the ground, so the engines push.
	/// (A car standing still for 2 s is reset onto the road by a ground raycast, which finds nothing here.)</summary>
	public static void GroundWheels()
	{
		foreach (WheelCollider wheel in UnityEngine.Object.FindObjectsOfType(typeof(WheelCollider)).Cast<WheelCollider>()) wheel.isGrounded = true;
	}

	// ---- the race level's objects ----

	static void Track()
	{
		GameObject track = new GameObject("Track");
		track.SetActive(false);
		TrackManager manager = track.AddComponent<TrackManager>();

		manager.startPoints = new Transform[Common.numberOfCarPerMatch];
		for (int i = 0; i < Common.numberOfCarPerMatch; i++)
		{
			// A staggered grid behind the start line, two abreast.
			manager.startPoints[i] = Child(track.transform, "StartPoint" + i, new Vector3(i % 2 == 0 ? -2f : 2f, 0f, -4f - 4f * i)).transform;
		}

		manager.checkPointParent = Child(track.transform, "Checkpoints", Vector3.zero).transform;
		for (int i = 0; i < CheckpointCount; i++)
		{
			GameObject cp = Child(manager.checkPointParent, "Checkpoint" + i, OnTrack(360f * i / CheckpointCount), typeof(BoxCollider), typeof(Checkpoint));
			cp.tag = Common.checkPointTag;
			cp.GetComponent<BoxCollider>().isTrigger = true;
		}
		manager.importantCheckPoint = new[] { 5, 10, 15 }.Select(i => manager.checkPointParent.GetChild(i)).ToArray();

		// A shortcut inside the bend from checkpoint 6 to checkpoint 8.
		GameObject shortcut = Child(track.transform, "Shortcut", Vector3.zero);
		shortcut.SetActive(false);
		ShortcutCheckpointParent branch = shortcut.AddComponent<ShortcutCheckpointParent>();
		branch.startMainpathCheckpoint = 6;
		branch.endMainpathCheckpoint = 8;
		for (int i = 0; i < 2; i++)
		{
			Vector3 inside = Vector3.Lerp(OnTrack(360f * (6.5f + i) / CheckpointCount), new Vector3(Radius, 0f, 0f), 0.2f);
			GameObject cp = Child(shortcut.transform, "ShortcutCheckpoint" + i, inside, typeof(BoxCollider), typeof(Checkpoint));
			cp.tag = Common.checkPointTag;
			cp.GetComponent<BoxCollider>().isTrigger = true;
		}
		shortcut.SetActive(true);

		Transform waypoints = Child(track.transform, "Waypoints", Vector3.zero).transform;
		for (int i = 0; i < WaypointCount; i++)
		{
			GameObject wp = Child(waypoints, "Waypoint" + i, OnTrack(360f * (i + 0.5f) / WaypointCount), typeof(BoxCollider), typeof(WayPoint));
			wp.tag = Common.wayPointTag;
			wp.GetComponent<BoxCollider>().isTrigger = true;
			manager.wayPointsList.Add(wp.transform);
		}
		for (int i = 0; i < WaypointCount; i++)
			manager.wayPointsList[i].GetComponent<WayPoint>().nextWayPoint = manager.wayPointsList[(i + 1) % WaypointCount];

		// Pickup boxes: each position holds the detector that shows the box to a car nearing it.
		manager.modifierPosesParent = Child(track.transform, "ModifierPoses", Vector3.zero).transform;
		foreach (float angle in new[] { 90f, 270f })
		{
			GameObject pos = Child(manager.modifierPosesParent, "ModifierPos" + angle, OnTrack(angle));
			GameObject detector = Child(pos.transform, "Detector", Vector3.zero, typeof(BoxCollider));
			detector.tag = Common.modifierBoxDetectorTag;
			detector.GetComponent<BoxCollider>().isTrigger = true;
		}
		manager.dropBoxTransform = new Transform[0];
		manager.globalBoxTransform = new Transform[0];
		manager.homingBoxTransform = new Transform[0];
		manager.machineGunTransform = new Transform[0];
		track.SetActive(true);

		// The camera rig: CameraControl's first child holds the scene's camera.
		GameObject rig = new GameObject("CameraRig");
		rig.SetActive(false);
		rig.AddComponent<CameraControl>();
		rig.AddComponent<SmoothFollow>();
		rig.AddComponent<SmoothLookAt>();
		GameObject camera = Child(rig.transform, "Main Camera", Vector3.zero, typeof(Camera), typeof(SmoothFollowRoration));
		camera.tag = "MainCamera";
		rig.SetActive(true);

		new GameObject("InputManager", typeof(InputManager));
		GameObject hud = new GameObject("GamePresentation");
		hud.SetActive(false);
		GamePresentation presentation = hud.AddComponent<GamePresentation>();
		presentation.skin = new GUISkin();
		presentation.countingNumberTexes = new[] { "3", "2", "1", "go" }.Select(n => (Texture)Resources.Load("Textures/Ingame/counting_" + n)).ToArray();
		presentation.manaBarBackTex = (Texture)Resources.Load("Textures/Ingame/mana_bar_back");
		presentation.manaBarFrontTex = (Texture)Resources.Load("Textures/Ingame/mana_bar_front");
		presentation.waitingForNetworkPlayerBG = (Texture)Resources.Load("Textures/Ingame/waiting_bg");
		hud.AddComponent<MovedImagesManager>();
		hud.SetActive(true);
	}

	/// <summary>Map 1 (the fourth slot of the map choice) played: its level loads, the tanks are placed on the road and the race starts.</summary>
	public static void StartRaceOnMap1()
	{
		OpenMapChoice(3).gameObject.SendMessage("PlayGame", null, SendMessageOptions.RequireReceiver);
		Assert.True(World.RunUntil(() => Application.loadedLevel == 4 && GameModel.AICars.Count == 4, 3000));
		GroundWheels();
		Assert.True(World.RunUntil(() => GameModel.IsGameStarted, 600));
	}

	/// <summary>From the showroom to the map choice (scene 3), then the right arrow held until this slot shows.</summary>
	public static ChooseMapManager OpenMapChoice(int slot)
	{
		GameManager.LoadScene(3);
		Assert.True(World.RunUntil(() => Application.loadedLevel == 3 && !GameManager.IsLoadingLevel, 500));
		ChooseMapManager choose = UnityEngine.Object.FindObjectOfType<ChooseMapManager>();
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(World.RunUntil(() => choose.indexShowing == slot, 500));
		Input.SetKey(KeyCode.RightArrow, false);
		return choose;
	}

	/// <summary>Scene 3, the map choice: nine map slots (slot 0 the Grand Prix, slots 7-8 coming soon), the
	/// difficulty group and the Next/Back/difficulty labels. Its buttons send PlayGame, BackMainMenu,
	/// NextDifficulty, BackDifficulty and Difficulty to the returned object.</summary>
	public static ChooseMapManager ChooseMapScene()
	{
		// The map id (GameManager.CurrentMapID) each slot starts, as ChooseMapManager.RPCPlayGame maps them.
		int[] mapOfSlot = { -1, 5, 1, 0, 3, 2, 4, -1, -1 };
		new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		GameObject root = new GameObject("ChooseMap");
		root.SetActive(false);
		ChooseMapManager choose = root.AddComponent<ChooseMapManager>();
		choose.inputManager = root.AddComponent<InputChooseManager>();
		choose.listMap = new Transform[mapOfSlot.Length];
		for (int i = 0; i < mapOfSlot.Length; i++)
		{
			MapItem item = Child(root.transform, "Map" + i, Vector3.zero, typeof(MapItem)).GetComponent<MapItem>();
			item.mapNumber = mapOfSlot[i];
			item.stars = Enumerable.Range(0, 3).Select(s => Child(item.transform, "Star" + s, Vector3.zero, typeof(Renderer))).ToArray();
			choose.listMap[i] = item.transform;
		}
		choose.bgTransform = Child(root.transform, "Background", Vector3.zero).transform;
		choose.buttonsTransform = Child(root.transform, "Buttons", Vector3.zero).transform;
		choose.tutorialButtonTransform = Child(choose.buttonsTransform, "TutorialButton", Vector3.zero).transform;
		choose.difficultGroupTransform = Child(choose.buttonsTransform, "Difficulty", Vector3.zero).transform;
		choose.tutorialTransform = Child(root.transform, "Tutorial", Vector3.zero).transform;
		choose.bgLeft = Child(choose.bgTransform, "Left", Vector3.zero, typeof(Renderer)).renderer;
		choose.bgRight = Child(choose.bgTransform, "Right", Vector3.zero, typeof(Renderer)).renderer;
		choose.nextButtonText = Child(choose.buttonsTransform, "Next", Vector3.zero, typeof(UILabel)).GetComponent<UILabel>();
		choose.nextButtonText.text = "Next";
		choose.backButtonText = Child(choose.buttonsTransform, "Back", Vector3.zero, typeof(UILabel)).GetComponent<UILabel>();
		choose.backButtonText.text = "Back";
		choose.difficulteyButtonText = Child(choose.difficultGroupTransform, "Label", Vector3.zero, typeof(UILabel)).GetComponent<UILabel>();
		root.SetActive(true);
		return choose;
	}

	// ---- prefabs ----

	/// <summary>A tank: body with rigidbody, collider and network view, model, turret, gun, 4 wheel colliders
	/// (each with a trail) and 4 wheel meshes, the minimap icon and the shadow plane.</summary>
	static void Tank(int tank, int upgrade)
	{
		GameObject go = new GameObject("Tank");
		go.SetActive(false);
		go.tag = Common.carTag;
		go.layer = Common.layerTank;
		go.AddComponent<Rigidbody>().mass = 1000f;
		go.AddComponent<BoxCollider>();
		go.AddComponent<NetworkView>();
		Car car = go.AddComponent<Car>();
		car.carNumber = tank;
		car.carUpgrade = upgrade;
		car.carModel = Child(go.transform, "Model", Vector3.zero, typeof(Renderer)).transform;
		car.carRenderers = new[] { car.carModel.renderer };
		car.turretTransform = Child(car.carModel, "Turret", Vector3.up, typeof(Renderer)).transform;
		car.centerOfMass = Child(go.transform, "CenterOfMass", Vector3.zero).transform;
		car.carIcon = Child(go.transform, "AvatarMinimap", Vector3.up * 5f, typeof(Renderer)).transform;
		car.shadowTransform = Child(go.transform, "ShadowPlane", Vector3.zero, typeof(Renderer)).transform;
		car.caseGunTransform = Child(car.turretTransform, "GunCase", Vector3.zero, typeof(Renderer)).transform;
		car.gunTransform = Child(car.turretTransform, "Gun", Vector3.zero, typeof(Renderer)).transform;
		car.gunTransform.gameObject.SetActive(false);
		car.gunsRotate = new[] { Child(car.gunTransform, "GunRotate", Vector3.zero, typeof(Renderer)).transform };
		car.gunsFlash = new[] { Child(car.gunTransform, "GunFlash", Vector3.zero, typeof(Renderer)).transform };
		car.gunsTwinkling = new[] { Child(car.gunTransform, "GunLightL", Vector3.zero, typeof(Renderer)).transform, Child(car.gunTransform, "GunLightR", Vector3.zero, typeof(Renderer)).transform };
		car.lfWheelCollider = Wheel(go.transform, "WheelLF", new Vector3(-1f, 0f, 1.5f));
		car.rfWheelCollider = Wheel(go.transform, "WheelRF", new Vector3(1f, 0f, 1.5f));
		car.lbWheelCollider = Wheel(go.transform, "WheelLB", new Vector3(-1f, 0f, -1.5f));
		car.rbWheelCollider = Wheel(go.transform, "WheelRB", new Vector3(1f, 0f, -1.5f));
		PlayerLoop.RegisterAsset(string.Format("{0}Tank{1:00}{2:00}", Common.tankPrefabPath, tank, upgrade), go);
	}

	static WheelCollider Wheel(Transform body, string name, Vector3 at)
	{
		GameObject collider = Child(body, name, at, typeof(WheelCollider));
		Child(collider.transform, "Trail", Vector3.zero, typeof(TrailRenderer));
		Child(body, name + "Mesh", at, typeof(Renderer), typeof(WheelPresentation)).GetComponent<WheelPresentation>().wheelCollider = collider.GetComponent<WheelCollider>();
		return collider.GetComponent<WheelCollider>();
	}

	/// <summary>A gadget prefab (Prefabs/TankGadgets/TankTTUU…) with its TankTTUUGadget; as the inspector would,
	/// every Transform or GameObject field gets a part with a renderer and one sub-part (arrays get three), and
	/// texture arrays two blank frames.</summary>
	static void Gadget(string path)
	{
		Type type = typeof(TankGadgetBase).Assembly.GetType("Tank" + path.Substring("Prefabs/TankGadgets/Tank".Length, 4) + "Gadget");
		GameObject go = new GameObject("Gadget");
		go.SetActive(false);
		Component gadget = go.AddComponent(type);
		foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.FieldType == typeof(Transform)) f.SetValue(gadget, Part(go.transform, f.Name).transform);
			else if (f.FieldType == typeof(Transform[])) f.SetValue(gadget, Enumerable.Range(0, 3).Select(i => Part(go.transform, f.Name + i).transform).ToArray());
			else if (f.FieldType == typeof(GameObject[])) f.SetValue(gadget, Enumerable.Range(0, 3).Select(i => Part(go.transform, f.Name + i)).ToArray());
			else if (f.FieldType == typeof(Texture[])) f.SetValue(gadget, new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) });
		}
		PlayerLoop.RegisterAsset(path, go);
	}

	static GameObject Part(Transform parent, string name)
	{
		GameObject part = Child(parent, name, Vector3.zero, typeof(Renderer));
		Child(part.transform, name + "Child", Vector3.zero, typeof(Renderer));
		return part;
	}

	/// <summary>Every effect and ammunition prefab EffectManager shows: a plain object, with the component a
	/// caller reads where there is one.</summary>
	static void Effects()
	{
		var components = new Dictionary<string, Type[]>
		{
			{ Common.sandSplashFxPrefab, new[] { typeof(SandSplash) } },
			{ Common.slowByIceFxPrefab, new[] { typeof(KeepParentUpVector) } },
			// The gold counter floating over the standings (GoldItemHit) shows its number in a TextMesh.
			{ Common.pickupGoldPrefab, new[] { typeof(TextMesh) } },
			{ Common.pickupGoldHitPrefab, new[] { typeof(TextMesh) } },
			{ Common.pickupPumkinPrefab, new[] { typeof(TextMesh) } },
		};
		var done = new HashSet<string> { Common.modifierBoxPrefab };
		// The pickup box: a trigger tagged ModifierBox, its faces (ModifierBoxTex) and spring (ModifierBoxSpringTex).
		GameObject box = new GameObject("ModifierBox");
		box.SetActive(false);
		box.tag = Common.modifierBoxTag;
		box.AddComponent<BoxCollider>().isTrigger = true;
		box.AddComponent<Renderer>();
		Child(box.transform, "Faces", Vector3.zero, typeof(Renderer)).tag = Common.modifierBoxTexTag;
		Child(box.transform, "Spring", Vector3.zero, typeof(Renderer)).tag = Common.modifierBoxSpringTag;
		box.AddComponent<ModifierBox>();
		PlayerLoop.RegisterAsset(Common.modifierBoxPrefab, box);
		foreach (FieldInfo f in typeof(Common).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(string)))
		{
			string path = (string)f.GetValue(null);
			if (path == null || !(path.StartsWith("Prefabs/Effects/") || path.StartsWith("Prefabs/Ammunitions/") || path.StartsWith("Prefabs/Pickup") || path == Common.moneyGroupPrefab || path == Common.modifierBoxPrefab)) continue;
			if (!done.Add(path)) continue;
			Type[] types;
			components.TryGetValue(path, out types);
			Boot.Prefab(path, types ?? new Type[0]);
		}
	}

	static GameObject Child(Transform parent, string name, Vector3 localPosition, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}
}
