/*
 * Tests for level objects: coins, item boxes, keys, switches, doors, platforms, trampolines,
 * teleports, traps, hanging rocks, enemies, bullets and pools. Tests play a shipped level or a
 * small map built by Map and O, place the first player directly, step frames or send input
 * commands, and check positions, counters and which objects are live. Pooled objects are found
 * through Engine.LiveObjects, because an inactive pooled object cannot be found by
 * GameObject.Find.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectsTests : GameTest {
	static CCPlayer P { get { return Game.playerList[0]; } }

	static void Play(string map) {
		Load("Game", map, 30);
		Host.Click("MissionOverlay", "Close");
	}

	static void Put(float x, float y) { P.transform.position = new Vector3(x, y, 0); }

	/// <summary>
	/// Keeps only objects active in the hierarchy, so a pooled object that is stored inactive does
	/// not count as live.
	/// </summary>
	static GameObject[] Live(string name) { return Engine.LiveObjects.Where(o => o.name == name && o.activeInHierarchy).ToArray(); }

	/// <summary>
	/// Steps until the condition holds or the frame budget runs out, then checks the condition once
	/// more. With budget 0 it simply returns the current value.
	/// </summary>
	static bool Until(System.Func<bool> done, int frames) {
		for (int i = 0; i < frames && !done(); i++) Engine.Step();
		return done();
	}

	static int Coins { get { return Game.statsManager.GetPlayerCollectedCoins(); } }

	[Fact]
	public void CollectiblesCountOnceAndTheItemBoxArmsThePlayer() {
		Play("level1.tmx");
		GameObject coin = GameObject.Find("Coin1");
		Run("hold DPadRight");
		while (Coins == 0) Engine.Step();
		float y = coin.transform.position.y;
		Engine.Step(5);
		// Within 5 frames of being collected, the coin rises more than one unit.
		Assert.True(coin.transform.position.y > y + 1);
		Engine.Step(90);
		Assert.Equal(50, Coins);
		Assert.Equal("Laser", P.weapon.bullet.name);
		Assert.Null(GameObject.Find("ItemBox1"));
		Assert.Contains("KeyCountStoneage: 1", Host.Screen());
		// The diamond is picked up after the player is placed at (19.5, −10) for three frames.
		Put(19.5f, -10);
		Engine.Step(3);
		Assert.True(Game.statsManager.GetPlayerCollectedDiamond());
	}

	[Fact]
	public void AWeaponFromAnItemBoxTakenFacingLeftShootsLeft() {
		Play("level1.tmx");
		Put(13, -10);
		Run("hold DPadLeft", "frames 30", "release DPadLeft");
		Assert.Equal("Laser", P.weapon.bullet.name);
		Put(18.5f, -10);
		// Four shots, 20 frames apart, from the box side of the level must destroy Box1.
		for (int i = 0; i < 4; i++) Run("press Action3", "frames 20");
		Assert.Null(GameObject.Find("Box1"));
	}

	[Fact]
	public void AnItemBoxWithAnUnknownNameGivesNothingAndKeysFormAMultiset() {
		Play("level1.tmx");
		// A box whose content names no known weapon is still consumed, but it leaves the default
		// "Bullet" weapon in place.
		Find<CCItemBox>("ItemBox1").contain = "Nothing";
		Run("hold DPadRight", "frames 130");
		Assert.Equal("Bullet", P.weapon.bullet.name);
		Assert.Null(GameObject.Find("ItemBox1"));
		// The map already gave one key, so this makes two. Keys are counted, so one consume still
		// leaves a key, and the second consume removes the icon.
		Game.PlayerCollectKey(CCKey.KeyType.Stoneage);
		Assert.Contains("KeyCountStoneage: 2", Host.Screen());
		Game.PlayerConsumeKey(CCKey.KeyType.Stoneage);
		Assert.True(Game.PlayerHasRightKey(CCKey.KeyType.Stoneage));
		Game.PlayerConsumeKey(CCKey.KeyType.Stoneage);
		Assert.False(Game.PlayerHasRightKey(CCKey.KeyType.Stoneage));
		Assert.DoesNotContain("KeyIconStoneage", Host.Screen());
	}

	[Fact]
	public void ACoinBulkBurstsEightPooledCoinsCollectedLater() {
		Load("Game", "level2.tmx", 20);
		// 20 frames after loading level2, a coin bulk has burst into eight coins, all of them
		// pooled.
		Assert.Equal(8, Engine.LiveObjects.Count(o => o.name == "Coin" && o.activeInHierarchy && o.GetComponent<CCCoin>().pooled));
		Engine.Step(8);
		Assert.Equal(0, Coins);
		Engine.Step(50);
		Assert.Equal(80, Coins);
	}

	[Fact]
	public void ASwitchBreaksTheDoorOnceAndShakesTheCamera() {
		Play("level2.tmx");
		// Walking right for 26 frames puts the player beside the switch. Action3 then triggers the
		// switch instead of firing: no bullet is live, Door1 is gone, and the camera gets an
		// iTween shake.
		Run("hold DPadRight", "frames 26", "release DPadRight", "frames 3", "press Action3");
		Assert.Null(GameObject.Find("Door1"));
		Assert.NotNull(Game.gameCamera.GetComponent<iTween>());
		Assert.Empty(Live("Bullet"));
		Run("hold DPadRight", "frames 60");
		Assert.True(P.transform.position.x > 9);
	}

	[Fact]
	public void PlatformsFollowTheirTargetsCarryRidersAndDissolve() {
		Load("Game", "level2.tmx", 30);
		CCMovablePlatform pl = Find<CCMovablePlatform>("Platform1");
		Host.Click("MissionOverlay", "Close");
		Engine.Step();
		// Platform1 starts at x 12 and moves toward x 16 over 90 frames. It parents a rider to
		// itself and carries it more than one unit, then heads back below 15.5.
		Assert.Equal(12, pl.transform.position.x, 3);
		Put(13, -4);
		Engine.Step(30);
		Assert.Equal(pl.transform, P.transform.parent);
		float x = P.transform.position.x;
		Engine.Step(90);
		Assert.Equal(16, pl.transform.position.x, 3);
		Assert.True(P.transform.position.x > x + 1);
		Engine.Step(90);
		Assert.True(pl.transform.position.x < 15.5f);
		Put(21, -4);
		Engine.Step(100);
		// About 100 frames after the player is placed on Platform2, the platform is gone and the
		// player is no longer parented.
		Assert.Null(GameObject.Find("Platform2"));
		Assert.Null(P.transform.parent);
	}

	[Fact]
	public void TrampolineTeleportTrapHangingRock() {
		Play("level2.tmx");
		while (Live("Spear").Length == 0) Engine.Step();
		GameObject spear = Live("Spear")[0];
		Engine.Step();
		// The left-facing trap fires its spear at more than 10 units per second toward −x.
		Assert.True(spear.rigidbody2D.velocity.x < -10);
		Put(23.5f, -8.8f);
		Engine.Step(20);
		Assert.Equal(0, P.rigidbody2D.velocity.y, 3);
		Put(23.5f, -7);
		float top = -20;
		for (int i = 0; i < 40; i++) { Engine.Step(); top = Mathf.Max(top, P.rigidbody2D.velocity.y); }
		Assert.True(top > 0);
		Put(26.5f, -9.5f);
		Engine.Step(3);
		// The teleport at x 26.5 sends the player to x 29 within three frames.
		Assert.Equal(29, P.transform.position.x, 3);
		CCHangingObject hang = Find<CCHangingObject>("HangingObject1");
		HingeJoint2D[] links = hang.GetComponentsInChildren<HingeJoint2D>();
		// The rock hangs from a chain of seven hinge links. The first link joins the holder's body
		// and each later link joins the one before it.
		Assert.Equal(7, links.Length);
		Assert.Equal(hang.rigidbody2D, links[0].connectedBody);
		Assert.Equal(links[5].rigidbody2D, links[6].connectedBody);
		Vector3 rock = links[6].transform.position;
		Put(rock.x - 0.3f, rock.y - 0.5f);
		P.rigidbody2D.velocity = Vector2.zero;
		Engine.Step(3);
		// Touching the rock from below-left knocks the player up and to the left and leaves it not
		// ready.
		Assert.False(P.ready);
		Assert.True(P.rigidbody2D.velocity.x < 0);
		Assert.True(P.rigidbody2D.velocity.y > 0);
		while (Live("Spear").Length == 0) Engine.Step();
		// The trap's next spear is the same object as before, so spears come back from a pool.
		Assert.Same(spear, Live("Spear").Single());
	}

	[Fact]
	public void EnemyPatrolsTurnsAtWallsAttacksAndDiesWithLoot() {
		Play("level1.tmx");
		CCEnemy e = Find<CCEnemy>("Enemy1");
		// A player placed 0.8 units left of the enemy is knocked back to the left.
		Put(e.transform.position.x - 0.8f, -10);
		Engine.Step(2);
		Assert.False(P.ready);
		Assert.True(P.rigidbody2D.velocity.x < 0);
		for (int i = 0; i < 400 && !e.facingRight; i++) Engine.Step();
		Assert.True(e.facingRight);
		Assert.True(e.transform.position.x < 18.5f);
		Engine.Step(35);
		Put(e.transform.position.x + 3, -10);
		Run("press DPadLeft", "frames 5");
		// From 3 units to the right, the enemy must spot the player, fire a bullet of its own
		// within 40 frames, and see that bullet end within 40 more.
		Assert.True(Until(() => e.playerSpotted && e.playerInAttackRange, 20));
		Assert.True(Until(() => Live("Bullet").Any(b => b.GetComponent<CCBullet>().shooter == e.gameObject), 40));
		Assert.True(Until(() => !Live("Bullet").Any(), 40));
		Run("press Action3", "frames 6");
		// One player shot leaves the enemy at 1.75 lives and sets the skeleton's green channel to
		// 0.
		Assert.Equal(1.75f, e.lives);
		Assert.Equal(0, e.GetComponent<CCEnemySpine>().skeletonAnimation.skeleton.g);
		e.lives = 0.25f;
		Vector3 at = e.transform.position;
		// A last hit of 0.25 on 0.25 lives kills the enemy. It is removed, counted as a kill, and
		// leaves death particles and a coin bulk about one unit above where it stood.
		e.Hit(0.25f, false, P.gameObject);
		Engine.Step(2);
		Assert.Null(GameObject.Find("Enemy1"));
		Assert.Equal(1, Game.statsManager.GetPlayerKillCount());
		Assert.NotEmpty(Live("DeathParticle"));
		Assert.Equal(at.y + 1, GameObject.Find("CoinBulk(Clone)").transform.position.y, 1);
	}

	[Fact]
	public void EnemyTurnsAtLedgesAndStaysOnItsPlatform() {
		// A 20×12 map with ground at pixel y 320 (top at −10) and a 6-tile ledge from x 192 to 384
		// with its top at y 224, which is −7. The enemy starts on the ledge facing left.
		Play(WriteMap("ledge.tmx", "<map width='20' height='12' tilewidth='32' tileheight='32'><properties><property name='mission1' value='dieMax:0'/>" +
			"<property name='mission2' value='dieMax:0'/><property name='mission3' value='dieMax:0'/></properties>" +
			"<tileset firstgid='1' name='tiles' tilewidth='32' tileheight='32'><image source='tiles.png' width='64' height='64'/></tileset><objectgroup name='Collision'>" +
			"<object x='0' y='320' width='640' height='64'/><object x='192' y='224' width='192' height='32'/></objectgroup><objectgroup name='Objects'>" +
			"<object name='Spawn' type='PlayerSpawnPosition' x='64' y='288'/><object name='Enemy1' type='Enemy' x='320' y='192'>" +
			"<properties><property name='facingRight' value='false'/></properties></object></objectgroup></map>"));
		CCEnemy e = Find<CCEnemy>("Enemy1");
		Assert.True(Until(() => e.facingRight, 200));
		Assert.True(Until(() => !e.facingRight, 300));
		Engine.Step(60);
		// After turning at both ends, the enemy is still on the ledge at y −7, and the player has
		// not been hurt.
		Assert.Equal(-7, e.transform.position.y, 1);
		Assert.True(P.ready);
	}

	[Fact]
	public void BulletsHitTheBoxOnceEachReturnToThePoolAndEndPastRange() {
		Play("level1.tmx");
		Put(14, -10);
		Engine.Step(3);
		CCBox box = Find<CCBox>("Box1");
		Run("press Action3", "frames 20");
		// One shot from x 14 leaves the box at 0.25 lives. The bullet then goes back to its pool,
		// inactive and kinematic.
		Assert.Equal(0.25f, box.lives, 3);
		GameObject bullet = Engine.LiveObjects.Single(o => o.name == "Bullet");
		Assert.False(bullet.activeSelf);
		Assert.True(bullet.rigidbody2D.isKinematic);
		Run("press Action3", "frames 20");
		Assert.Null(GameObject.Find("Box1"));
		Assert.Single(Engine.LiveObjects, o => o.name == "Smoke-Pool");
		Run("press Action3", "frames 5");
		// The next shot reuses that same bullet object, now no longer kinematic.
		Assert.Same(bullet, Live("Bullet").Single());
		Assert.False(bullet.rigidbody2D.isKinematic);
		Put(21, -5.9f);
		Run("frames 10", "press Action3", "frames 50");
		// A bullet fired from (21, −5.9) has ended within 50 frames once it passes its range.
		Assert.False(bullet.activeSelf);
		P.weapon.range = 0;
		Run("press Action3", "frames 50");
		// With range 0, the bullet is still active after 50 frames and more than 10 units ahead of
		// the player.
		Assert.True(bullet.activeSelf && bullet.transform.position.x > P.transform.position.x + 10);
	}

	[Fact]
	public void PoolsTakeCloneNamesToThePrefabsPool() {
		Play("level1.tmx");
		ParticleSystem smoke = Prefabs.all["Smoke"].GetComponent<ParticleSystem>();
		// The clone is named "Smoke(Clone)", yet both spawns end up in the single pool named after
		// the prefab.
		ParticleSystem clone = Object.Instantiate(smoke) as ParticleSystem;
		Game.poolManager.Spawn(smoke, Vector3.zero, Quaternion.identity);
		Game.poolManager.Spawn(clone, Vector3.zero, Quaternion.identity);
		Assert.Single(Engine.LiveObjects, o => o.name == "Smoke-Pool");
	}

	/// <summary>
	/// A 40×12 map with ground whose top is at y −10, the given gameMode, and the given objects.
	/// </summary>
	static string Map(string mode, string objs) {
		return WriteMap("ob_" + mode + ".tmx", "<map width='40' height='12' tilewidth='32' tileheight='32'><properties><property name='gameMode' value='" + mode +
			"'/></properties><tileset firstgid='1' name='t' tilewidth='32' tileheight='32'><image source='tiles.png' width='64' height='64'/></tileset>" +
			"<objectgroup name='Collision'><object x='0' y='320' width='1280' height='64'/></objectgroup><objectgroup name='Objects'>" + objs + "</objectgroup></map>");
	}

	/// <summary>
	/// Puts an object at pixel y 288, one tile above the ground (scene y −9). p is read in
	/// name/value pairs.
	/// </summary>
	static string O(string n, string t, int x, params string[] p) {
		string s = "";
		for (int i = 0; i < p.Length; i += 2) s += "<property name='" + p[i] + "' value='" + p[i + 1] + "'/>";
		return "<object name='" + n + "' type='" + t + "' x='" + x + "' y='288'><properties>" + s + "</properties></object>";
	}

	[Fact]
	public void SwitchesAdvanceAPlatformSearchTurnsAndShotsPush() {
		// The platform starts at x 6. T1 is raised to y 224 (−7), and T2 is at x 10.
		Play(Map("normal", O("Sp", "PlayerSpawnPosition", 64) + O("S1", "Switch", 64, "target", "P") + O("P", "MovablePlatform", 192, "target", "T1", "activated", "false", "speed", "4", "direction", "horizontal") +
			O("T1", "Target", 256, "target", "T2").Replace("288", "224") + O("T2", "Target", 320) + O("E", "Enemy", 1024, "walkSpeed", "0") + O("S2", "Switch", 1184)));
		Transform pl = GameObject.Find("P").transform;
		Engine.Step(10);
		Assert.Equal(6, pl.position.x, 3);
		Run("press Action3", "frames 40");
		Assert.Equal(0, Game.statsManager.GetPlayerShootCount());
		Assert.Equal(8, pl.position.x, 3);
		// Each switch shot moves the horizontal platform to its next target, from x 6 to 8 and
		// then to 10. Its y stays at −9 although T1 is at −7. The shots count as switch use, not
		// as player shots.
		Assert.Equal(-9, pl.position.y, 3);
		Run("press Action3", "frames 40");
		Assert.Equal(10, pl.position.x, 3);
		CCEnemy e = Find<CCEnemy>("E");
		bool r = e.facingRight;
		// An enemy with walkSpeed 0 still turns around. It turns back within about 380 frames, and
		// a player shot from x 29 pushes it upward.
		Assert.True(Until(() => e.facingRight != r, 190));
		Engine.Step(170);
		Assert.NotEqual(r, e.facingRight);
		Assert.True(Until(() => e.facingRight == r, 20));
		Put(29, -10);
		Run("frames 3", "press Action3");
		Assert.True(Until(() => e.rigidbody2D.velocity.y > 0, 20));
	}

	[Fact]
	public void InDeathmatchATeleportedPlayerBringsAll() {
		// Spawns lie at x 2 and 16, the teleport at x 25, and its target at x 30 (pixels ÷ 32).
		Load("Game", Map("deathmatch", O("A", "PlayerSpawnPosition", 64) + O("B", "PlayerSpawnPosition", 512) + O("Tp", "Teleport", 800, "target", "X") + O("X", "Target", 960)), 30);
		Run("pad2 press Action1", "frames 30");
		Assert.Equal(2, Game.playerList.Count);
		Put(25, -10);
		Engine.Step(3);
		// Once one player is teleported, both players are at x 30.
		Assert.All(Game.playerList, p => Assert.Equal(30, p.transform.position.x, 3));
	}
}
