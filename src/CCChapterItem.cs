/*
 * Fills this grid from chapter data by creating one map item per level, then lays the grid out.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class CCChapterItem : MonoBehaviour
{
	public CCMapItem _MapItemTemplate;

	public CCChapterData _ChapterItemData;

	UIGrid _Grid;

	public void Start ()
	{
		_Grid = GetComponent<UIGrid>();
		// Each copy gets its level data; Reposition then arranges all copies at once.
		for(int i=0; i< _ChapterItemData.levels.Count; i++)
		{
			GameObject _MapItemGobj = NGUITools.AddChild(gameObject,_MapItemTemplate.gameObject);
			CCMapItem _MapItem = _MapItemGobj.GetComponent<CCMapItem>();
			_MapItem._MapItemData = _ChapterItemData.levels[i];
		}

		_Grid.Reposition();

	}
}
