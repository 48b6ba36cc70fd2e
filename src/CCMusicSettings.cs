/*
 * Shows and flips the saved music-mute flag, with the checkbox on while music is not muted.
 */
using UnityEngine;

public class CCMusicSettings : MonoBehaviour
{

    public UISprite toggle;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (!CCDataManager.LoadMusicMutedSettings())
        {
            this.toggle.spriteName = "btn_check_on";
        } else
        {
            this.toggle.spriteName = "btn_check_off";
        }
    }

    public void Toggle()
    {
        // Saves the inverted flag first, then reloads it so the sound system and the checkbox both
        // use the stored value.
        CCDataManager.SaveMusicMutedSettings(!CCDataManager.LoadMusicMutedSettings());
        SoundManager.Mute(CCDataManager.LoadMusicMutedSettings());
        Refresh();
    }

}
