/*
 * Tests for players: joining and detaching pads, moving, jumping, shooting, dropping through
 * one-way platforms, the HUD, damage, death, respawn, restart on death, spawn rules and pause.
 * Most tests use Map's small level, where pixel positions divided by 32 give scene units with y
 * flipped: spawn (2, −5), one-way platform top −7, ground −10. Start closes the mission overlay so
 * the clock and input run before any check.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest {
	// ground at y -10, a one-way platform (top -7) under the spawn point, optional enemy walking left
	static string Map(bool restart, bool enemy) {
		return WriteMap("players.tmx", "<map width='10' height='12' tilewidth='32' tileheight='32'><properties>" +
			"<property name='mission1' value='jumpMax:5'/><property name='mission2' value='shootMin:1'/><property name='mission3' value='dieMax:0'/>" +
			"<property name='gameMode' value='normal'/><property name='restartOnDeath' value='" + (restart ? "true" : "false") + "'/></properties>" +
			"<tileset firstgid='1' name='tiles' tilewidth='32' tileheight='32'><image source='tiles.png' width='64' height='64'/></tileset>" +
			"<objectgroup name='Collision'><object x='0' y='320' width='320' height='64'/></objectgroup><objectgroup name='Objects'>" +
			"<object name='Spawn' type='PlayerSpawnPosition' x='64' y='160'/><object name='OneWay' type='OneWayPlatform' x='32' y='224'/>" +
			(enemy ? "<object name='Enemy1' type='Enemy' x='256' y='288'><properties><property name='facingRight' value='false'/><property name='attackPlayer' value='true'/></properties></object>" : "") +
			"</objectgroup></map>");
	}

	static void Start(string map = null) {
		Load("Game", map, 60);
		Host.Click("MissionOverlay", "CloseOverlay");
		Engine.Step(2);
	}

	/// <summary>
	/// Players are found by the scene name "Player-n", which is 1-based, while CCPlayer.number is
	/// 0-based.
	/// </summary>
	static CCPlayer P(int n) { return GameObject.Find("Player-" + n).GetComponent<CCPlayer>(); }
	static CCStatsManager Stats { get { return Game.statsManager; } }
	static CCInfoTabManager Tabs { get { return Find<CCMissionGuiManager>("_GUI_MANAGER").missionsAndSkinsInfoTabManager; } }

	[Fact]
	public void JoinMoveJumpShootDropMenusDetach() {
		Start();
		CCPlayer p = P(1);
		// Level1's spawn puts the player at (2, −10) on the ground.
		Assert.Equal(new Vector3(2, -10, 0), p.transform.position);
		Run("hold DPadRight", "frames 20", "release DPadRight", "frames 5");
		Assert.True(p.transform.position.x > 4);
		// The second Action1 comes 5 frames later, while the player is in the air, so only one
		// jump is counted.
		Run("press Action1", "frames 5", "press Action1");
		Assert.True(p.transform.position.y > -9.5f);
		Assert.Equal(1, Stats.GetPlayerJumpCount());
		Run("frames 60", "hold Action1", "frames 3");
		float up = p.rigidbody2D.velocity.y;
		Run("release Action1", "frames 1");
		// Releasing the jump button cuts the upward speed below 60% of what it was while held.
		Assert.True(p.rigidbody2D.velocity.y < up * 0.6f);
		Run("frames 60", "press Action3", "frames 30", "press RightTrigger");
		// Action3 and RightTrigger both fire, so the shot count is 2.
		Assert.Equal(2, Stats.GetPlayerShootCount());

		Run("pad2 press Action2");
		CCPlayer p2 = P(2);
		Assert.Equal(1, p2.number);
		// Player 2 joins with number 1, at player 1's x. Detaching pad 2 removes it from the list
		// and the scene.
		Assert.Equal(p.transform.position.x, p2.transform.position.x);
		Run("pad2 detach", "frames 2");
		Assert.Equal(new[] { p }, Game.playerList);
		Assert.Null(GameObject.Find("Player-2"));

		Run("press Menu", "frames 2");
		Assert.True(Game.paused);
		Assert.True(Tabs.fullTab[0].tabContent.gameObject.activeSelf);
		Host.Click("MissionOverlay", "CloseOverlay");
		// The Menu button pauses the game on the first tab, and Action4 pauses it on the second
		// tab.
		Run("frames 2", "press Action4", "frames 2");
		Assert.True(Game.paused);
		Assert.True(Tabs.fullTab[1].tabContent.gameObject.activeSelf);
	}

	[Fact]
	public void DPadDownDropsThroughOneWayPlatform() {
		Start(Map(false, false));
		CCPlayer p = P(1);
		Run("pad2 press Action2", "frames 30");
		Assert.Equal(-7, p.transform.position.y, 2);
		Assert.Equal(-7, P(2).transform.position.y, 2);
		Run("hold DPadDown", "frames 2", "release DPadDown", "frames 30");
		// Only player 1 drops through the one-way platform, from −7 to the ground at −10. Player 2
		// stays on the platform.
		Assert.Equal(-10, p.transform.position.y, 2);
		Assert.Equal(-7, P(2).transform.position.y, 2);
	}

	[Fact]
	public void SwitchInReachTakesTheShot() {
		Start("level2.tmx");
		Run("hold DPadRight", "frames 27", "release DPadRight", "frames 5", "press Action3", "frames 5");
		// Next to the switch, Action3 counts as no shot and the door breaks.
		Assert.Equal(0, Stats.GetPlayerShootCount());
		Assert.Null(GameObject.Find("Door1"));
	}

	[Fact]
	public void HudHealthCoinsClockKeys() {
		Start();
		P(1).Hit(0.5f, Vector2.zero);
		Run("hold DPadRight", "frames 100");
		// A hit of 0.5 narrows the health bar to 109 px.
		Assert.Equal(109, Find<UISprite>("HealthBar").width);
		Assert.True(Stats.GetPlayerCollectedCoins() > 0);
		Assert.Equal(Stats.GetPlayerCollectedCoins().ToString(), Find<TMPro.TextMeshPro>("Coins").text);
		Assert.Equal("1", Find<TMPro.TextMeshPro>("KeyCountStoneage").text);
		Game.PlayerCollectKey(CCKey.KeyType.Stoneage);
		Assert.Equal("2", Find<TMPro.TextMeshPro>("KeyCountStoneage").text);
		Game.PlayerConsumeKey(CCKey.KeyType.Stoneage);
		Assert.Equal("1", Find<TMPro.TextMeshPro>("KeyCountStoneage").text);
		Game.PlayerConsumeKey(CCKey.KeyType.Pirates);
		// Consuming a Pirates key when there is none leaves the count at 0 and the text disabled.
		// The Stoneage count does not change.
		Assert.Equal("0", Find<TMPro.TextMeshPro>("KeyCountPirates").text);
		Assert.False(Find<TMPro.TextMeshPro>("KeyCountPirates").enabled);
		Assert.Equal("1", Find<TMPro.TextMeshPro>("KeyCountStoneage").text);
		// the clock (in deathmatch it shows the remaining time): m:ss, frozen from 100 minutes on
		Game.gameMode = CCGameManager.GameMode.DEATHMATCH;
		Game.deathmatchTimeRemain = 125.7f;
		Engine.Step();
		// 125.7 s is shown as whole seconds: 125 s is 2 min 5 s.
		Assert.Equal("2:05", Find<TMPro.TextMeshPro>("Time").text);
		Game.deathmatchTimeRemain = 6000.5f;
		Engine.Step();
		Assert.Equal("2:05", Find<TMPro.TextMeshPro>("Time").text);
	}

	[Fact]
	public void HitDieLieDeadRespawnCameraFollows() {
		Start(Map(false, false));
		CCPlayer p = P(1);
		// The player drops off the one-way platform and walks right; the camera's x then matches
		// the player's x.
		Run("hold DPadDown", "frames 30", "release DPadDown", "hold DPadRight", "frames 30", "release DPadRight", "frames 2");
		Camera cam = Find<Camera>("GameCamera");
		Assert.Equal(p.transform.position.x, cam.transform.position.x);
		p.Hit(0.25f, new Vector2(-100, 0));
		// A hit of 0.25 with a push of −100 on x leaves 0.75 health, counts one damage, moves the
		// player left and starts the hit overlay.
		Assert.Equal(0.75f, p.health);
		Assert.Equal(1, Stats.GetPlayerTakenDamage());
		Assert.True(p.rigidbody2D.velocity.x < 0);
		Assert.NotNull(Find<TweenAlpha>("HitOverlay"));
		p.Hit(0.75f, Vector2.zero);
		Assert.False(p.ready);
		Assert.Equal(1, Stats.GetPlayerDeathCount());
		Assert.Equal(new[] { p }, Game.deathPlayerList);
		// The dead player is still not ready after 110 frames. By 125 frames it is back at spawn x
		// 2 with full health, somewhere above −5.5.
		Run("frames 110");
		Assert.False(p.ready);
		Run("frames 15");
		Assert.True(p.ready);
		Assert.Equal(1, p.health);
		Assert.Equal(2, p.transform.position.x);
		Assert.True(p.transform.position.y > -5.5f);
	}

	[Fact]
	public void RestartOnDeathReloadsAfterTheLastDeath() {
		Start(Map(true, true));
		CCGameManager before = Game;
		CCPlayer p = P(1);
		Run("pad2 press Action2");
		P(2).Hit(1, Vector2.zero);
		// Player 2 dies and then detaches, which also removes it from the death list, so only
		// player 1 is left to die.
		Run("pad2 detach", "frames 2");
		Assert.Empty(Game.deathPlayerList);
		Run("hold DPadDown");
		int frames = 0;
		while (p.ready && frames++ < 300) Engine.Step();
		Assert.False(p.ready);
		Engine.Step(30);
		// 30 frames after the death the same manager is still running; 10 frames later the scene
		// has been reloaded with a new manager.
		Assert.Same(before, CCGameManager.instance);
		Engine.Step(10);
		Assert.NotSame(before, GameObject.Find("_GAME_MANAGER").GetComponent<CCGameManager>());
	}

	[Fact]
	public void DeadPlayersRespawnTogether() {
		Start(Map(false, false));
		Run("pad2 press Action2");
		P(1).Hit(1, Vector2.zero);
		P(2).Hit(1, Vector2.zero);
		Assert.Equal(2, Game.deathPlayerList.Count);
		// When both players are dead, they come back together within 125 frames.
		Run("frames 125");
		Assert.Empty(Game.deathPlayerList);
		Assert.True(P(1).ready && P(2).ready);
	}

	[Fact]
	public void SpawnPositionRule() {
		Start(Map(false, false));
		CCPlayer p = P(1);
		p.transform.position = new Vector3(6, -10, 0);
		// In normal mode with a living player, players spawn where that player stands. In
		// deathmatch, or when no player is alive, they spawn at the map's point (2, −5).
		Assert.Equal(new Vector2(6, -10), Game.FindPlayerSpawnPosition());
		Game.gameMode = CCGameManager.GameMode.DEATHMATCH;
		Assert.Equal(new Vector2(2, -5), Game.FindPlayerSpawnPosition());
		Game.gameMode = CCGameManager.GameMode.NORMAL;
		p.Hit(1, Vector2.zero);
		Assert.Equal(new Vector2(2, -5), Game.FindPlayerSpawnPosition());
	}

	[Fact]
	public void InputIgnoredWhilePaused() {
		Start();
		CCPlayer p = P(1);
		Game.Pause();
		Run("hold DPadRight", "press Action1", "press Action3", "frames 20");
		// While the game is paused, holding right and pressing Action1 and Action3 for 20 frames
		// neither moves the player nor counts a jump or shot.
		Assert.Equal(2, p.transform.position.x);
		Assert.Equal(0, Stats.GetPlayerJumpCount() + Stats.GetPlayerShootCount());
		Game.Resume();
		Run("frames 10");
		Assert.True(p.transform.position.x > 2);
	}
}
