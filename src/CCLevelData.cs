using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A level by its map file. Its place and successor come from the episodes of CCLevelManagerData.
/// </summary>
public class CCLevelData
{
	public string file;

	public CCLevelData(string file) {
		this.file = file;
	}

	// The file name is the hash, so saved progress stays valid from run to run.
	public string GetHash() {
		return file;
	}

	/// <summary>
	/// Position in its episode's levels across all chapters, or -1 for a map in no episode.
	/// </summary>
	public int globalIndex {
		get {
			List<CCLevelData> levels = EpisodeLevels();
			return levels == null ? -1 : levels.FindIndex(l => l.file == file);
		}
	}

	public bool IsCompleted() {
		return CCDataManager.LoadMapComplete(GetHash());
	}

	public CCLevelData GetNextLevel() {
		List<CCLevelData> levels = EpisodeLevels();
		int index = globalIndex;
		return levels != null && index + 1 < levels.Count ? levels[index + 1] : null;
	}

	private List<CCLevelData> EpisodeLevels() {
		foreach (CCEpisodeData episode in CCLevelManagerData.GetEpisodes()) {
			List<CCLevelData> levels = new List<CCLevelData>();
			foreach (CCChapterData chapter in episode.chapters) {
				levels.AddRange(chapter.levels);
			}
			if (levels.Exists(l => l.file == file)) {
				return levels;
			}
		}
		return null;
	}
}
