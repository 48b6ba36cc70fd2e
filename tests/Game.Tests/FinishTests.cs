/*
 * Checks how a run on level1.tmx or level2.tmx ends, either by walking into the finish or by
 * calling Finish directly. It checks what CCDataManager keeps afterwards and what the finish
 * overlay's counters, stars, diamond and tabs show. It also checks which scene and map load next.
 * Each test loads the Game scene, advances frames with Engine.Step and reads saved values back
 * through CCDataManager and CCLevelManagerData.
 */
using UnityEngine;
using Xunit;

public class FinishTests : GameTest {
	const string L1 = "level1.tmx", L2 = "level2.tmx";

	/// <summary>
	/// Counters show times in hundredths, so a 12.34 s run parses as 1234, the same as (int)(time *
	/// 100).
	/// </summary>
	static int Label(string counter) { return int.Parse(Find<CCLabelCounter>(counter + "Counter").label.text); }
	/// <summary>
	/// True when the BoxCollider2D on the overlay's second full tab is enabled. It is off right
	/// after finishing and on after the 90 steps that bring the counters to their final values.
	/// </summary>
	static bool TabsOn() { return GameObject.Find("FinishOverlay").GetComponent<CCInfoTabManager>().fullTab[1].tab.GetComponent<BoxCollider2D>().enabled; }

	[Fact]
	public void WalkingIntoTheFinishSavesShowsResultsAndLoadsTheNextMap() {
		Load("Game", L1, 60);
		Host.Click("_GUI_MANAGER", "CloseMissionOverlay");
		CCPlayer p = Game.GetFirstPlayer();
		// The player is placed at x 33 and walks right for at most 90 frames until the game
		// pauses, which marks the finish as reached.
		p.transform.position = new Vector3(33, -10, 0);
		Host.Command("hold DPadRight");
		for (int i = 0; i < 90 && !Game.paused; i++) Engine.Step();
		Assert.True(Game.paused);
		Assert.False(p.gameObject.activeSelf);
		float time = Game.statsManager.GetTimeElapsed();
		Assert.True(CCDataManager.LoadMapComplete(L1));
		Assert.False(CCDataManager.LoadMissionCompleted(L1, 0));
		Assert.True(CCDataManager.LoadMissionCompleted(L1, 1) && CCDataManager.LoadMissionCompleted(L1, 2));
		Assert.Equal(time, CCDataManager.LoadMinRequiredTime(L1));
		Assert.False(CCDataManager.LoadDiamondCollected(L1));
		Assert.Contains("FinishTitle: Stoneage - 1", Host.Screen());
		// Right after finishing, the BestTime counter still shows less than the final time.
		Assert.True(Label("BestTime") < (int)(time * 100));
		Assert.False(TabsOn());
		Engine.Step(90);
		Assert.Equal((int)(time * 100), Label("CurrentTime"));
		Assert.Equal((int)(time * 100), Label("BestTime"));
		string s = Host.Screen();
		Assert.Contains("Star2 [star_on]", s);
		Assert.Contains("Star3 [star_off]", s);
		Assert.Contains("Diamond [diamond_off]", s);
		Assert.True(TabsOn());
		// Closing the overlay loads level2 into the same Game scene and records it as the last
		// selected level.
		Host.Click("_GUI_MANAGER", "CloseFinishOverlay");
		Engine.Step(60);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(L2, CCStateMachine.getInstance().map.file);
		Assert.Equal(L2, CCLevelManagerData.GetLastSelectedLevel());
		Assert.Contains("MissionTitle: Stoneage - 2", Host.Screen());
	}

	[Fact]
	public void FinishKeepsBestTimeMostCoinsDiamondAndCompletedMissions() {
		Load("Game", L1, 60);
		Host.Click("_GUI_MANAGER", "CloseMissionOverlay");
		Engine.Step(60);
		// The seeds are a worse best time of 42.5 s, 12 coins, mission 0 and the diamond. Finish
		// keeps the shorter run time and the higher coin count and leaves the mission and diamond
		// set.
		CCDataManager.SaveMinRequiredTime(L1, 42.5f);
		CCDataManager.SaveMaxCollectedCoins(L1, 12);
		CCDataManager.SaveMissionComplete(L1, 0);
		CCDataManager.SaveDiamondCollected(L1);
		Game.Finish();
		float time = Game.statsManager.GetTimeElapsed();
		Assert.InRange(time, 0.5f, 42f);
		Assert.Equal(time, CCDataManager.LoadMinRequiredTime(L1));
		Assert.Equal(12, CCDataManager.LoadMaxCollectedCoins(L1));
		Assert.True(CCDataManager.LoadMissionCompleted(L1, 0));
		Assert.True(CCDataManager.LoadDiamondCollected(L1));
		// A 0.25 s record beats this run and so survives, while 20 coins replace 12.
		CCDataManager.SaveMinRequiredTime(L1, 0.25f);
		Game.statsManager.PlayerCollectCoin(20);
		Game.Finish();
		Assert.Equal(0.25f, CCDataManager.LoadMinRequiredTime(L1));
		Assert.Equal(20, CCDataManager.LoadMaxCollectedCoins(L1));
	}

	[Fact]
	public void StarsCountTheSavedMissions() {
		Load("Game", L1, 5);
		// Missions 0 and 2 give Star1 and Star2, so stars count saved missions in order rather
		// than following their indices.
		CCDataManager.SaveMissionComplete(L1, 0);
		CCDataManager.SaveMissionComplete(L1, 2);
		CCGuiManager.GetInstance().OpenFinishOverlay();
		Engine.Step(90);
		string s = Host.Screen();
		Assert.Contains("Star1 [star_on]", s);
		Assert.Contains("Star2 [star_on]", s);
		Assert.Contains("Star3 [star_off]", s);
	}

	[Fact]
	public void NextMapOnlyAfterACompletedMapAndLevelSelectAfterTheLast() {
		Load("Game", L1, 5);
		// level1 is not complete, so StartNextMap stays on level1.
		Game.StartNextMap();
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(L1, CCStateMachine.getInstance().map.file);
		Load("Game", L2, 5);
		CCLevelManagerData.SetLastSelectedLevel(L1);
		// level2 is complete and is the last map, so StartNextMap opens MenuSelectMap and sets
		// level2 as last selected, replacing level1.
		CCDataManager.SaveMapComplete(L2);
		Game.StartNextMap();
		Assert.Equal("MenuSelectMap", Application.loadedLevelName);
		Assert.Equal(L2, CCLevelManagerData.GetLastSelectedLevel());
	}
}
