/*
 * Holds a list of level data, empty until filled, and an episode id string.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCChapterData
{
	public List<CCLevelData> levels = new List<CCLevelData>();
	public string episodeId;
}
