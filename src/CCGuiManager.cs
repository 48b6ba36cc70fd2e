/*
 * Drives the in-game HUD and the info overlays. Each frame it reads the first player's health, the
 * coin count, and the elapsed time or remaining deathmatch time, and writes them to the health bar
 * and text fields. It listens to its CCInfoOverlay providers: opening an overlay pauses the game
 * and hides the main HUD, and closing one resumes play and shows the HUD. Mission and skin
 * overlays retry every 0.4 seconds until the game manager and three missions exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class CCGuiManager : MonoBehaviour, CCInfoOverlayListener {
	public UIPanel loadingOverlay;
	public UIPanel mainOverlay;
	public UIPanel hitOverlay;
	
	public UISprite healthBar;
    public TMPro.TextMeshPro time;
	public TMPro.TextMeshPro coins;
	
	/// <summary>
	/// Each provider registers this manager as a listener in Start, so every slot must be filled.
	/// </summary>
	public CCInfoOverlay[] infoOverlayProviders = new CCInfoOverlay[2];

	public CCItemGrid itemGrid;

	public UISprite pauseButton;
	
	private CCGameManager gameManager;
	private CCStatsManager statsManager;
	private CCMissionGuiManager missionManager;
    /// <summary>
    /// The last coin count written to the label; the label is rewritten only when the stats value
    /// differs.
    /// </summary>
    private int collectedCoins = 0;

    /// <summary>
    /// The last width the health bar was tweened to, so a new tween starts only when the width
    /// changes.
    /// </summary>
    private float targetWidth;
	
	public static CCGuiManager instance;
	
	/// <summary>
	/// Caches the component after a successful lookup. While no object carries the tag it returns
	/// null and tries again on the next call.
	/// </summary>
	public static CCGuiManager GetInstance() {

		if (instance == null) {
			GameObject go = GameObject.FindGameObjectWithTag("_GUI_MANAGER");

			if (go != null) {
				instance = go.GetComponent<CCGuiManager>();
			} else {
				instance = null;
			}
		}
		return instance;
	}
	
	void Start() {
        foreach (CCInfoOverlay infoOverlayProvider in infoOverlayProviders)
        {
            infoOverlayProvider.RegisterListener(this);
        }
		gameManager = CCGameManager.GetInstance();
		statsManager = gameManager.GetStatsManager();
		missionManager = gameObject.GetComponent<CCMissionGuiManager>();

		if (!Application.isMobilePlatform){
		    pauseButton.gameObject.SetActive(false);
		}
	}
	
	public void Reset() {
		mainOverlay.gameObject.SetActive(true);
		GetItemGrid().ClearGrid();
	}
	
	public CCItemGrid GetItemGrid() {
		return itemGrid;
	}
	
	public void Update() {
		CCPlayer p = gameManager.GetFirstPlayer();
		// !!p uses Unity's object truth test, so a destroyed player counts as absent.
		if (!!p) {
			healthBar.enabled = (p.health > 0);

			// Health is scaled onto a 0 to 218 bar, e.g. health 0.5 gives 109, and values above 1
			// clamp to 218.
			float newWidth = Mathf.Clamp(p.health * 218, 0, 218);

			if (newWidth != targetWidth) {
				targetWidth = newWidth;
				TweenWidth.Begin(this.healthBar, 0.5f, (int)targetWidth);
			}
		}

        if (collectedCoins != statsManager.GetPlayerCollectedCoins())
        {
            collectedCoins = statsManager.GetPlayerCollectedCoins();
            coins.text = collectedCoins.ToString();
				
        }
        

		// In deathmatch the clock shows the remaining time instead of the elapsed time.
		float elapsed = statsManager.GetTimeElapsed();
		if (CCGameManager.GetInstance().gameMode == CCGameManager.GameMode.DEATHMATCH) {
			elapsed = CCGameManager.GetInstance().deathmatchTimeRemain;
		}
        // Formats as minutes:seconds with zero-padded seconds, e.g. 125.7 s gives 2:05. At 100
        // minutes or more the text is left unchanged.
        if (((int)(elapsed / 60)) < 100)
        {
            time.text = ((int) (elapsed / 60)) + ":" + (((int) (elapsed % 60)) < 10 ? "0" + ((int) (elapsed % 60)) : "" + ((int) (elapsed % 60)));
        } 
 
	}
	
	/// <summary>
	/// Fades the hit overlay in over 0.3 s. When that finishes, it removes the fade-in tween and
	/// adds a 0.3 s fade-out, which removes itself when done.
	/// </summary>
	public void FadeInAndOutHitOverlay() {
		TweenAlpha fadeIn = hitOverlay.gameObject.AddComponent<TweenAlpha>();
		fadeIn.from = 0f;
		fadeIn.to = 1f;
		fadeIn.duration = 0.3f;

        fadeIn.AddOnFinished(() =>
        {
            Destroy(fadeIn);
            TweenAlpha fadeOut = hitOverlay.gameObject.AddComponent<TweenAlpha>();
            fadeOut.from = 1f;
            fadeOut.to = 0f;
            fadeOut.duration = 0.3f;

            fadeOut.AddOnFinished(() =>
            {
                Destroy(fadeOut);
            });
        });			
	}
	
	public void ShowLoadingOverlay() {
		loadingOverlay.gameObject.SetActive(true);
	}

	public void HideLoadingOverlay() {
		loadingOverlay.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Pauses and hides the HUD before opening the finish tabs, then titles them with the episode
	/// name and the map's 1-based index, e.g. globalIndex 2 shows "name - 3".
	/// </summary>
	public void OpenFinishOverlay() {
        StopTime();
        missionManager.finishAndMissionsInfoTabManager.OpenOverlayWithFirstTab();
        UpdateFinishInfoOverlayTitle();
	}

    private void UpdateFinishInfoOverlayTitle()
    {
        CCEpisodeData episodeData = CCLevelManagerData.GetCurrentEpisode();
        missionManager.finishInfoOverlayTitle.text = episodeData.name + " - " + (CCStateMachine.getInstance().map.globalIndex + 1);
    }
	
	public void CloseFinishOverlay() {
        missionManager.finishAndMissionsInfoTabManager.CloseOverlay();
	}
	
	/// <summary>
	/// If the game manager or the missions are not ready, a coroutine calls this again after 0.4 s,
	/// repeating until they are.
	/// </summary>
	public void OpenMissionOverlay() {
		if (gameManager != null && MissionsNotNull()) {
            missionManager.missionsAndSkinsInfoTabManager.OpenOverlayWithFirstTab();
		    UpdateMissionInfoOverlayTitle();
        } else {
			StartCoroutine(WaitForGameManagerAndMissionsAndTryAgain());
        }
	}

    public void OpenSkinOverlay()
    {
        if (gameManager != null && MissionsNotNull())
        {
            missionManager.missionsAndSkinsInfoTabManager.OpenOverlayWithSecondTab();
            UpdateMissionInfoOverlayTitle();
        } else {
			StartCoroutine(WaitForGameManagerAndMissionsAndTryAgainSkins());
        }
    }
    
    public void CloseMissionOverlay()
    {
        missionManager.missionsAndSkinsInfoTabManager.CloseOverlay();
    }

	private System.Collections.IEnumerator WaitForGameManagerAndMissionsAndTryAgain() {
		yield return new WaitForSeconds(0.4f);
		OpenMissionOverlay();
	}

    private System.Collections.IEnumerator WaitForGameManagerAndMissionsAndTryAgainSkins() {
		yield return new WaitForSeconds(0.4f);
		OpenSkinOverlay();
	}
	

    private void UpdateMissionInfoOverlayTitle()
    {
        CCEpisodeData episodeData = CCLevelManagerData.GetCurrentEpisode();
        missionManager.missionInfoOverlayTitle.text = episodeData.name + " - " + (CCStateMachine.getInstance().map.globalIndex + 1);
    }

    /// <summary>
    /// Returns false for an empty list. Otherwise the first three entries must be non-null, so a
    /// non-empty list must hold at least three.
    /// </summary>
    private bool MissionsNotNull()
    {
        if (gameManager.missions.Count == 0)
        {
            return false;
        }
        return gameManager.missions[0] != null && gameManager.missions[1] != null && gameManager.missions[2] != null;
    }

    private void StopTime()
    {
        CCGameManager.GetInstance().Pause();
        mainOverlay.gameObject.SetActive(false);
    }

    private void ResumeTime()
    {
        CCGameManager.GetInstance().Resume();
        mainOverlay.gameObject.SetActive(true);
    }

    /// <summary>
    /// Overlay listener hooks: opening pauses the game and hides the HUD, closing resumes it and
    /// shows the HUD, and the other two hooks do nothing.
    /// </summary>
    public void BeforeOpeningOverlay()
    {
        StopTime();
    }

    public void AfterOpeningOverlay()
    {
        
    }

    public void BeforeClosingOverlay()
    {
        
    }

    public void AfterClosingOverlay()
    {
        ResumeTime();
    }
}
