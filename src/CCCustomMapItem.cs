/*
 * Shows a custom map's title and subtitle, and starts that map in the game when clicked.
 */
using UnityEngine;
using TMPro;

public class CCCustomMapItem : MonoBehaviour {
    private CCCustomMapItemData data;
    public TextMeshPro title;
    public TextMeshPro subtitle;

    public void SetData(CCCustomMapItemData newData)
    {
        data = newData;
        title.text = data.Title;
        subtitle.text = data.Subtitle;
    }

    /// <summary>
    /// SetData must run first, since the level is built from the stored file.
    /// </summary>
    public void OnClick()
    {
        CCStateMachine.getInstance().map = new CCLevelData(data.File);
        TransitionManager.GetInstance().LoadGame();
    }
}
