using UnityEngine;

/// <summary>
/// A level button of the level select: its number and one star a completed mission.
/// </summary>
public class CCMapItem : MonoBehaviour
{
	public CCLevelData _MapItemData;
	public TMPro.TextMeshPro levelNumber;
	public UISprite[] missionStars;

	void Start() {
		levelNumber.text = (_MapItemData.globalIndex + 1).ToString();
		for (int i = 0; i < 3; i++) {
			missionStars[i].spriteName = CCDataManager.LoadMissionCompleted(_MapItemData.GetHash(), i) ? "star_on" : "star_off";
		}
	}

	public void OnClick() {
		CCStateMachine.getInstance().map = _MapItemData;
		CCLevelManagerData.SetLastSelectedLevel(_MapItemData.GetHash());
		TransitionManager.GetInstance().LoadGame();
	}
}
