/*
 * The first GetEpisodes call builds the episode list and keeps it in a static field, and every
 * other method here walks that cached list. The last selected level is stored in PlayerPrefs by
 * its hash. The diamond count checks each level's saved flag.
 */
using UnityEngine;
using System.IO;
using SimpleJSON;

/// <summary>
/// The episodes of StreamingAssets/episodes.json, read once, and the last selected level.
/// </summary>
public static class CCLevelManagerData
{
	private static CCEpisodeData[] episodes;

	public static CCEpisodeData[] GetEpisodes() {
		if (episodes == null) {
			// Reads the file synchronously; if the file is missing, this throws before episodes is
			// assigned, so the next call tries to load again.
			JSONNode root = JSON.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "episodes.json")));
			JSONNode episodeNodes = root["episodes"];
			// Array sizes come from the JSON node counts.
			episodes = new CCEpisodeData[episodeNodes.Count];
			for (int e = 0; e < episodeNodes.Count; e++) {
				JSONNode episodeNode = episodeNodes[e];
				CCEpisodeData episode = new CCEpisodeData();
				episode.id = episodeNode["id"].Value;
				episode.name = episodeNode["name"].Value;
				episode.chapters = new CCChapterData[episodeNode["chapters"].Count];
				for (int c = 0; c < episode.chapters.Length; c++) {
					JSONNode levelNodes = episodeNode["chapters"][c]["levels"];
					CCChapterData chapter = new CCChapterData();
					// Each chapter records the id of its episode.
					chapter.episodeId = episode.id;
					for (int l = 0; l < levelNodes.Count; l++) {
						// Each level string becomes a CCLevelData whose file name is also its
						// hash.
						chapter.levels.Add(new CCLevelData(levelNodes[l].Value));
					}
					episode.chapters[c] = chapter;
				}
				episodes[e] = episode;
			}
		}
		return episodes;
	}

	/// <summary>
	/// The episode that holds the last selected level, else the first one.
	/// </summary>
	public static CCEpisodeData GetCurrentEpisode() {
		string last = GetLastSelectedLevel();
		foreach (CCEpisodeData episode in GetEpisodes()) {
			foreach (CCChapterData chapter in episode.chapters) {
				if (chapter.levels.Exists(l => l.GetHash() == last)) {
					return episode;
				}
			}
		}
		// Returns the first episode when no chapter holds the last selected hash, which includes
		// the case where no level was ever selected.
		return GetEpisodes()[0];
	}

	public static void SetLastSelectedLevel(string hash) {
		PlayerPrefs.SetString("lastSelectedLevel", hash);
		PlayerPrefs.Save();
	}

	public static string GetLastSelectedLevel() {
		return PlayerPrefs.GetString("lastSelectedLevel");
	}

	public static int GetCollectedDiamondCount() {
		int count = 0;
		foreach (CCEpisodeData episode in GetEpisodes()) {
			foreach (CCChapterData chapter in episode.chapters) {
				// Counts the levels whose diamond flag is saved, with one PlayerPrefs lookup per
				// level on every call.
				count += chapter.levels.FindAll(l => CCDataManager.LoadDiamondCollected(l.GetHash())).Count;
			}
		}
		return count;
	}
}
