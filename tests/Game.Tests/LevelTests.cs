/*
 * Tests for loading a Game scene from a map file: objects and their properties, tiles, colliders,
 * level edges, map settings, the mission overlay and mission rules. Each test loads a map through
 * the base class's Load, often from a map written just for that test, then steps frames and reads
 * the resulting scene objects, the game manager and the screen text. Mission checks build missions
 * from "kind:value" strings and compare their results against the shared stats manager.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
	static T Obj<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Splits "kind:value" at the colon and hands both parts to the factory; a string with no colon
	/// fails at a[1] before the factory is reached.
	/// </summary>
	static CCMission M(string s) { string[] a = s.Split(':'); return CCMissionFactory.CreateMission(a[0], a[1]); }
	/// <summary>
	/// The overlay counts as open only while the screen text shows the mission title line of the
	/// Stoneage level.
	/// </summary>
	static bool OverlayOpen() { return Host.Screen().Contains("MissionTitle: Stoneage - "); }

	[Fact]
	public void LevelLoadsObjectsWithPropertiesTargetsAndSettings() {
		// Level2 needs 30 frames before its objects, mission texts, ambience clip and background
		// are all in place.
		Load("Game", "level2.tmx", 30);
		CCTrampoline tramp = Obj<CCTrampoline>("Trampoline1");
		Assert.Equal(new Vector3(23, -9, 0), tramp.transform.position);
		Assert.Equal(new Vector2(0, 1400), tramp.force);
		Assert.Equal(CCShootingTrap.Orientation.LEFT, Obj<CCShootingTrap>("Trap1").orientation);
		Assert.False(Obj<CCEnemy>("Enemy1").facingRight);
		CCSwitch sw = Obj<CCSwitch>("Switch1");
		// The switch lists both of its targets, in map order, and the first of them is also the
		// one it moves.
		Assert.Equal(new[] { "Door1", "Quake" }, sw.targetObjects.Keys);
		Assert.Equal("Door1", sw.moveTargetObject.name);
		CCMovablePlatform platform = Obj<CCMovablePlatform>("Platform1");
		Assert.Equal("T1", platform.moveTargetObject.name);
		Assert.True(platform.autoMove);
		Assert.Equal(2f, platform.speed);
		Assert.Equal("Jump max. 20 times", Game.missions[1].GetText());
		Assert.Equal(CCGameManager.GameMode.NORMAL, Game.gameMode);
		Assert.Equal("Stoneage", Game.audio.clip.name);
		Assert.True(GameObject.Find("Stoneage01").activeSelf);
	}

	[Fact]
	public void RewrittenMapRebuildsInPlaceAndLiftsThePlayer() {
		// The map is copied under a new name so that this test can rewrite it without changing
		// level1.tmx for other tests.
		string xml = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "level1.tmx"));
		string file = WriteMap("lt_reload.tmx", xml);
		Load("Game", file, 30);
		Host.Click("_GUI_MANAGER", "CloseMissionOverlay");
		Engine.Step(30);
		CCPlayer player = Game.GetFirstPlayer();
		float y = player.transform.position.y;
		// The rewrite inserts an extra coin object just before the Finish object, leaving the rest
		// of the map the same.
		WriteMap(file, xml.Replace("<object name=\"Finish\"", "<object name=\"Coin9\" type=\"Coin\" x=\"96\" y=\"192\"/><object name=\"Finish\""));
		// The write time is moved 5 s ahead so the rewritten file clearly looks newer than the
		// loaded one.
		File.SetLastWriteTime(Path.Combine(Application.streamingAssetsPath, file), DateTime.Now.AddSeconds(5));
		// Steps at most 10 frames, stopping once Coin9 exists.
		for (int i = 0; i < 10 && GameObject.Find("Coin9") == null; i++) Engine.Step();
		Assert.NotNull(GameObject.Find("Coin9"));
		// After the rebuild there is still exactly one object layer and the same single player, so
		// the map was rebuilt in place and not added next to the old one.
		Assert.Single(GameObject.FindGameObjectsWithTag("ObjectLayer"));
		Assert.Same(player, Assert.Single(Game.playerList));
		// Right after the rebuild the player sits more than 0.8 units above its old height; 30
		// frames later it is back at that height, to one decimal place.
		Assert.True(player.transform.position.y > y + 0.8f);
		Engine.Step(30);
		Assert.Equal(y, player.transform.position.y, 1);
	}

	[Fact]
	public void MissionsFollowThePlay() {
		Load("Game", "level1.tmx", 30);
		Assert.Equal(new[] { "Collect min. 10 coins", "Don't die!", "Finish within 60 seconds" }, Game.missions.ConvertAll(m => m.GetText()));
		Assert.Equal(0, Game.missions[0].Evaluate());
		// Holding right for 60 frames after closing the overlay collects 50 coins, which meets
		// "Collect min. 10 coins", so Evaluate goes from 0 to 1.
		Run("click _GUI_MANAGER CloseMissionOverlay", "hold DPadRight", "frames 60");
		Assert.Equal("Collected: 50 ", Game.missions[0].GetProgress());
		Assert.Equal(1, Game.missions[0].Evaluate());
		Assert.True(Game.missions[1].FinishEvaluate());
	}

	[Fact]
	public void MissionOverlayOpensAtStartAndHoldsTheClockUntilClosed() {
		Load("Game", "level1.tmx", 30);
		string screen = Host.Screen();
		Assert.Contains("MissionTitle: Stoneage - 1", screen);
		Assert.Contains("MissionText2: Don't die!", screen);
		Assert.Contains("MissionSymbol1 [medal_04]", screen);
		Assert.Contains("MissionProgress1: Collected: 0", screen);
		Assert.Contains("Tab(Clone) [tab_selected]\n  TabLabel: Missions", screen.Replace("\r", ""));
		// With the overlay still open, 120 frames pass while the game stays paused and the clock
		// stays at 0.
		Engine.Step(120);
		Assert.True(Game.paused);
		Assert.Equal(0f, Game.statsManager.GetTimeElapsed());
		Host.Click("_GUI_MANAGER", "CloseMissionOverlay");
		Engine.Step(60);
		Assert.False(Game.paused);
		Assert.False(OverlayOpen());
		// Once the overlay is closed, 60 frames count as about one second, from 0.9 to 1.1.
		Assert.InRange(Game.statsManager.GetTimeElapsed(), 0.9f, 1.1f);
	}

	[Fact]
	public void OverlayWaitsForMissionsAndTriesAgainEvery04s() {
		Load("Game", "level1.tmx", 30);
		Host.Click("_GUI_MANAGER", "CloseMissionOverlay");
		var missions = Game.missions;
		// GetRange(0, 0) gives an empty list, so the overlay has no missions when it is opened.
		Game.missions = missions.GetRange(0, 0);
		CCGuiManager.GetInstance().OpenMissionOverlay();
		Engine.Step(30);
		Assert.False(OverlayOpen());
		Game.missions = missions;
		// The overlay stays closed for 30 frames without missions; 20 frames after the missions
		// are back it has opened and paused the game.
		Engine.Step(20);
		Assert.True(OverlayOpen());
		Assert.True(Game.paused);
	}

	[Fact]
	public void TileIdsCollidersAndEdgesOnASmallMap() {
		// A 4×3 map of 32-px tiles, so one tile is one unit and map y grows downward while scene y
		// grows upward. It has three tilesets (the third with 30-px tiles, spacing 2 and margin
		// 1), one tile layer, two collision shapes and three objects.
		string map = "<map width=\"4\" height=\"3\" tilewidth=\"32\" tileheight=\"32\"><properties><property name=\"mission1\" value=\"coinMin:1\"/>"
			+ "<property name=\"mission2\" value=\"dieMax:0\"/><property name=\"mission3\" value=\"timeMax:9\"/><property name=\"gameMode\" value=\"smash\"/>"
			+ "<property name=\"ambience\" value=\"Stoneage\"/><property name=\"background\" value=\"Pirates01\"/><property name=\"restartOnDeath\" value=\"true\"/></properties>"
			+ "<tileset firstgid=\"5\" tilewidth=\"32\" tileheight=\"32\"><image source=\"x/tiles.png\"/></tileset>"
			+ "<tileset firstgid=\"9\" tilewidth=\"32\" tileheight=\"32\"><image source=\"tiles.png\"/></tileset>"
			+ "<tileset firstgid=\"13\" tilewidth=\"30\" tileheight=\"30\" spacing=\"2\" margin=\"1\"><image source=\"tiles.png\"/></tileset>"
			+ "<layer name=\"L\" width=\"4\"><data>0,5,0,0,\n0,0,0,0,\n9,6,6,6</data></layer><objectgroup name=\"Collision\">"
			+ "<object x=\"64\" y=\"32\" width=\"32\" height=\"64\"/><object x=\"32\" y=\"64\"><polygon points=\"0,0 32,0 32,32\"/></object></objectgroup>"
			+ "<objectgroup name=\"Objects\"><object name=\"S\" type=\"PlayerSpawnPosition\" x=\"32\" y=\"64\"/><object name=\"H\" type=\"HangingObject\" x=\"96\" y=\"0\">"
			+ "<properties><property name=\"length\" value=\"2\"/></properties></object><object name=\"E\" type=\"Enemy\" x=\"96\" y=\"64\"/></objectgroup></map>";
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		// Console output is captured, and Debug.Quiet is turned off, so the loader's warnings can
		// be checked; the finally block restores both even if loading throws.
		Console.SetOut(log);
		Debug.Quiet = false;
		try { Load("Game", WriteMap("lt_small.tmx", map), 30); } finally { Console.SetOut(stdout); Debug.Quiet = true; }
		CCMap m = Game.tilemap.map;
		// Each of the three tilesets gives four tile ids, starting at its firstgid: 5–8, 9–12 and
		// 13–16.
		Assert.Equal(new[] { 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, m.Tiles.Keys);
		Assert.Equal(new Rect(32, 32, 32, 32), m.Tiles[6].rect);
		Assert.Equal(new Rect(0, 0, 32, 32), m.Tiles[7].rect);
		// Tile 16 is index 3 of the spaced tileset, which is column 1: x = margin 1 + 1 × (30 + 2)
		// = 33. Its y is the margin, 1.
		Assert.Equal(new Rect(33, 1, 30, 30), m.Tiles[16].rect);
		// Only the five non-zero gids in the layer data become child tiles. The tile at column 1,
		// row 0 (gid 5) is placed at (1, 0), and row 2 starts with gid 9, taken from the second
		// tileset's texture.
		Assert.Equal(5, GameObject.Find("L").transform.childCount);
		Assert.Equal(new Vector3(1, 0, 0), GameObject.Find("tile_1_0").transform.position);
		Assert.Same(m.tilesets[1].texture, GameObject.Find("tile_0_2").GetComponent<MeshRenderer>().material.mainTexture);
		BoxCollider2D box = Obj<BoxCollider2D>("box_collider0");
		// The box at pixels (64, 32), 32×64 in size, becomes position (2, −1) and size (1, 2). Its
		// center (0.5, −1) is half the width to the right and half the height downward.
		Assert.Equal(new Vector3(2, -1, 0), box.transform.position);
		Assert.Equal(new Vector2(1, 2), box.size);
		Assert.Equal(new Vector2(0.5f, -1), box.center);
		PolygonCollider2D poly = Obj<PolygonCollider2D>("polygon_collider1");
		// The polygon at (32, 64) becomes position (1, −2), and its point (32, 32) becomes (1, −1)
		// after scaling and flipping y.
		Assert.Equal(new Vector3(1, -2, 0), poly.transform.position);
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, -1) }, poly.points);
		Transform edges = GameObject.Find("LevelEdge").transform;
		// The edges lie just outside the 4×3 map: the left one at x −1, the right one at x 4 with
		// the full height 3, and the bottom one at y −3.
		Assert.Equal(new Vector3(-1, 0, 0), edges.GetChild(0).position);
		Assert.Equal(new Vector3(4, 0, 0), edges.GetChild(1).position);
		Assert.Equal(new Vector2(1, 3), edges.GetChild(1).GetComponent<BoxCollider2D>().size);
		Assert.Equal(new Vector3(0, -3, 0), edges.GetChild(2).position);
		Assert.Equal(2, Obj<CCHangingObject>("H").length);
		// H declares only "length", so the loader warns about the missing pendulumVelocity; no
		// warning about E is expected.
		Assert.Contains("missing map property pendulumVelocity on H", log.ToString());
		Assert.DoesNotContain(" on E", log.ToString());
		Assert.Equal(CCGameManager.GameMode.SMASH, Game.gameMode);
		// Map properties set smash mode, the ambience clip, the Pirates01 background and
		// restartOnDeath, and the level starts paused with the overlay open.
		Assert.True(Game.paused && OverlayOpen());
		Assert.Equal("Stoneage", CCAmbienceManager.Instance.audio.clip.name);
		Assert.True(GameObject.Find("Pirates01").activeSelf);
		Assert.True(Game.restartOnDeath);
	}

	[Fact]
	public void MissionKindsTextsAndBoundaries() {
		Load("Game", "level1.tmx", 30);
		// "coinMax" is not a valid mission kind and throws instead of building a mission.
		Assert.Throws<InvalideMissionTypeException>(() => M("coinMax:1"));
		Assert.Equal(new[] { "Don't die!", "Don't take Damage!", "Don't jump!", "Don't kill some one!", "Don't shoot!", "Finish within 0 seconds", "Collect min. 1 coin", "Kill min. 0 enemies", "Shoot min. 2 times" },
			Array.ConvertAll(new[] { "dieMax:0", "damageMax:0", "jumpMax:0", "killMax:0", "shootMax:0", "timeMax:0", "coinMin:1", "killMin:0", "shootMin:2" }, s => M(s).GetText()));
		CCStatsManager st = Game.statsManager;
		string[] min = { "coinMin:2", "killMin:2", "shootMin:2" }, max = { "damageMax:2", "dieMax:2", "jumpMax:2", "killMax:2", "shootMax:2" };
		// Each call adds one to every stat a mission reads: coins, kills, shots, damage, deaths
		// and jumps.
		Action bump = () => { st.PlayerCollectCoin(1); st.PlayerKillEnemy(); st.PlayerShoot(); st.PlayerTakeDamage(); st.PlayerDies(); st.PlayerJump(); };
		bump();
		// After one bump the counts are 1 against limits of 2. Min missions give 0 and are not
		// finished yet; max missions give 0.
		foreach (string s in min) { Assert.Equal(0, M(s).Evaluate()); Assert.False(M(s).FinishEvaluate()); }
		foreach (string s in max) Assert.Equal(0, M(s).Evaluate());
		bump();
		// At 2 the min missions are met (1 and finished), and the max missions are still within
		// their limit (0 and finished).
		foreach (string s in min) { Assert.Equal(1, M(s).Evaluate()); Assert.True(M(s).FinishEvaluate()); }
		foreach (string s in max) { Assert.Equal(0, M(s).Evaluate()); Assert.True(M(s).FinishEvaluate()); }
		bump();
		foreach (string s in min) Assert.Equal(1, M(s).Evaluate());
		// At 3 every max mission is over its limit of 2: it gives −1, is not finished, and its
		// progress text ends with the count 3.
		foreach (string s in max) { Assert.Equal(-1, M(s).Evaluate()); Assert.False(M(s).FinishEvaluate()); Assert.EndsWith(": 3 ", M(s).GetProgress()); }
		Host.Click("_GUI_MANAGER", "CloseMissionOverlay");
		// At the roughly 60 frames per second shown by the overlay test, 110 frames is just under
		// 2 s and 130 frames is just over 2 s. The time mission is checked on both sides of that
		// point.
		Engine.Step(110);
		Assert.Equal(0, M("timeMax:1").Evaluate());
		Engine.Step(20);
		Assert.Equal(-1, M("timeMax:1").Evaluate());
		Assert.Equal("Current time: 2 ", M("timeMax:1").GetProgress());
	}
}
