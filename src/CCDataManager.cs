/*
 * Wraps PlayerPrefs reads and writes: flags are stored as the int 1, and a missing key gives a
 * default instead of an error. Per-map keys join the hash and a suffix; for example, hash "abc"
 * and mission 2 give the key "abc_mission2". Skins are keyed by player number, as "skin0" or
 * "skin1".
 */
using UnityEngine;

/// <summary>
/// Progress and settings in PlayerPrefs. Per-map keys start with the map hash; every save is
/// written at once.
/// </summary>
public static class CCDataManager
{
	/// <summary>
	/// Saving after each write keeps the value even if the game stops right after, since
	/// PlayerPrefs otherwise writes to disk only on a normal quit.
	/// </summary>
	private static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only a stored 1 reads as true, so any other stored int reads as false; def is used only when
	/// the key is absent.
	/// </summary>
	private static bool GetFlag(string key, bool def) {
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : def;
	}

	public static void SaveMapComplete(string hash) { SetInt(hash + "_complete", 1); }
	public static bool LoadMapComplete(string hash) { return GetFlag(hash + "_complete", false); }

	public static void SaveMissionComplete(string hash, int mission) { SetInt(hash + "_mission" + mission, 1); }
	public static bool LoadMissionCompleted(string hash, int mission) { return GetFlag(hash + "_mission" + mission, false); }

	public static void SaveMinRequiredTime(string hash, float time) {
		PlayerPrefs.SetFloat(hash + "_minTime", time);
		PlayerPrefs.Save();
	}

	// float.MaxValue while no time is saved, so any first run is kept as the best.
	public static float LoadMinRequiredTime(string hash) {
		return PlayerPrefs.HasKey(hash + "_minTime") ? PlayerPrefs.GetFloat(hash + "_minTime") : float.MaxValue;
	}

	public static void SaveMaxCollectedCoins(string hash, int coins) { SetInt(hash + "_maxCoins", coins); }
	/// <summary>
	/// No default is passed, so GetInt gives 0 before any coin count has been saved.
	/// </summary>
	public static int LoadMaxCollectedCoins(string hash) { return PlayerPrefs.GetInt(hash + "_maxCoins"); }

	public static void SaveDiamondCollected(string hash) { SetInt(hash + "_diamond", 1); }
	public static bool LoadDiamondCollected(string hash) { return GetFlag(hash + "_diamond", false); }

	public static void SaveMusicMutedSettings(bool muted) { SetInt("musicMuted", muted ? 1 : 0); }
	public static bool LoadMusicMutedSettings() { return GetFlag("musicMuted", false); }

	public static void SaveSoundMutedSettings(bool muted) { SetInt("soundMuted", muted ? 1 : 0); }
	public static bool LoadSoundMutedSettings() { return GetFlag("soundMuted", false); }

	/// <summary>
	/// Full screen is assumed while no setting is stored.
	/// </summary>
	public static bool LoadFullScreenSettings() { return GetFlag("fullScreen", true); }

	public static void SaveResolution(int width, int height) {
		// Width is set without saving; the SetInt call for the height then saves both values
		// together.
		PlayerPrefs.SetInt("resolutionWidth", width);
		SetInt("resolutionHeight", height);
	}

	public static void SaveSkinForPlayer(int player, string skin) {
		PlayerPrefs.SetString("skin" + player, skin);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Gives PlayerPrefs' default string when no skin has been saved for that player number.
	/// </summary>
	public static string LoadSkinForPlayer(int player) { return PlayerPrefs.GetString("skin" + player); }
}
