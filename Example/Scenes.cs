using UnityEngine;

// Every scene the game loads by name and the prefabs it loads. The menus are in MenuScenes.cs.
public static class Scenes {
	public const string First = "Intro";

	public static void RegisterAll() {
		Player.RegisterScene(First, Kit.Scene(Intro));
		Player.RegisterScene(LoadLevel.LOADING_SCENE, Kit.Scene(Loading));
		Player.RegisterScene("XMainGameMenu", Kit.Scene(MenuScenes.Town));
		Player.RegisterScene("XAchievementsMenu", Kit.Scene(MenuScenes.Achievements));
		Player.RegisterScene("XMapMenu", Kit.Scene(MenuScenes.Map));
		Player.RegisterScene("XProfileMenu", Kit.Scene(MenuScenes.Profile));
		Player.RegisterScene("XWinLoseMenu", Kit.Scene(MenuScenes.WinLose));
		// XShopMenu (ShopScene.cs), and Level000..Level007 with their prefabs and in-level menus (LevelScenes.cs, Prefabs.cs)
		ShopScene.Register();
		LevelScenes.Register();
	}

	// The first scene: the persistent objects, splashes, language choice, intro pages and the bundle download.
	static void Intro() {
		Kit.Obj("LevelCaching").AddComponent<LevelCaching>();
		Kit.Obj("MusicController").AddComponent<MusicController>();
		GameObject data = Kit.Obj("GameDataManager");
		GameDataManager manager = data.AddComponent<GameDataManager>();
		data.GetComponent<SaveGameMaster>().autoSaveOnExit = true;
		// the profile is saved and restored with this object's GameDataSaver
		GameDataSaver saver = data.GetComponent<GameDataSaver>();
		saver.componentMembers = new[] { new ComponentMemberList { name = "GameDataManager", componentIndex = saver.GetComponentIndex(manager), fields = new[] { "userProfile" } } };
		Kit.Camera();

		IntroController intro = Kit.Controller<IntroController>("IntroController");
		GameObject splashes = Kit.Obj("Splashes", null, true, "SubMenu");
		intro.splashes = new[] { Kit.Txt("Splash1", splashes.transform, "(splash: studio logo)", false), Kit.Txt("Splash2", splashes.transform, "(splash: game logo)", false) };
		GameObject language = Kit.Obj("MenuLanguage", null, false, "SubMenu");
		Kit.Label("LabelLanguage", language.transform, DictKey.LabelLanguage);
		Kit.Button("ButtonEnglish", language.transform, "English");
		Kit.Button("ButtonGerman", language.transform, "Deutsch");
		intro.submenus = new[] { splashes, language, Page("IntroPage1", DictKey.introscreen, DictKey.TapControl),
			Page("IntroPage2", DictKey.Goal, DictKey.levelDescription), Page("IntroPage3", DictKey.HowtoPlay, DictKey.instructions) };

		// the bar's label keeps its own flag on, so the bar finds it when it wakes
		GameObject bar = Kit.Obj("ProgressBar", null, false);
		Kit.Sprite("ProgressGraphic", Kit.Obj("Progress", bar.transform).transform);
		XMenuLabel label = Kit.Label("LabelProgress", bar.transform, DictKey.LabelLoadContent, -1, 0, true);
		foreach (Transform child in label.transform)
			Kit.Active(child.gameObject, false);
		intro.progressBar = bar.AddComponent<XmenuProgressBar>();

		intro.warningPopup = Kit.Obj("WarningPopup", null, false);
		Kit.Label("LabelNoWifi", intro.warningPopup.transform, DictKey.NoWifiLabel, -1, 40);
		Kit.Button("ButtonClose", intro.warningPopup.transform, "OK");
		intro.skipButton = Kit.Button("ButtonSkip", null, DictKey.buttonsSkip, -1, false).gameObject;
	}
	static GameObject Page(string name, DictKey title, DictKey text) {
		GameObject page = Kit.Obj(name, null, false, "SubMenu");
		Kit.Label("LabelTitle", page.transform, title, -1, 40);
		Kit.Label("LabelText", page.transform, text, -1, 40);
		return page;
	}

	// The loading scene (LoadLevel.LOADING_SCENE): a tip while the level bundle arrives, then the target scene.
	static void Loading() {
		Kit.Camera();
		GameObject go = Kit.Obj("LoadLevel");
		go.AddComponent<TapjoyWrapper>();
		go.AddComponent<LevelLoader>();
		go.AddComponent<LoadLevelController>();
		go.AddComponent<LoadLevel>();
		Kit.Label("LabelTips", null, null, -1, 40);
	}
}
