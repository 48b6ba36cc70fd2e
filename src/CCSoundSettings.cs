/*
 * Shows and flips the saved sound-effects mute flag, with the checkbox on while effects are not
 * muted.
 */
using UnityEngine;

public class CCSoundSettings : MonoBehaviour
{

    public UISprite toggle;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (!CCDataManager.LoadSoundMutedSettings())
        {
            this.toggle.spriteName = "btn_check_on";
        } else
        {
            this.toggle.spriteName = "btn_check_off";
        }
    }

    public void Toggle()
    {
        // Saving before reloading means MuteSFX and Refresh both use the stored value.
        CCDataManager.SaveSoundMutedSettings(!CCDataManager.LoadSoundMutedSettings());
        SoundManager.MuteSFX(CCDataManager.LoadSoundMutedSettings());
        Refresh();
    }

}
