/*
 * Builds the chapter list for the current episode and handles input on that screen. Start adds one
 * chapter item per chapter under the grid and gives each its chapter data, stamped with the
 * episode id, plus the map item template. It then enables the grid so the grid lays them out. Each
 * frame, Action2 returns to world select and the bumpers or triggers scroll between chapters.
 */
using UnityEngine;
using InControl;

public class CCLevelManager : MonoBehaviour
{
    public CCMapItem _MapItemTemplate;
    public CCChapterItem _ChapterItemTemplate;
	public UIGrid _ChaptersGrid;

	public void Start()
    {
        CCEpisodeData episode = CCLevelManagerData.GetCurrentEpisode();
        for (int i = 0; i < episode.chapters.Length; i++)
        {
            GameObject chapterItem = NGUITools.AddChild(_ChaptersGrid.gameObject, _ChapterItemTemplate.gameObject);
            chapterItem.name = "Chapter" + i;
            CCChapterItem item = chapterItem.GetComponent<CCChapterItem>();
            item._ChapterItemData = episode.chapters[i];
            item._ChapterItemData.episodeId = episode.id;
            item._MapItemTemplate = _MapItemTemplate;
        }
        _ChaptersGrid.enabled = true;
    }

    public void Update() {
        InputDevice device = InputManager.ActiveDevice;

        if (device.Action2.WasPressed) {
            TransitionManager.GetInstance().LoadWorldSelect();
        }

        if (device.RightBumper || device.RightTrigger) {
            _ChaptersGrid.GetComponent<CCChapterScrollView>().ScrollToRightChapter();
        }
        if (device.LeftBumper || device.LeftTrigger) {
            _ChaptersGrid.GetComponent<CCChapterScrollView>().ScrollToLeftChapter();
        }
    }

    
}
