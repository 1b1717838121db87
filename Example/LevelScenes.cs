using UnityEngine;

// The level scenes Level000..Level007: one map (a road from "SpawnZone - 1" to the EndZone past three tower slots; the
// levels with waves002 add "SpawnZone - 2" on a side road), the HUD, the pause menu and the second try popup in front of
// the camera, the level's savers. Level000 also has the in-level tutorial. The prefabs are in Prefabs.cs.
public static class LevelScenes {
	// the camera's distance to the map, and where the in-level menus hang in front of it (scaled down to fit the view)
	const float camDistance = 12, menuDistance = 2, menuScale = 0.1f;

	public static void Register() {
		Prefabs.Register();
		for (int n = 0; n < 8; n++) {
			int level = n;
			Player.RegisterScene("Level" + n.ToString("000"), Kit.Scene(() => Level(level)));
		}
	}

	static void Level(int n) {
		string waves = "waves00" + n % 3;
		Kit.Obj("SaveGameMaster").AddComponent<SaveGameMaster>();
		Saver(Kit.Obj("FinalScore").AddComponent<FinalScore>(), "savedLifes");

		// the camera looks down the z axis at the map; Tutorial moves its parent, CameraController keeps it over the backdrop
		GameObject backdrop = Kit.Obj("Backdrop");
		backdrop.layer = LayerMask.NameToLayer("Ignore Raycast");
		backdrop.transform.position = new Vector3(0, 0, 0.5f);
		backdrop.transform.localScale = new Vector3(30, 16, 1);
		GameObject rig = Kit.Obj("CameraRig");
		GameObject cam = Kit.Obj("Main Camera", rig.transform, true, "MainCamera");
		cam.transform.localPosition = new Vector3(0, 0, -camDistance);
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		Kit.Add<CameraController>(cam, "background", backdrop.AddComponent<BoxCollider>());
		Kit.Obj("VXInput").AddComponent<VXInput>();

		PathPoint[] road = Road(At(-12, 3), At(-7, 3), At(-3, 0), At(1, 0), At(5, 0), At(9, 3), At(13, 3));
		TowerSlot[] slots = { Slot(1, road[2], At(-3, -2)), Slot(2, road[3], At(1, 2)), Slot(3, road[4], At(5, -2)) };

		GameObject go = Kit.Obj("LevelController", null, true, "LevelController");
		LevelController controller = Kit.Add<LevelController>(go, "gold", 200, "speedStep", 2f, "wavesFileName", waves, "backgroundMusic", new AudioClip { name = "LevelMusic" },
			"smallFont", new Font(), "largeFont", new Font(),
			"buttonPause", Hud<GUITexture>("ButtonPause", 0.95f), "buttonFaster", Hud<GUITexture>("ButtonFaster", 0.85f), "buttonResume", Hud<GUITexture>("ButtonResume", 0.75f),
			"goldLabel", Hud<GUIText>("LabelGold", 0.05f), "goldLabel1", Hud<GUIText>("LabelGold1", 0.05f),
			"lifesLabel", Hud<GUIText>("LabelLifes", 0.15f), "lifesLabel1", Hud<GUIText>("LabelLifes1", 0.15f),
			"creepsLabel", Hud<GUIText>("LabelCreeps", 0.25f), "creepsLabel1", Hud<GUIText>("LabelCreeps1", 0.25f),
			"priceLabel", Hud<GUIText>("LabelPrice", 0.35f), "priceLabel1", Hud<GUIText>("LabelPrice1", 0.35f));
		go.AddComponent<TapjoyWrapper>();
		Kit.Sounds<InLevelSoundEffects>(go);
		Saver(controller, "savedGold", "activeWave");
		controller.pauseMenu = PauseMenu(cam.transform);
		controller.secondTryPopup = SecondTryPopup(cam.transform);
		Kit.Obj("BasicUnitFactory").AddComponent<UnitFactory>();
		// its Start comes after the controller's (RadialMenu.isOpen stays set: the camera stays put) and before the zones are set up
		if (n == 0)
			Kit.Add<Tutorial>(Kit.Obj("Tutorial"), "towerSlot", slots[1], "prefabArrow", Prefabs.Load("Prefabs/Arrow"), "arrowDistance", 1f, "gold", 150,
				"camPositions", new[] { At(-4, 1), At(4, 1), Vector3.zero, At(7, 1) });

		Zone(1, road[0], road[road.Length - 1]);
		if (waves == "waves002") {
			PathPoint[] side = Road(At(-12, -5), At(-7, -5));
			Connect(side[1], road[1]);
			Zone(2, side[0], road[road.Length - 1]);
		}
		GameObject exit = Kit.Obj("EndZone");
		exit.transform.position = road[road.Length - 1].transform.position;
		exit.AddComponent<EndZone>();
		Kit.Sounds<PathSoundEffects>(exit);
		// last: its Start runs after the others', so the controller (Init) and the slots are set up once it has loaded
		Kit.SaveManager();
	}

	static Vector3 At(float x, float y) {
		return new Vector3(x, y, 0);
	}

	// PathPoints along the given places, each connected to the next (connections are listed both ways).
	static PathPoint[] Road(params Vector3[] places) {
		PathPoint[] points = new PathPoint[places.Length];
		for (int i = 0; i < places.Length; i++) {
			GameObject go = Kit.Obj("PathPoint");
			go.transform.position = places[i];
			points[i] = go.AddComponent<PathPoint>();
			if (i > 0)
				Connect(points[i - 1], points[i]);
		}
		return points;
	}
	static void Connect(PathPoint a, PathPoint b) {
		a.connections = Append(a.connections, b);
		b.connections = Append(b.connections, a);
	}
	static PathPoint[] Append(PathPoint[] list, PathPoint point) {
		PathPoint[] longer = new PathPoint[list.Length + 1];
		list.CopyTo(longer, 0);
		longer[list.Length] = point;
		return longer;
	}

	static void Zone(int number, PathPoint start, PathPoint end) {
		GameObject go = Kit.Obj("SpawnZone - " + number);
		go.transform.position = start.transform.position;
		Kit.Add<SpawnZone>(go, "startPoint", start, "endPoint", end);
		Kit.Sounds<PathSoundEffects>(go);
	}

	// A slot beside a road point; its child "Trigger" takes the tap (TowerSelectTrigger, collider, PromoteClick).
	static TowerSlot Slot(int number, PathPoint pathPoint, Vector3 place) {
		GameObject go = Kit.Obj("TowerSlot" + number);
		go.transform.position = place;
		TowerSlot slot = Kit.Add<TowerSlot>(go, "pathPoint", pathPoint, "buildMenuPrefab", Prefabs.Load("Prefabs/RadialMenuBuild"),
			"guardMenuPrefab", Prefabs.Load("Prefabs/RadialMenuGuard"), "specialAttackButtonPrefab", Prefabs.Load("Prefabs/SpecialAttackButton"));
		GameObject trigger = Kit.Obj("Trigger", go.transform);
		trigger.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		trigger.AddComponent<TowerSelectTrigger>();
		trigger.AddComponent<BoxCollider>();
		trigger.AddComponent<PromoteClick>();
		Saver(slot, "savedGuardType", "savedGuardLevel", "savedInvested");
		return slot;
	}

	// A HUD element along the top of the screen (its position is a viewport point); buttons are 64 pixels square.
	static T Hud<T>(string name, float x) where T : GUIElement {
		GameObject go = Kit.Obj(name);
		go.transform.position = new Vector3(x, 0.93f, 0);
		return Kit.Add<T>(go, "pixelInset", new Rect(-32, -32, 64, 64));
	}

	// Saves the fields of one component of the object with the level's autosave.
	static void Saver(Component c, params string[] fields) {
		GameDataSaver saver = c.gameObject.AddComponent<GameDataSaver>();
		saver.componentMembers = new[] { new ComponentMemberList { name = c.GetType().Name, componentIndex = saver.GetComponentIndex(c), fields = fields } };
	}

	// The pause menu (its XMenuController, PauseMenuController and the main page) and its how-to-play and unit pages.
	static GameObject PauseMenu(Transform cam) {
		GameObject root = Kit.Obj("PauseMenu", null, false);
		GameObject main = Kit.Obj("PauseMainMenu", root.transform, false, "SubMenu");
		Kit.Label("LabelPause", main.transform, DictKey.labelPause);
		Kit.Button("ButtonResumeGame", main.transform, DictKey.buttonResumeGame);
		Kit.Button("ButtonHowToPlay", main.transform, DictKey.buttonHowToPlay);
		Kit.Button("ButtonUnitInfo", main.transform, DictKey.buttonUnitDescription);
		Kit.Button("ButtonRestartLevel", main.transform, DictKey.buttonRestartLevel);
		Kit.Button("ButtonExitLevel", main.transform, DictKey.buttonToTownscreen);
		Cover(root.transform);

		GameObject howTo = Kit.Obj("HowToPlayMenu", null, false, "SubMenu");
		Kit.Label("LabelHowToText", howTo.transform, null, -1, 40);
		Pictures(howTo.transform);
		Kit.Button("ButtonNext", howTo.transform, DictKey.buttonsNext);
		Kit.Button("ButtonBack", howTo.transform, DictKey.buttonsBack);

		GameObject units = Kit.Obj("UnitDescriptionMenu", null, false, "SubMenu");
		Kit.Label("LabelUnitListIconText", units.transform, null, -1, 40);
		Kit.Label("LabelUnitListSpecialText", units.transform, null, -1, 40);
		Pictures(units.transform);
		Kit.Button("ButtonNextUnits", units.transform, DictKey.buttonsNext);
		Kit.Button("ButtonBackUnits", units.transform, DictKey.buttonsBack);

		root.AddComponent<XMenuController>();
		Kit.Add<PauseMenuController>(root, "mainMenu", main, "howToPlayMenu", Hang(howTo, cam), "unitDescriptionMenu", Hang(units, cam));
		return Hang(root, cam);
	}
	// Asks for a second chance: "Message", ButtonCancel and ButtonOk; it has its own XMenuController.
	static GameObject SecondTryPopup(Transform cam) {
		GameObject root = Kit.Obj("SecondTryPopup", null, false);
		Kit.Label("Message", root.transform, null, -1, 40);
		Kit.Button("ButtonCancel", root.transform, DictKey.buttonsCancel);
		Kit.Button("ButtonOk", root.transform, DictKey.buttonAccept);
		Cover(root.transform);
		root.AddComponent<XMenuController>();
		root.AddComponent<SecondTryController>();
		return Hang(root, cam);
	}
	// Behind a menu's buttons and over the whole view (on every page): a tap while it shows reaches nothing on the map.
	static void Cover(Transform menu) {
		GameObject cover = Kit.Obj("Cover", menu);
		cover.transform.localPosition = new Vector3(0, 0, 1);
		cover.transform.localScale = new Vector3(60, 40, 1);
		cover.AddComponent<BoxCollider>();
	}
	// A menu, built at the origin, hangs in front of the camera; it starts hidden with all its objects (Unity 3 keeps a flag
	// per object, and SetActiveRecursively shows them all).
	static GameObject Hang(GameObject menu, Transform cam) {
		Kit.Hide(menu.transform);
		menu.transform.parent = cam;
		menu.transform.localPosition = new Vector3(0, -0.3f, menuDistance);
		menu.transform.localScale = new Vector3(menuScale, menuScale, menuScale);
		return menu;
	}
	// The pages' picture: one blank material per page.
	static void Pictures(Transform page) {
		XSprite sprite = Kit.Sprite("SwitchableTexture", page);
		sprite.materials = new[] { Kit.blank, Kit.blank, Kit.blank, Kit.blank, Kit.blank, Kit.blank };
		sprite.gameObject.AddComponent<XMenuSwitchableTexture>();
	}
}
