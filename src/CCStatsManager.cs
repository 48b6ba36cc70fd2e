using UnityEngine;

/// <summary>
/// What the player did in the running level. The clock runs only while the game is not paused.
/// </summary>
public class CCStatsManager : MonoBehaviour
{
	private float timeElapsed;
	private int coins;
	private bool diamond;
	private int kills;
	private int deaths;
	private int damage;
	private int jumps;
	private int shots;

	void Update() {
		if (!CCGameManager.GetInstance().paused) {
			timeElapsed += Time.deltaTime;
		}
	}

	public float GetTimeElapsed() { return timeElapsed; }
	public int GetPlayerCollectedCoins() { return coins; }
	public bool GetPlayerCollectedDiamond() { return diamond; }
	public int GetPlayerKillCount() { return kills; }
	public int GetPlayerDeathCount() { return deaths; }
	public int GetPlayerTakenDamage() { return damage; }
	public int GetPlayerJumpCount() { return jumps; }
	public int GetPlayerShootCount() { return shots; }

	public void PlayerCollectCoin(int amount) { coins += amount; }
	public void PlayerCollectDiamond() { diamond = true; }
	public void PlayerKillEnemy() { kills++; }
	public void PlayerDies() { deaths++; }
	// Counts hits, not the damage amount.
	public void PlayerTakeDamage() { damage++; }
	public void PlayerJump() { jumps++; }
	public void PlayerShoot() { shots++; }

	public void Reset() {
		timeElapsed = 0f;
		coins = 0;
		diamond = false;
		kills = 0;
		deaths = 0;
		damage = 0;
		jumps = 0;
		shots = 0;
	}
}
