/*
 * Tests for the menu scenes: the start menu, the options tabs, sound, screen and resolution
 * settings, the multiplayer list and the level select. Tests press gamepad buttons and click
 * buttons through Host, then read sprites, active objects, PlayerPrefs and the loaded scene name.
 * Tests that replace shared static episode data restore it in a finally block so later tests see
 * the original data.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	static GameObject Obj(string name) { return GameObject.Find(name); }
	static string SpriteOf(string name) { return Find<UISprite>(name).spriteName; }
	/// <summary>
	/// The options overlay holds tabs; the helpers below read the sprite of tab i and whether its
	/// content is shown.
	/// </summary>
	static CCInfoTabManager Options { get { return Find<CCInfoTabManager>("OptionsOverlay"); } }
	static string TabSprite(int i) { return Options.fullTab[i].tab.GetComponent<UISprite>().spriteName; }
	static bool TabShown(int i) { return Options.fullTab[i].tabContent.gameObject.activeSelf; }
	static bool MenuShown { get { return Find<CCStartMenuManager>("StartMenu").mainMenu.activeSelf; } }

	[Fact]
	public void StartMenuSettingsApplySaveAndSwitchTabs() {
		// These settings are set before the scene loads. Music is saved as muted and full screen
		// as off. Sound effects are muted only in memory, and loading the menu turns that mute
		// back off.
		CCDataManager.SaveMusicMutedSettings(true);
		PlayerPrefs.SetInt("fullScreen", 0);
		SoundManager.MuteSFX(true);
		Screen.fullScreen = true;
		Load("StartMenu");
		Assert.True(SoundManager.musicMuted);
		Assert.False(SoundManager.sfxMuted);
		Assert.False(Screen.fullScreen);

		Host.Click("StartMenu", "OpenSettings");
		Engine.Step();
		Assert.False(MenuShown);
		Assert.True(TabShown(0));
		Assert.Equal("tab_selected", TabSprite(0));
		Assert.Equal("btn_check_off", SpriteOf("MusicToggle"));
		// Each toggle flips its setting and saves it at once: music becomes on and sound effects
		// become muted.
		Host.Click("Music", "Toggle");
		Host.Click("SoundFX", "Toggle");
		Assert.Equal("btn_check_on", SpriteOf("MusicToggle"));
		Assert.Equal("btn_check_off", SpriteOf("SoundToggle"));
		Assert.False(CCDataManager.LoadMusicMutedSettings());
		Assert.True(CCDataManager.LoadSoundMutedSettings());

		Run("press RightBumper", "press RightBumper");
		Assert.Equal("tab_selected", TabSprite(1));
		Assert.True(TabShown(1));
		Run("press LeftBumper", "press LeftBumper");
		Assert.Equal("tab_selected", TabSprite(0));
		Run("click Tab(Clone) OpenTab 2", "frames 1", "press LeftBumper");
		Assert.Equal("tab_selected", TabSprite(0));
		// With tab 1 disabled, RightBumper leaves tab 0 selected instead of moving onto the
		// disabled tab.
		Options.fullTab[1].tab.SetDisabled();
		Run("press RightBumper");
		Assert.Equal("tab_selected", TabSprite(0));

		// Action2 leaves the settings and applies the chosen width: it is saved to PlayerPrefs,
		// set on the screen, and full screen stays off.
		Find<CCStartMenuManager>("StartMenu").resolutionSettings.width = 800;
		Run("press Action2");
		Assert.True(MenuShown);
		Assert.Equal(800, PlayerPrefs.GetInt("resolutionWidth"));
		Assert.Equal(800, Screen.width);
		Assert.False(Screen.fullScreen);

		Host.Click("StartMenu", "OpenSettings");
		// The Menu button also closes the settings, one frame after they are opened.
		Run("frames 1", "press Menu");
		Assert.True(MenuShown);

		// The saved settings carry over into the Game scene: music on, sound effects muted, and
		// the game's sound turned off.
		Load("Game", "level1.tmx");
		Assert.False(SoundManager.musicMuted);
		Assert.True(SoundManager.sfxMuted);
		Assert.False(Game.soundEnabled);
	}

	[Fact]
	public void StartMenuButtonsOpenMultiplayerPlayAndExit() {
		Load("StartMenu");
		Host.Click("StartMenu", "OpenMultiplayer");
		Engine.Step();
		Assert.False(MenuShown);
		Assert.Equal("Open", Obj("MultiplayerOverlay").GetComponent<Animator>().lastTrigger);
		Host.Click("StartMenu", "CloseMultiplayer");
		Assert.True(MenuShown);
		Assert.Equal("Close", Obj("MultiplayerOverlay").GetComponent<Animator>().lastTrigger);
		// The Facebook button leaves the loaded scene unchanged; ExitGame sets the engine's quit
		// flag.
		Host.Click("StartMenu", "OpenFacebook");
		Assert.Equal("StartMenu", Application.loadedLevelName);
		Host.Click("StartMenu", "ExitGame");
		Assert.True(Engine.quit);
		Host.Click("StartMenu", "Play");
		Assert.Equal("MenuSelectMap", Application.loadedLevelName);
	}

	[Fact]
	public void LevelSelectShowsChaptersScrollsAndStartsTheClickedLevel() {
		CCEpisodeData episode = CCLevelManagerData.GetEpisodes()[0];
		CCChapterData[] chapters = episode.chapters;
		CCChapterData extra = new CCChapterData();
		extra.levels.Add(new CCLevelData("level2.tmx"));
		// Shares the first chapter and adds a second chapter holding level2. The finally block
		// puts the original chapters back.
		episode.chapters = new[] { chapters[0], extra };
		try {
			CCDataManager.SaveMissionComplete("level2.tmx", 1);
			Load("MenuSelectMap");
			Assert.Equal(2, Object.FindObjectsOfType(typeof(CCChapterItem)).Length);
			CCMapItem[] items = Obj("Chapter0").GetComponentsInChildren<CCMapItem>();
			Assert.Equal(new[] { "1", "2" }, items.Select(i => i.levelNumber.text));
			// With mission 1 of level2 saved as complete, only the middle one of its three stars
			// is lit.
			Assert.Equal(new[] { "star_off", "star_on", "star_off" }, items[1].missionStars.Select(s => s.spriteName));
			UICenterOnChild center = Find<UICenterOnChild>("Chapters");
			Run("press RightBumper");
			Assert.Equal("Chapter1", center.centeredObject.name);
			// Chapter1 is the last chapter, so RightTrigger keeps it centered.
			Run("press RightTrigger");
			Assert.Equal("Chapter1", center.centeredObject.name);
			Run("press LeftBumper");
			Assert.Equal("Chapter0", center.centeredObject.name);
			Run("click MapItem(Clone) OnClick 2", "frames 5");
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.Equal("level2.tmx", CCStateMachine.getInstance().map.file);
			Load("MenuSelectMap");
			// Action2 on the level select goes back to the world select.
			Run("press Action2");
			Assert.Equal("MenuSelectWorld", Application.loadedLevelName);
		} finally {
			episode.chapters = chapters;
		}
	}

	[Fact]
	public void DeathmatchListStartsTheChosenMapInDeathmatch() {
		Load("StartMenu");
		Host.Click("StartMenu", "OpenMultiplayer");
		Engine.Step();
		Assert.Equal("Arena", Find<TMPro.TextMeshPro>("Title").text);
		Assert.Equal("2-4 players", Find<TMPro.TextMeshPro>("Subtitle").text);
		Host.Click("CustomMapItem(Clone)", "OnClick");
		Engine.Step(5);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal("deathmatch.tmx", CCStateMachine.getInstance().map.file);
		Assert.Equal(CCGameManager.GameMode.DEATHMATCH, Game.gameMode);
	}

	[Fact]
	public void TabPastTheEndFallsBackToTheFirst() {
		Load("StartMenu");
		Options.SelectTab(1);
		// Index 5 is past the last tab, so selection falls back to tab 0 and tab 1 is cleared.
		Options.SelectTab(5);
		Assert.Equal("tab_selected", TabSprite(0));
		Assert.Equal("tab_unselected", TabSprite(1));
		Assert.True(TabShown(0));
		Assert.False(TabShown(1));
	}

	[Fact]
	public void TogglesReadBackWhatWasSaved() {
		Load("StartMenu");
		Host.Click("StartMenu", "OpenSettings");
		Engine.Step();
		CCDataManager.SaveSoundMutedSettings(true);
		CCSoundSettings sound = Find<CCSoundSettings>("SoundFX");
		// Refresh reads the saved value: muted shows the "off" sprite. Toggle then unmutes, saves
		// and updates the sprite.
		sound.Refresh();
		Assert.Equal("btn_check_off", sound.toggle.spriteName);
		sound.Toggle();
		Assert.False(CCDataManager.LoadSoundMutedSettings());
		Assert.False(SoundManager.sfxMuted);
		Assert.Equal("btn_check_on", sound.toggle.spriteName);
	}

	[Fact]
	public void CurrentEpisodeIsTheLastSelectedLevels() {
		// Reads the private static episode array through reflection so it can be swapped here and
		// restored in the finally block.
		FieldInfo field = typeof(CCLevelManagerData).GetField("episodes", BindingFlags.NonPublic | BindingFlags.Static);
		CCEpisodeData[] episodes = CCLevelManagerData.GetEpisodes();
		CCEpisodeData ice = new CCEpisodeData();
		ice.id = "ice";
		ice.chapters = new[] { new CCChapterData() };
		ice.chapters[0].levels.Add(new CCLevelData("ice1.tmx"));
		field.SetValue(null, new[] { episodes[0], ice });
		try {
			// Before any level is selected, the current episode is the first one. After that it
			// follows the episode that holds the last selected level.
			Assert.Same(episodes[0], CCLevelManagerData.GetCurrentEpisode());
			CCLevelManagerData.SetLastSelectedLevel("ice1.tmx");
			Assert.Same(ice, CCLevelManagerData.GetCurrentEpisode());
			CCLevelManagerData.SetLastSelectedLevel("level2.tmx");
			Assert.Same(episodes[0], CCLevelManagerData.GetCurrentEpisode());
		} finally {
			field.SetValue(null, episodes);
		}
	}
}
