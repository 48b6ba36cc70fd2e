/*
 * Drives the deathmatch map through the shared GameTest harness. Each test loads the Game scene
 * with deathmatch.tmx, feeds pad presses and frame counts through Run, and checks game state, HUD
 * widgets and the text Host.Screen returns. The helpers find per-player HUDs and skin-select slots
 * by object name plus a 1-based index: Hud(1) belongs to playerList[0]. Item and Centred read a
 * slot's grid children and the child the grid's centring component points at. The tests cover kill
 * counting and a timed round that ends in results, the skins tab that Action4 toggles and the
 * D-pad moves through, the timer freezing while paused, HUD-to-player binding, and the
 * diamond-count unlock rule.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DeathmatchSkinTests : GameTest {
	static CCDeathmatchPlayerHud Hud(int i) { return Find<CCDeathmatchPlayerHud>("PlayerHud" + i); }
	static CCSkinSelect Slot(int i) { return Find<CCSkinSelect>("SkinSelect" + i); }
	static CCSkinItem Item(int slot, int i) { return Slot(slot).grid.transform.GetChild(i).GetComponent<CCSkinItem>(); }
	static GameObject Centred(int slot) { return Slot(slot).grid.GetComponent<UICenterOnChild>().centeredObject; }

	[Fact]
	public void DeathmatchRoundCountsKillsPerPlayerAndEndsThroughFinish() {
		Load("Game", "deathmatch.tmx", 10);
		Assert.Equal(CCGameManager.GameMode.DEATHMATCH, Game.gameMode);
		Assert.Equal(10, Game.gameCamera.orthographicSize);
		Assert.True(Game.gameCamera.GetComponent<CCCameraFollow>().fixedPosition);
		// The clock counts down from five minutes and shows whole seconds, so 299.85 s, which is 4
		// min 59.85 s, reads as 4:59.
		Assert.InRange(Game.deathmatchTimeRemain, 299.8f, 299.9f);
		Assert.Contains("Time: 4:59", Host.Screen());
		// After pad2's Action1 press, playerList holds a second player. Sixty frames take the
		// clock about one second further, to 4:58.
		Run("pad2 press Action1", "frames 60");
		float[] spawns = GameObject.FindGameObjectsWithTag("PlayerSpawnPosition").Select(s => s.transform.position.x).ToArray();
		CCPlayer p1 = Game.playerList[0], p2 = Game.playerList[1];
		Assert.Contains(p1.transform.position.x, spawns);
		Assert.Contains(p2.transform.position.x, spawns);
		Assert.Contains("Time: 4:58", Host.Screen());
		Assert.True(Hud(2).avatar.enabled);
		// Only two players have joined, so HUDs 3 and 4 stay hidden.
		Assert.False(Hud(3).avatar.enabled || Hud(4).kills.enabled);
		// The players stand five units apart on one line, so four Action3 presses twenty frames
		// apart kill the second player: p2 ends not ready and p1 has the only kill.
		p1.transform.position = new Vector3(12, -10, 0);
		p2.transform.position = new Vector3(17, -10, 0);
		for (int i = 0; i < 4; i++) Run("press Action3", "frames 20");
		Assert.False(p2.ready);
		Assert.Equal(1, p1.kills);
		Assert.Equal(0, p2.kills);
		Assert.Equal("1", Hud(1).kills.text);
		Assert.Equal("avatar_Caveman", Hud(1).avatar.sprite2D.name);
		// A remaining time of 0.05 s runs out within five frames, which pauses the game, marks the
		// map complete and opens the Results tab.
		Game.deathmatchTimeRemain = 0.05f;
		Run("frames 5");
		Assert.True(Game.paused);
		Assert.True(CCDataManager.LoadMapComplete("deathmatch.tmx"));
		Assert.Contains("TabLabel: Results", Host.Screen());
		Run("frames 200");
		Assert.Contains("Kills: 1", Host.Screen());
	}

	[Fact]
	public void SkinsTabCentresSavedSkinChangesAndSelectsUnlockedSkins() {
		// One saved diamond and a saved Pirate skin for player 0 are set before loading, so HUD 1
		// starts with the Pirate avatar and slot 1 opens centred on item 1.
		CCDataManager.SaveDiamondCollected("level1.tmx");
		CCDataManager.SaveSkinForPlayer(0, "Pirate");
		Load("Game", "deathmatch.tmx", 10);
		Assert.Equal("avatar_Pirate", Hud(1).avatar.sprite2D.name);
		Run("press Action4", "frames 10");
		Assert.True(Game.paused);
		Assert.Same(Item(1, 1).gameObject, Centred(1));
		Assert.True(Slot(2).placeHolderSkin.enabled);
		Assert.False(Slot(2).scrollView.enabled);
		Assert.Equal("skin_Pirate", Item(1, 1).GetComponent<UI2DSprite>().sprite2D.name);
		// Item 2 stays locked: the one saved diamond shows as 01 against the 12 it asks for.
		Assert.Equal("skin_locked", Item(1, 2).GetComponent<UI2DSprite>().sprite2D.name);
		Assert.Equal("01/12\nDiamonds", Item(1, 2)._Diamonds.text);
		Run("press DPadDown");
		Assert.Same(Item(1, 2).gameObject, Centred(1));
		// Selecting the locked item leaves player 0 in the Pirate skin.
		Item(1, 2).SendMessage("SelectSkin");
		Assert.Equal("Pirate", Game.playerList[0].playerSpine.skinData._Name);
		Run("press DPadUp", "frames 1", "press DPadUp");
		Assert.Same(Item(1, 0).gameObject, Centred(1));
		// Selecting item 0 saves Caveman as player 0's skin. Closing the tab with Action4 unpauses
		// the game and updates the HUD avatar.
		Item(1, 0).SendMessage("SelectSkin");
		Assert.Equal("Caveman", CCDataManager.LoadSkinForPlayer(0));
		Run("press Action4", "frames 2");
		Assert.False(Game.paused);
		Assert.Equal("avatar_Caveman", Hud(1).avatar.sprite2D.name);
		Run("press RightBumper", "frames 2", "press Action4", "frames 2");
		Assert.True(Game.paused);
		Assert.True(Slot(1).gameObject.activeInHierarchy);
	}

	[Fact]
	public void RoundTimerStopsWhilePaused() {
		Load("Game", "deathmatch.tmx", 10);
		Game.Pause();
		float left = Game.deathmatchTimeRemain;
		Run("frames 120");
		Assert.Equal(left, Game.deathmatchTimeRemain);
		Game.Resume();
		Run("frames 60");
		Assert.Equal(left - 1f, Game.deathmatchTimeRemain, 2);
	}

	[Fact]
	public void HudKeepsItsPlayerWhileTheListSizeIsUnchanged() {
		Load("Game", "deathmatch.tmx", 10);
		Run("pad2 press Action1", "frames 2");
		CCPlayer p2 = Game.playerList[1];
		Assert.Same(p2, Hud(2).player);
		// The replacement on pad2 gets number 1, and the list is back to its old size, so HUD 2
		// still holds the removed p2.
		Game.RemovePlayer(p2);
		CCPlayer p3 = Game.SpawnPlayer(Host.pad2);
		Run("frames 2");
		Assert.Equal(1, p3.number);
		Assert.Same(p2, Hud(2).player);
	}

	[Fact]
	public void SkinUnlocksWhenCollectedDiamondsReachNeeded() {
		// A skin is locked while collected diamonds are fewer than _Diamonds: with 0 of 1 it is
		// locked, 1 of 1 unlocks it, and 1 of 2 locks it again.
		CCSkinData skin = new CCSkinData();
		skin._Diamonds = 1;
		Assert.True(skin._Locked);
		CCDataManager.SaveDiamondCollected("level2.tmx");
		Assert.False(skin._Locked);
		skin._Diamonds = 2;
		Assert.True(skin._Locked);
	}

	[Fact]
	public void ChangeSkinStopsAtBothEnds() {
		Load("Game", "deathmatch.tmx", 10);
		Run("press Action4", "frames 10");
		// A backward step leaves item 0 centred. Three forward steps stop on item 2 rather than
		// going past it.
		Slot(1).ChangeSkin(false);
		Assert.Same(Item(1, 0).gameObject, Centred(1));
		for (int i = 0; i < 3; i++) Slot(1).ChangeSkin(true);
		Assert.Same(Item(1, 2).gameObject, Centred(1));
	}
}
