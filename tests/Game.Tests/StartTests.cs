/*
 * Loads the Game scene, then checks the chosen level file, that exactly one player exists at the
 * tagged spawn's x position, and the mission title on screen.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void GameSceneLoadsTheFirstLevelAndSpawnsOnePlayerAtItsSpawnPosition() {
		Load("Game", null, 30);
		Assert.Equal("level1.tmx", CCStateMachine.getInstance().map.file);
		Assert.Equal(3, Application.loadedLevel);
		CCPlayer player = Assert.Single(Game.playerList);
		Assert.Equal("Player-1", player.name);
		Vector3 spawn = GameObject.FindGameObjectWithTag("PlayerSpawnPosition").transform.position;
		// Compares only x, to two decimal places.
		Assert.Equal(spawn.x, player.transform.position.x, 2);
		Assert.Contains("MissionTitle: Stoneage - 1", Host.Screen());
	}
}
