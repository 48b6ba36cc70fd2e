/*
 * Drives the start menu. On start it registers as listener with every info overlay, applies the
 * saved mute settings and, on non-mobile platforms, the saved fullscreen setting. Buttons open
 * external pages, quit, or open and close the settings and multiplayer panels. Overlay callbacks
 * hide the main menu once an overlay is open and show it again when one closes.
 */
using UnityEngine;
using TMPro;

public class CCStartMenuManager : MonoBehaviour, CCInfoOverlayListener
{
    public CCInfoOverlay[] infoOverlayProviders;

    public GameObject mainMenu;

    public CCInfoTabManager optionPanel;
    public CCInfoTabManager multiplayerPanel;

    public CCResolutionSettings resolutionSettings;

    void Start()
    {
        foreach (CCInfoOverlay p in infoOverlayProviders)
        {
            p.RegisterListener(this);
        }

        InitMuteSettings();

        if (!Application.isMobilePlatform)
        {
            InitScreenSettings();
        }
    }

    void InitMuteSettings()
    {
        SoundManager.MuteMusic(CCDataManager.LoadMusicMutedSettings());
        SoundManager.MuteSFX(CCDataManager.LoadSoundMutedSettings());
    }

    void InitScreenSettings()
    {
        Screen.fullScreen = CCDataManager.LoadFullScreenSettings();
    }


    public void OpenFacebook()
    {
        Application.OpenURL("https://www.facebook.com/ExampleGameStudio");
    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/examplegamestudio");
    }

    public void OpenGreenlight()
    {
        Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=391700229");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void OpenMultiplayer()
    {
        multiplayerPanel.OpenOverlayWithFirstTab();
    }

    public void CloseMultiplayer()
    {
        multiplayerPanel.CloseOverlay();
    }

    public void OpenSettings()
    {
        optionPanel.OpenOverlayWithFirstTab();
    }

    /// <summary>
    /// Closing settings also saves and applies the selected resolution.
    /// </summary>
    public void CloseSettings()
    {
        optionPanel.CloseOverlay();

        resolutionSettings.SaveAndSubmitResolution();
    }

    /// <summary>
    /// A back or menu press while the main menu is hidden runs CloseSettings, which closes the
    /// option panel and saves the resolution.
    /// </summary>
    public void Update()
    {
        InControl.InputDevice activeDevice = InControl.InputManager.ActiveDevice;
        if (activeDevice.Action2.WasPressed || activeDevice.MenuWasPressed)
        {
            if (!mainMenu.activeSelf)
            {
                CloseSettings();
            }
        }
    }

    public void BeforeOpeningOverlay()
    {

    }

    public void AfterOpeningOverlay()
    {
        mainMenu.SetActive(false);
    }

    /// <summary>
    /// The menu is shown both before and after closing, so it is already visible while the overlay
    /// closes.
    /// </summary>
    public void BeforeClosingOverlay()
    {
        mainMenu.SetActive(true);
    }

    public void AfterClosingOverlay()
    {
        mainMenu.SetActive(true);
    }
}
