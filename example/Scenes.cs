// The host's scenes: what the engine's scene files would hold, composed only of the project's classes and
// the stand-ins' components, with the values the scenes set.
using InControl;
using UnityEngine;

/// <summary>
/// Builds the menu and game scenes in code. Register first makes five UI item templates through
/// Prefabs.Make and keeps them in static fields, then registers one builder per scene name with
/// Engine.RegisterScene. Each builder runs later, when its scene loads, and reads those fields and
/// Prefabs.all, so Register, and Prefabs.Register before it, must already have run. The builders
/// lay out objects with the small Obj, Text, Sprite and Panel helpers, put the UI under a root far
/// from the level, and wire the game scripts' fields to the objects they need. Overlay makes the
/// tab-paged overlays that the menus and the HUD share.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Filled by Register and read by the scene builders, which pass the templates' components to
	/// the managers that use them. They are null until Register runs.
	/// </summary>
	static GameObject tabPrefab, skinItemPrefab, customMapItemPrefab, mapItemPrefab, chapterItemPrefab;

	public static void Register() {
		// The tab template's label is a TextMeshPro child named TabLabel. CCInfoTab gets its
		// selected and unselected sprites by name.
		tabPrefab = Prefabs.Make("Tab");
		tabPrefab.AddComponent<UISprite>();
		tabPrefab.AddComponent<UIButton>();
		tabPrefab.AddComponent<BoxCollider2D>();
		CCInfoTab tab = tabPrefab.AddComponent<CCInfoTab>();
		tab.tabSelected = new Sprite("tab_selected");
		tab.tabUnselected = new Sprite("tab_unselected");
		tab.tabLabel = Text(tabPrefab, "TabLabel");

		// On SkinItem, the drag component and the Diamonds UILabel child are linked to CCSkinItem.
		skinItemPrefab = Prefabs.Make("SkinItem");
		skinItemPrefab.AddComponent<UIButton>();
		skinItemPrefab.AddComponent<UI2DSprite>();
		CCSkinItem skinItem = skinItemPrefab.AddComponent<CCSkinItem>();
		skinItem._DragScrollView = skinItemPrefab.AddComponent<UIDragScrollView>();
		skinItem._Diamonds = Obj("Diamonds", skinItemPrefab).AddComponent<UILabel>();

		customMapItemPrefab = Prefabs.Make("CustomMapItem");
		CCCustomMapItem custom = customMapItemPrefab.AddComponent<CCCustomMapItem>();
		custom.title = Text(customMapItemPrefab, "Title");
		custom.subtitle = Text(customMapItemPrefab, "Subtitle");

		// Three stars named MissionStar1 to MissionStar3, each starting as star_off, fill the
		// array in order.
		mapItemPrefab = Prefabs.Make("MapItem");
		CCMapItem mapItem = mapItemPrefab.AddComponent<CCMapItem>();
		mapItem.levelNumber = Text(mapItemPrefab, "LevelNumber");
		mapItem.missionStars = new UISprite[3];
		for (int i = 0; i < 3; i++) mapItem.missionStars[i] = Sprite(mapItemPrefab, "MissionStar" + (i + 1), "star_off");
		// ChapterItem carries a UIGrid beside CCChapterItem.
		chapterItemPrefab = Prefabs.Make("ChapterItem");
		chapterItemPrefab.AddComponent<UIGrid>();
		chapterItemPrefab.AddComponent<CCChapterItem>();

		// Maps scene names to builders. MenuSelectWorld's builder makes only a root with one text.
		Engine.RegisterScene("StartMenu", StartMenu);
		Engine.RegisterScene("MenuSelectMap", MenuSelectMap);
		Engine.RegisterScene("MenuSelectWorld", () => Text(UiRoot(), "WorldSelect", "World select"));
		Engine.RegisterScene("Game", Game);
	}

	/// <summary>
	/// SetParent with false keeps the new object's local position at zero, so a child starts
	/// exactly at its parent's position. The tag, when given, makes the object findable by tag.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, string tag = null) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		if (tag != null) go.tag = tag;
		return go;
	}

	static TMPro.TextMeshPro Text(GameObject parent, string name, string text = "") {
		TMPro.TextMeshPro t = Obj(name, parent).AddComponent<TMPro.TextMeshPro>();
		t.text = text;
		return t;
	}

	static UISprite Sprite(GameObject parent, string name, string spriteName) {
		UISprite s = Obj(name, parent).AddComponent<UISprite>();
		s.spriteName = spriteName;
		return s;
	}

	static UIPanel Panel(GameObject parent, string name) {
		return Obj(name, parent).AddComponent<UIPanel>();
	}

	/// The UI sits far from the level so its colliders never meet the players.
	static GameObject UiRoot() {
		// Each call makes a new root, so every scene and Gui get their own. Because children keep
		// zero local offsets, everything under the root also sits near (1000, 1000).
		GameObject root = Obj("UI Root");
		root.transform.position = new Vector3(1000, 1000, 0);
		root.AddComponent<UIRoot>();
		return root;
	}

	/// An overlay with its open and close clips, and a tab manager over the given tab panels. The panels sit
	/// under one page object that the open clip switches on and the close clip off.
	static CCInfoTabManager Overlay(GameObject parent, string name, params string[] tabs) {
		// pages starts inactive, so none of the tab panels show until the open clip runs.
		GameObject go = Obj(name, parent);
		GameObject pages = Obj(name + "Pages", go);
		pages.SetActive(false);
		CCInfoOverlay overlay = go.AddComponent<CCInfoOverlay>();
		overlay.paperSound = Prefabs.Clip("paper");
		Animator animator = go.AddComponent<Animator>();
		animator.AddClip("Open", pages, true, "BeforeOpeningOverlay", "PlayPaperSound", "AfterOpeningOverlay");
		animator.AddClip("Close", pages, false, "BeforeClosingOverlay", "AfterClosingOverlay");
		CCInfoTabManager manager = go.AddComponent<CCInfoTabManager>();
		manager.infoOverlay = overlay;
		// Tab buttons go into their own grid beside pages and use the shared Tab template.
		manager.tabItemGrid = Obj(name + "Tabs", go).AddComponent<UIGrid>();
		manager.tabItemPrefab = tabPrefab;
		manager.fullTab = new CCInfoFullTab[tabs.Length];
		// Makes one CCInfoFullTab per name, in the given order, so Content(manager, 0) is the
		// first name's panel. Each panel is named after its tab with Tab appended and also starts
		// inactive.
		for (int i = 0; i < tabs.Length; i++) {
			manager.fullTab[i] = new CCInfoFullTab();
			manager.fullTab[i].tabText = tabs[i];
			manager.fullTab[i].tabContent = Panel(pages, tabs[i] + "Tab");
			manager.fullTab[i].tabContent.gameObject.SetActive(false);
		}
		return manager;
	}

	/// <summary>
	/// tab must be below the number of names passed to Overlay, or the array access throws.
	/// </summary>
	static GameObject Content(CCInfoTabManager manager, int tab) {
		return manager.fullTab[tab].tabContent.gameObject;
	}

	static void StartMenu() {
		GameObject root = UiRoot();
		GameObject menu = Obj("MainMenu", root);
		// Makes four texts, PlayButton, SettingsButton, MultiplayerButton and ExitButton, under
		// MainMenu.
		foreach (string b in new[] { "Play", "Settings", "Multiplayer", "Exit" }) Text(menu, b + "Button", b);

		// Tab 0 is Sound and tab 1 is Screen. The music and sound-effect settings with their
		// toggle sprites go on the Sound panel, and the resolution settings on the Screen panel.
		CCInfoTabManager options = Overlay(root, "OptionsOverlay", "Sound", "Screen");
		Obj("Music", Content(options, 0)).AddComponent<CCMusicSettings>().toggle = Sprite(Content(options, 0), "MusicToggle", "");
		Obj("SoundFX", Content(options, 0)).AddComponent<CCSoundSettings>().toggle = Sprite(Content(options, 0), "SoundToggle", "");
		CCResolutionSettings resolution = Obj("Resolution", Content(options, 1)).AddComponent<CCResolutionSettings>();

		CCInfoTabManager multiplayer = Overlay(root, "MultiplayerOverlay", "Deathmatch");
		GameObject list = Obj("DeathmatchMaps", Content(multiplayer, 0));
		list.AddComponent<UIGrid>();
		// The deathmatch list lives on the multiplayer overlay's only tab and offers one map,
		// Arena, with file deathmatch.tmx.
		CCLevelManagerDeathmatch deathmatch = list.AddComponent<CCLevelManagerDeathmatch>();
		deathmatch.customMapItem = customMapItemPrefab.GetComponent<CCCustomMapItem>();
		CCCustomMapItemData arena = new CCCustomMapItemData();
		arena.Title = "Arena";
		arena.Subtitle = "2-4 players";
		arena.File = "deathmatch.tmx";
		deathmatch.maps = new CCCustomMapItemData[] { arena };

		// The menu managers sit on an object outside the UI root. The overlays are given as
		// providers in the order options, then multiplayer.
		GameObject manager = Obj("StartMenu");
		manager.AddComponent<CCMenuManager>();
		CCStartMenuManager start = manager.AddComponent<CCStartMenuManager>();
		start.infoOverlayProviders = new CCInfoOverlay[] { options.infoOverlay, multiplayer.infoOverlay };
		start.mainMenu = menu;
		start.optionPanel = options;
		start.multiplayerPanel = multiplayer;
		start.resolutionSettings = resolution;
	}

	static void MenuSelectMap() {
		GameObject root = UiRoot();
		GameObject chapters = Obj("Chapters", root);
		// UIGrid, UICenterOnChild and CCChapterScrollView share one object, because the scroll
		// view finds the other two with GetComponent and counts this object's children. The grid
		// starts disabled.
		chapters.AddComponent<UIGrid>().enabled = false;
		chapters.AddComponent<UICenterOnChild>();
		chapters.AddComponent<CCChapterScrollView>();
		// The level manager is a separate root object that gets the chapters grid and the two
		// templates.
		CCLevelManager levels = Obj("LevelManager").AddComponent<CCLevelManager>();
		levels._MapItemTemplate = mapItemPrefab.GetComponent<CCMapItem>();
		levels._ChapterItemTemplate = chapterItemPrefab.GetComponent<CCChapterItem>();
		levels._ChaptersGrid = chapters.GetComponent<UIGrid>();
	}

	static void Game() {
		CCStateMachine state = CCStateMachine.getInstance();
		// With no map chosen, the first level of the first chapter of the first episode is used,
		// and an empty list at any of those steps makes the index throw. Host.Main sets state.map
		// from its second argument before loading.
		if (state.map == null) state.map = CCLevelManagerData.GetEpisodes()[0].chapters[0].levels[0];

		Obj("InControl").AddComponent<TouchManager>();
		GameObject cameraObject = Obj("GameCamera");
		// The camera sits at z -10, and orthographic size 6 means the view is 12 units high.
		cameraObject.transform.position = new Vector3(0, 0, -10);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographicSize = 6;
		cameraObject.AddComponent<CCCameraFollow>();
		Camera guiCamera = Obj("GuiCamera").AddComponent<Camera>();

		// Host.Screen looks for the _GAME_MANAGER tag to decide whether to print the paused state.
		GameObject gameObject = Obj("_GAME_MANAGER", null, "_GAME_MANAGER");
		gameObject.AddComponent<AudioSource>();
		CCStatsManager stats = gameObject.AddComponent<CCStatsManager>();
		CCPoolManager pools = gameObject.AddComponent<CCPoolManager>();
		// These lookups need Prefabs.Register to have run, or they throw KeyNotFoundException.
		pools.defaultParent = Prefabs.all["PoolParent"];
		pools.objectPoolPrefab = Prefabs.all["ObjectPool"].GetComponent<CCObjectPool>();
		pools.particlePoolPrefab = Prefabs.all["ParticlePool"].GetComponent<CCParticlePool>();
		pools.audioPoolPrefab = Prefabs.all["AudioPool"].GetComponent<CCAudioPool>();
		CCInputManager input = gameObject.AddComponent<CCInputManager>();
		CCTileMap tileMap = Obj("TileMap").AddComponent<CCTileMap>();
		tileMap.baseTileMaterial = new Material("Tiles");
		// CCGameManager is added after the managers it refers to, and each reference is set right
		// after it is added.
		CCGameManager game = gameObject.AddComponent<CCGameManager>();
		game.paused = false;
		game.playerPrefabName = "Player";
		game.tilemap = tileMap;
		game.gameCamera = camera;
		game.guiCamera = guiCamera;
		game.ccInputManager = input;
		game.poolManager = pools;
		game.statsManager = stats;
		// Three parallax objects are created, each with no components.
		game.parallax = new GameObject[] { Obj("Stoneage01"), Obj("Pirates01"), Obj("Future01") };

		Obj("Ambience").AddComponent<AudioSource>().gameObject.AddComponent<CCAmbienceManager>();
		Obj("DeathmatchManager").AddComponent<CCDeathmatchManager>();
		// The skins Caveman, Pirate and Astronaut cost 0, 1 and 12 diamonds. Their sprites are
		// named skin_ and avatar_ plus the name, for example skin_Pirate and avatar_Pirate.
		CCSkinManager skins = Obj("SkinManager").AddComponent<CCSkinManager>();
		skins._Template = skinItemPrefab.GetComponent<CCSkinItem>();
		skins._LockedSkin = new Sprite("skin_locked");
		skins._PlaceHolderSkin = new Sprite("skin_placeholder");
		skins._Skins = new CCSkinData[] { Skin("Caveman", 0), Skin("Pirate", 1), Skin("Astronaut", 12) };

		// Gui needs the input manager to fill its touch buttons, and the skin manager for the skin
		// template and placeholder sprite.
		Gui(input, skins);
	}

	static CCSkinData Skin(string name, int diamonds) {
		CCSkinData skin = new CCSkinData();
		skin._Name = name;
		skin._Diamonds = diamonds;
		skin._Sprite = new Sprite("skin_" + name);
		skin._HudAvatar = new Sprite("avatar_" + name);
		return skin;
	}

	static void Gui(CCInputManager input, CCSkinManager skins) {
		GameObject root = UiRoot();
		input.guiRoot = root.GetComponent<UIRoot>();
		// The four touch buttons are children of the GUI root and are assigned to left, right,
		// action and jump.
		input.leftButton = Obj("TouchLeft", root).AddComponent<TouchButtonControl>();
		input.rightButton = Obj("TouchRight", root).AddComponent<TouchButtonControl>();
		input.actionButton = Obj("TouchAction", root).AddComponent<TouchButtonControl>();
		input.jumpButton = Obj("TouchJump", root).AddComponent<TouchButtonControl>();

		// CCGuiManager and CCMissionGuiManager share the tagged _GUI_MANAGER object under the
		// root.
		GameObject guiObject = Obj("_GUI_MANAGER", root, "_GUI_MANAGER");
		CCGuiManager gui = guiObject.AddComponent<CCGuiManager>();
		CCMissionGuiManager missions = guiObject.AddComponent<CCMissionGuiManager>();
		gui.loadingOverlay = Panel(root, "LoadingOverlay");
		Text(gui.loadingOverlay.gameObject, "Loading", "Loading...");
		gui.mainOverlay = Panel(root, "HUD");
		gui.hitOverlay = Panel(root, "HitOverlay");
		GameObject hud = gui.mainOverlay.gameObject;
		gui.healthBar = Sprite(hud, "HealthBar", "health_bar");
		gui.healthBar.width = 218;
		gui.time = Text(hud, "Time");
		gui.coins = Text(hud, "Coins", "0");
		gui.pauseButton = Sprite(hud, "PauseButton", "btn_pause");
		CCItemGrid items = Obj("ItemGrid", hud).AddComponent<CCItemGrid>();
		// Makes one icon and one count per CCKey.KeyType value. Casting i back to the enum assumes
		// the values run from 0 to count-1, or ToString gives a number. For Stoneage the objects
		// are KeyIconStoneage, with sprite key_Stoneage, and KeyCountStoneage. The icons start
		// disabled.
		int keys = System.Enum.GetValues(typeof(CCKey.KeyType)).Length;
		items.counts = new TMPro.TextMeshPro[keys];
		items.icons = new UISprite[keys];
		for (int i = 0; i < keys; i++) {
			string key = ((CCKey.KeyType)i).ToString();
			items.icons[i] = Sprite(items.gameObject, "KeyIcon" + key, "key_" + key);
			items.icons[i].enabled = false;
			items.counts[i] = Text(items.gameObject, "KeyCount" + key);
		}
		gui.itemGrid = items;
		// Makes four deathmatch HUD slots, PlayerHud1 to PlayerHud4, with playerIndex 0 to 3. Each
		// kills text also gets a MeshRenderer.
		for (int i = 0; i < 4; i++) {
			CCDeathmatchPlayerHud slot = Obj("PlayerHud" + (i + 1), hud).AddComponent<CCDeathmatchPlayerHud>();
			slot.playerIndex = i;
			slot.avatar = Obj("Avatar", slot.gameObject).AddComponent<UI2DSprite>();
			slot.kills = Text(slot.gameObject, "Kills");
			slot.kills.gameObject.AddComponent<MeshRenderer>();
		}

		// the mission overlay: the missions tab and the skins tab
		CCInfoTabManager missionTabs = Overlay(root, "MissionOverlay", "Missions", "Skins");
		// Tab 0 holds the mission rows and tab 1 the skin selectors.
		GameObject missionPanel = Content(missionTabs, 0);
		missions.missionsAndSkinsInfoTabManager = missionTabs;
		missions.missionInfoOverlayTitle = Text(missionPanel, "MissionTitle");
		missions.missionTexts = new TMPro.TextMeshPro[3];
		missions.missionProgress = new TMPro.TextMeshPro[3];
		missions.missionSymbols = new UISprite[3];
		missions.missionStates = new UISprite[3];
		// Makes three mission rows, each with text, symbol, progress and state. Names count 1 to 3
		// and array slots 0 to 2.
		for (int i = 0; i < 3; i++) {
			missions.missionTexts[i] = Text(missionPanel, "MissionText" + (i + 1));
			missions.missionSymbols[i] = Sprite(missionPanel, "MissionSymbol" + (i + 1), "");
			missions.missionProgress[i] = Text(missionPanel, "MissionProgress" + (i + 1));
			missions.missionStates[i] = Sprite(missionPanel, "MissionState" + (i + 1), "");
		}
		// Makes four skin selectors, one per playerIndex 0 to 3. Each is a scroll view holding a
		// centred grid, and all share the skin template and the placeholder sprite.
		for (int i = 0; i < 4; i++) {
			GameObject slot = Obj("SkinSelect" + (i + 1), Content(missionTabs, 1));
			UIScrollView scroll = Obj("SkinScroll", slot).AddComponent<UIScrollView>();
			GameObject grid = Obj("SkinGrid", scroll.gameObject);
			CCSkinSelect select = slot.AddComponent<CCSkinSelect>();
			select.playerIndex = i;
			select.scrollView = scroll;
			select.grid = grid.AddComponent<UIGrid>();
			grid.AddComponent<UICenterOnChild>();
			select.skinItem = skins._Template;
			select.placeHolderSkin = Obj("Placeholder", slot).AddComponent<UI2DSprite>();
			select.placeHolderSkin.sprite2D = skins._PlaceHolderSkin;
		}

		// the finish overlay: the results tab with the finish panel, and a missions tab
		CCInfoTabManager finishTabs = Overlay(root, "FinishOverlay", "Results", "Missions");
		missions.finishAndMissionsInfoTabManager = finishTabs;
		GameObject results = Content(finishTabs, 0);
		missions.finishInfoOverlayTitle = Text(results, "FinishTitle");
		// FinishPanel is a child of the overlay object, not of the pages, so it stays active when
		// the pages are switched off. Host.Screen still hides it while the overlay's last trigger
		// is not Open, because it walks up the parents to the overlay.
		GameObject panelObject = Obj("FinishPanel", finishTabs.gameObject);
		// Registers five clips, each paired with one name: Star1 with ActivateStar1, through
		// Confetti with ActivateConfetti.
		Animator clips = panelObject.AddComponent<Animator>();
		clips.AddClip("Star1", "ActivateStar1");
		clips.AddClip("Star2", "ActivateStar2");
		clips.AddClip("Star3", "ActivateStar3");
		clips.AddClip("Diamond", "ActivateDiamond");
		clips.AddClip("Confetti", "ActivateConfetti");
		CCFinishPanelController finish = panelObject.AddComponent<CCFinishPanelController>();
		finish.infoOverlayProvider = finishTabs.infoOverlay;
		finish.infoTabManager = finishTabs;
		finish.particlePanel = Panel(results, "Confetti");
		finish.starOn = new Sprite("star_on");
		finish.starOff = new Sprite("star_off");
		finish.diamondOn = new Sprite("diamond_on");
		finish.diamondOff = new Sprite("diamond_off");
		// Writes star and starSFX at indices 0 to 2 without creating the arrays, so the controller
		// must already hold arrays of at least three. Stars start as star_off, and their sounds
		// are named star1 to star3.
		for (int i = 0; i < 3; i++) {
			finish.star[i] = Sprite(results, "Star" + (i + 1), "star_off");
			finish.starSFX[i] = "star" + (i + 1);
		}
		finish.diamond = Sprite(results, "Diamond", "diamond_off");
		finish.diamondSFX = "diamond";
		finish.victorySFX = "victory";
		// Each counter is an object with Counter appended to the name, such as KillsCounter,
		// holding a text child named Kills.
		finish.killCounter = Counter(results, "Kills");
		finish.deathCounter = Counter(results, "Deaths");
		finish.coinCounter = Counter(results, "CoinCount");
		finish.currentTimeCounter = Counter(results, "CurrentTime");
		finish.bestTimeCounter = Counter(results, "BestTime");

		// The mission overlay is listed before the finish overlay.
		gui.infoOverlayProviders = new CCInfoOverlay[] { missionTabs.infoOverlay, finishTabs.infoOverlay };
	}

	/// <summary>
	/// Returns the counter with its label already linked and its text empty.
	/// </summary>
	static CCLabelCounter Counter(GameObject parent, string name) {
		CCLabelCounter counter = Obj(name + "Counter", parent).AddComponent<CCLabelCounter>();
		counter.label = Text(counter.gameObject, name);
		return counter;
	}
}
