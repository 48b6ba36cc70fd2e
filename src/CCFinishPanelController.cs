/*
 * Shows the level-finish results. Before the overlay opens it plays the victory sound, switches
 * stars and diamond off, resets five counters and snapshots the stats; after opening it disables
 * the tabs and starts every counter counting up. Each counter reports back through CounterReady,
 * and when all five are done it sets animator triggers for completed missions, the diamond and
 * confetti. The Activate methods swap sprites and play sounds or re-enable tabs, and closing the
 * overlay starts the next map.
 */
using UnityEngine;

public class CCFinishPanelController : MonoBehaviour, CCCounterListener, CCInfoOverlayListener {

	public CCInfoOverlay infoOverlayProvider;
	public CCInfoTabManager infoTabManager;
	public UIPanel particlePanel;

	private int labelCountUpDoneCount;
	/// <summary>
	/// Index i must line up with providerValues[i]: kill, death, coin, current time, best time.
	/// </summary>
	private CCLabelCounter[] labelCounterProviders = new CCLabelCounter[5];
	public UISprite[] star = new UISprite[3];
	public string[] starSFX = new string[3];
	public UISprite diamond;
	public string diamondSFX;
	public string victorySFX;

	public CCLabelCounter killCounter;
	public CCLabelCounter deathCounter;
	public CCLabelCounter coinCounter;
	public CCLabelCounter currentTimeCounter;
	public CCLabelCounter bestTimeCounter;

	public Sprite starOn;
	public Sprite starOff;
	public Sprite diamondOn;
	public Sprite diamondOff;

	private int[] providerValues = new int[5];

	private void Start() {
		infoOverlayProvider.RegisterListener(this);
		
		labelCounterProviders[0] = killCounter;
		labelCounterProviders[1] = deathCounter;
		labelCounterProviders[2] = coinCounter;
		labelCounterProviders[3] = currentTimeCounter;
		labelCounterProviders[4] = bestTimeCounter;
		
		foreach (CCLabelCounter provider in labelCounterProviders) {
			provider.RegisterListener(this);
		}
		
	}
	
	private void InitProviderValues() {
		CCStatsManager sManager = CCGameManager.GetInstance().GetStatsManager();
		providerValues[0] = sManager.GetPlayerKillCount();
		providerValues[1] = sManager.GetPlayerDeathCount();
		providerValues[2] = sManager.GetPlayerCollectedCoins();
		// Times become integer hundredths of a second, truncated; e.g. 12.345 s gives 1234.
		providerValues[3] = (int)(sManager.GetTimeElapsed() * 100f);
		// The best time is loaded for the current map's hash, scaled the same way.
		providerValues[4]  = (int)(CCDataManager.LoadMinRequiredTime(CCStateMachine.getInstance().map.GetHash()) * 100f);
	}
	
	private void CountUpAllLabels() {
		for (int i = 0; i < providerValues.Length; i++) {
			labelCounterProviders[i].CountUpLabel(providerValues[i]);
		}
	}
	
	public void ActivateStar1() {
		star[0].spriteName = starOn.name;
		SoundManager.PlaySFX(starSFX[0]);
	}
	
	public void ActivateStar2() {
		star[1].spriteName = starOn.name;
		SoundManager.PlaySFX(starSFX[1]);
	}
	
	public void ActivateStar3() {
		star[2].spriteName = starOn.name;
		SoundManager.PlaySFX(starSFX[2]);
	}
	
	public void ActivateDiamond() {
		diamond.spriteName = diamondOn.name;
		SoundManager.PlaySFX(diamondSFX);
	}

	public void ActivateConfetti() {
		infoTabManager.EnableTabs();
	}

	private void DeactivateSprites() {
		// Exactly three stars are reset, matching the three missions checked in
		// NumberOfCompletedMissions.
		for (int i = 0; i < 3; i++) {
			star[i].spriteName = starOff.name;
		}
		diamond.spriteName = diamondOff.name;
	}
	
	private void SetDefaultLabels() {
		foreach (CCLabelCounter counter in labelCounterProviders) {
			counter.SetDefault();
		}
	}
	
	private void PrepareFinishPanel() {
		DeactivateSprites();
		SetDefaultLabels();
		
		// Reset here so CounterReady counts only completions from this opening.
		labelCountUpDoneCount = 0;
	}
	
	#region CCInfoOverlayListener implementation
	/// <summary>
	/// Resetting before the snapshot means counters start from their default and count up to fresh
	/// values once AfterOpeningOverlay runs.
	/// </summary>
	public void BeforeOpeningOverlay() {
		SoundManager.PlaySFX(victorySFX);
		PrepareFinishPanel();
		InitProviderValues();
	}
	
	public void AfterOpeningOverlay() {
		// Tabs stay disabled until ActivateConfetti enables them again.
		infoTabManager.DisableTabs();
		CountUpAllLabels();
	}
	
	public void BeforeClosingOverlay () {
		
	}
	
	public void AfterClosingOverlay () {
		CCGameManager.GetInstance().StartNextMap();
	}
	#endregion
	
	#region CCCounterListener implementation
	public void CounterReady() {
		labelCountUpDoneCount ++;
		// Rewards start once the number of finished counters reaches the number of provider
		// values, five.
		if (labelCountUpDoneCount >= providerValues.Length) {
			// Triggers fire in sequence from Star1, so how many missions are done decides the
			// stars, not which ones; e.g. only mission 2 done still sets Star1.
			for (int i = 1; i <= NumberOfCompletedMissions(); i++) {
				GetComponent<Animator>().SetTrigger("Star" + i);
			}
			if (CCDataManager.LoadDiamondCollected(CurrentMapHash())) {
				GetComponent<Animator>().SetTrigger("Diamond");
			}
			GetComponent<Animator>().SetTrigger("Confetti");
		}
	}
	
	private int NumberOfCompletedMissions() {
		int count = 0;
		for (int i = 0; i < 3; i++) {
			if (IsMissionFinishedInDB(i)) {
				count ++;
			}
		}
		return count;
	}
	
	private string CurrentMapHash() {
		return CCStateMachine.getInstance().map.GetHash();
	}
	
	private bool IsMissionFinishedInDB(int missionID) {
		return CCDataManager.LoadMissionCompleted(CurrentMapHash(), missionID);
	}
	
	#endregion
}
