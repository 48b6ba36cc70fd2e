/*
 * Plain data for one episode as CCLevelManagerData reads it from episodes.json, with its chapters
 * in file order.
 */
using UnityEngine;

public class CCEpisodeData
{
	public string id;
	public string name;
	public CCChapterData[] chapters;
}
