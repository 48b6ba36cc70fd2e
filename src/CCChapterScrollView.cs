using UnityEngine;

/// <summary>
/// On the chapters grid: centres the next or previous chapter, stopping at the first and last.
/// </summary>
public class CCChapterScrollView : MonoBehaviour
{
	private int currentChapter;

	public void ScrollToRightChapter() {
		ScrollTo(currentChapter + 1);
	}

	public void ScrollToLeftChapter() {
		ScrollTo(currentChapter - 1);
	}

	void ScrollTo(int chapter) {
		int count = 0;
		foreach (Transform child in transform) {
			count++;
		}
		// At either end the index stays, so scrolling past it does nothing.
		if (chapter < 0 || chapter >= count) {
			return;
		}
		currentChapter = chapter;
		GetComponent<UICenterOnChild>().CenterOn(GetComponent<UIGrid>().GetChild(currentChapter));
	}
}
