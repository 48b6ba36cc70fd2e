/*
 * Runs one play session of a map. It picks the game mode, spawns and respawns players, tracks dead
 * players and collected keys, and on finishing writes per-map records through CCDataManager before
 * asking CCGuiManager to show the finish overlay. StartMap is the entry after a map loads: on a
 * fresh start it calls Reset, which clears players, pauses in NORMAL mode and takes missions and
 * music from the tile map, and then it spawns the first player. Update ticks the deathmatch clock
 * and the respawn timers only while paused is false, so Pause and Resume gate both. Other scripts
 * reach it through GetInstance, which finds the object tagged _GAME_MANAGER and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCGameManager : MonoBehaviour {

	/// <summary>
	/// SetGameMode upper-cases its input and matches it against these member names, so the names
	/// double as the accepted mode strings.
	/// </summary>
	public enum GameMode {NORMAL, WAVE, SMASH, DEATHMATCH};
	public GameMode gameMode = GameMode.NORMAL;
	public List<CCMission> missions = new List<CCMission>();
	/// <summary>
	/// Starts true so nothing ticks until Resume is called; Reset pauses again in NORMAL mode, and
	/// Pause and Resume also notify every CCReflection.
	/// </summary>
	public bool paused = true;
	/// <summary>
	/// Seconds left in a deathmatch round: GameModeDeathmatch sets it to 300, Update lowers it
	/// while unpaused, and CCGuiManager shows it instead of elapsed time.
	/// </summary>
	public float deathmatchTimeRemain = 0f;

    public bool soundEnabled = false;
    private AudioClip musicClip;
	
	public CCTileMap tilemap;
	public Camera gameCamera;
    public Camera guiCamera;
    /// <summary>
    /// Holds one entry per key picked up, duplicates allowed. Only Reset creates it, so key calls
    /// need Reset to have run first.
    /// </summary>
    private List<CCKey.KeyType> collectedKeys;
	public CCInputManager ccInputManager;
	public CCPoolManager poolManager;
	public CCStatsManager statsManager;

	[HideInInspector]
	public List<CCPlayer> playerList = new List<CCPlayer>();
	[HideInInspector]
	public List<CCPlayer> deathPlayerList = new List<CCPlayer>();
	private string unityCloneSufix = "(Clone)";

	public static CCGameManager instance;

	public string playerPrefabName;
	private bool resetInProgress = false;
    /// <summary>
    /// When true, the scene reloads 0.6 s after the last living player dies.
    /// </summary>
    public bool restartOnDeath = false;

	public GameObject[] parallax;
	
	/// <summary>
	/// The tag lookup runs only while no instance is cached; later calls return the cached
	/// component.
	/// </summary>
	public static CCGameManager GetInstance() {
		if (instance == null) {
			instance = GameObject.FindGameObjectWithTag("_GAME_MANAGER").GetComponent<CCGameManager>();
		}
		return instance;
	}
	
	void Start() {
        // The saved music-muted flag is read twice, once for this object's AudioSource and once
        // for SoundManager. SFX are muted when the saved sound-muted flag is set.
        audio.mute = CCDataManager.LoadMusicMutedSettings();
		Application.targetFrameRate = 60;
		ccInputManager.UpdateTouchManager();
        soundEnabled = !CCDataManager.LoadSoundMutedSettings();
        SoundManager.MuteMusic(CCDataManager.LoadMusicMutedSettings());
        SoundManager.MuteSFX(!soundEnabled);
        // The active input device's name is reported only when the analytics tracker exists.
        if (Analytics.gua != null) {
            Analytics.gua.sendEventHit("controller", InControl.InputManager.ActiveDevice.Name, null, -1);
        }
	}
	
	/// <summary>
	/// Activates the parallax object whose name equals name exactly and deactivates all others; if
	/// none matches, every one ends up inactive.
	/// </summary>
	public void SetParallax(string name){
	    for (var p=0;p<parallax.Length;p++){
	        if (parallax[p].name == name){
	            parallax[p].SetActive(true);
	        }else{
	            parallax[p].SetActive(false);
	        }
	    }
	}
	
	/// <summary>
	/// Matching is case-insensitive because the string is upper-cased first, e.g. "wave" becomes
	/// WAVE; any unknown string falls back to NORMAL. SMASH runs the NORMAL setup here.
	/// </summary>
	public void SetGameMode(string gameModeStr) {
		gameModeStr = gameModeStr.ToUpper();
		if (System.Enum.IsDefined(typeof(CCGameManager.GameMode), gameModeStr)) {
			gameMode = (CCGameManager.GameMode)System.Enum.Parse(typeof(CCGameManager.GameMode), gameModeStr);
		} else {
			gameMode = CCGameManager.GameMode.NORMAL;
		}
		
		switch (gameMode) {
			case GameMode.WAVE: 
                GameModeWave(); 
                break;
			case GameMode.NORMAL:
                GameModeNormal(); 
                break;
			case GameMode.SMASH:
                GameModeNormal();  
                break;
			case GameMode.DEATHMATCH:
                GameModeDeathmatch();
                break;
		}
	}
	
	/// <summary>
	/// Zooms the camera to orthographic size 10, fixes it in place, starts a 300-second round and
	/// tells CCDeathmatchManager to begin.
	/// </summary>
	public void GameModeDeathmatch() {
		gameCamera.orthographicSize = 10;
		SetFixedCameraPosition();
		deathmatchTimeRemain = 300f;
		CCDeathmatchManager.instance.StartRound();		
	}
	
	public void UpdateGameModeDeathmatch() {
		if (!paused) {
			deathmatchTimeRemain -= Time.deltaTime;
			// Finish opens the finish overlay, which pauses the game, so this branch does not run
			// again on the next frame.
			if (deathmatchTimeRemain <= 0f) {
                // Deathmatch Zeit abgelaufen
                Finish();
			}
		}
	}
	
	public void GameModeNormal() {
		// zeige Inforeiter
        CCGuiManager.GetInstance().OpenMissionOverlay();
	}
	
	public void GameModeWave() {
		SetFixedCameraPosition();
	}

	public void GameModeSmash() {
		SetFixedCameraPosition();
	}

	public void SetFixedCameraPosition(bool center = true) {
        CCCameraFollow cameraFollow = gameCamera.GetComponent<CCCameraFollow>();
		cameraFollow.fixedPosition = true;
	}

    /// <summary>
    /// Stops SFX first, then saves every record under the current map's hash, and only then opens
    /// the finish overlay, which pauses the game.
    /// </summary>
    public void Finish()
    {
        SoundManager.StopSFX();

        // hole akt. Map
        CCLevelData map = CCStateMachine.getInstance().map;
        // speichere, dass Map finished ist
        CCDataManager.SaveMapComplete(map.GetHash());
        // speichere fertige Missionen
        for (int m = 0; m < 3; m++)
        {
            EvaluateAndSaveFinishMission(map.GetHash(), m);
        }
        // speichere benötigte Zeit
        SaveTime(map.GetHash());
        // get Max Coins bisher
        SaveCoins(map.GetHash());
        // tracke Diamond falls vorhanden
        SaveDiamond(map.GetHash());
        ShowTimeAndCoins(map.GetHash());

        // Endseite aufrufen
        CCGuiManager.GetInstance().OpenFinishOverlay();
    }

    /// <summary>
    /// A mission already stored as complete is written again even if this run failed it. One not
    /// yet complete is written only when FinishEvaluate passes, and nothing here clears a
    /// completion.
    /// </summary>
    private void EvaluateAndSaveFinishMission(string hash, int missionID)
    {
        if (missions[missionID].FinishEvaluate() || CCDataManager.LoadMissionCompleted(hash, missionID))
        {
            CCDataManager.SaveMissionComplete(hash, missionID);
        }
    }

    /// <summary>
    /// Keeps the smaller of this run's time and the stored best. For example, a stored 42.5 and a
    /// run of 38.1 saves 38.1, while a stored 30.0 and a run of 38.1 saves 30.0 again. The 99.99
    /// start value is always overwritten by one of the branches.
    /// </summary>
    private void SaveTime(string hash)
    {
        float playerTimeElapsed = statsManager.GetTimeElapsed();
        float minTimeBefore = CCDataManager.LoadMinRequiredTime(hash);
        float minTime = 99.99f;

        if (playerTimeElapsed < minTimeBefore)
            minTime = playerTimeElapsed;
        else
            minTime = minTimeBefore;

        CCDataManager.SaveMinRequiredTime(hash, minTime);
    }

    /// <summary>
    /// Keeps the larger of this run's coins and the stored maximum, e.g. 12 collected against a
    /// stored 9 saves 12.
    /// </summary>
    private void SaveCoins(string hash)
    {
        int playerCoins = statsManager.GetPlayerCollectedCoins();
        int maxCoins = CCDataManager.LoadMaxCollectedCoins(hash);

        int newMaxCoins = playerCoins > maxCoins ? playerCoins : maxCoins;
        CCDataManager.SaveMaxCollectedCoins(hash, newMaxCoins);
    }

    /// <summary>
    /// Only ever records a diamond; a run without one leaves an earlier record in place.
    /// </summary>
    private void SaveDiamond(string hash) {
		if (statsManager.GetPlayerCollectedDiamond()) {
			CCDataManager.SaveDiamondCollected(hash);	
		}
	}
	
	
	private void ShowTimeAndCoins(string hash)
    {
        int maxCoins = CCDataManager.LoadMaxCollectedCoins(hash);
        float minTimeBefore = CCDataManager.LoadMinRequiredTime(hash);
        float playerTimeElapsed = statsManager.GetTimeElapsed();

        // Zeitdarstellung: wenn Zeit vorhanden, nimm das kleinere
        float minTime = 0f;
        // A stored time of 0 or less counts as no time, so the run's own time is taken.
        if (minTimeBefore > 0 && minTimeBefore < playerTimeElapsed)
            minTime = minTimeBefore;
        else
            minTime = playerTimeElapsed;
    }
	
	/// <summary>
	/// Advances only when the current map is stored as completed. With no next level it remembers
	/// the current map as selected and returns to level select; otherwise it puts the next level
	/// into the state machine, remembers it, and reloads the game scene.
	/// </summary>
	public void StartNextMap() {
        SoundManager.StopSFX();

        // Aktuelle Map überprüfen
        CCLevelData actualMap = CCStateMachine.getInstance().map;
		if (actualMap.IsCompleted()) {
            CCLevelData nextLevel = actualMap.GetNextLevel();
            
            if (nextLevel == null) {
                CCLevelManagerData.SetLastSelectedLevel(actualMap.GetHash());
                TransitionManager.GetInstance().LoadLevelSelect();
            } else {
                CCStateMachine.getInstance().map = nextLevel;
                CCLevelManagerData.SetLastSelectedLevel(nextLevel.GetHash());
                TransitionManager.GetInstance().LoadGame();
            }
		} else {
			Debug.LogError("Aktuelle Map ist nicht als fertig gespeichert! Neue Map wird nicht gestartet.");
		}
	}
	
	private string RemoveUnityCloneSufix(string name) {
		return name.Replace(unityCloneSufix, string.Empty);
	}
	
	public CCStatsManager GetStatsManager() {
		return statsManager;
	}

	/// <summary>
	/// Restores normal time scale, clears stats and keys, destroys every object tagged Player and
	/// empties both player lists, then takes missions and music from the tile map's current map. It
	/// pauses only in NORMAL mode; other modes keep their current paused state.
	/// </summary>
	public void Reset() {
        Time.timeScale = 1f;
        statsManager.Reset();
        
		// remove all collected keys
        collectedKeys = new List<CCKey.KeyType>();
		// stop the game
		if (gameMode == GameMode.NORMAL) {
			Pause();
		}
		
		GameObject[] playerGroup = GameObject.FindGameObjectsWithTag("Player");
		foreach (var player in playerGroup) {
			Destroy(player);
		}
		playerList.Clear();
		deathPlayerList.Clear();
		
		// missions now refers to the map's own list object; the list is not copied.
		missions = tilemap.map.missions;
		
		
		// start the music
		musicClip = Resources.Load(tilemap.map.musicName) as AudioClip;
		// If the named clip does not load, the source keeps its previous clip and plays that.
		if (musicClip != null) {
			audio.clip = musicClip;
        }
		audio.Play();
	}

    /// <summary>
    /// Only DEATHMATCH has per-frame mode logic; the respawn countdown runs in every mode while
    /// unpaused.
    /// </summary>
    public void Update() {
		switch (gameMode) {
			case GameMode.WAVE: 
				break;
			case GameMode.NORMAL:
				break;
			case GameMode.SMASH:
				break;
			case GameMode.DEATHMATCH: 
				UpdateGameModeDeathmatch();
				break;
		}

		if (!paused) {
			UpdatePlayerDeathTime(Time.deltaTime);	
		}
    }

    public List<CCPlayer> GetPlayerList() {
		return this.playerList;
	}
	
	public CCPlayer GetFirstPlayer() {
		if (playerList.Count > 0) {
			return playerList[0];
		} else {
			return null;
		}
	}

    // Spieler, dessen Todeszeiten ablaufen, respawned
	private void UpdatePlayerDeathTime(float delta) {
		// Runs backwards so RemoveAt does not skip the next entry. Each dead player's deathTime
		// drops by the frame delta; at zero or below the player is respawned and leaves the death
		// list but stays in playerList.
		for (int i = deathPlayerList.Count - 1; i >= 0; i--) {
			deathPlayerList[i].deathTime -= delta;
			if (deathPlayerList[i].deathTime <= 0f) {
				RespawnPlayer( deathPlayerList[i] );
				deathPlayerList.RemoveAt(i);
			}
		}
	}

	public void LoadingMap() {
		// starte das Loading Overlay Bild
		CCGuiManager.GetInstance().ShowLoadingOverlay();		
	}
	/// <summary>
	/// mapStarted false is a fresh start: a full Reset, a first player spawned with the active
	/// device, touch device rebinding, a screen hit and restarted music. mapStarted true only lifts
	/// the first player by one unit. Both paths hide the loading overlay.
	/// </summary>
	public void StartMap(bool mapStarted) {
		CCLevelManagerData.SetLastSelectedLevel(CCStateMachine.getInstance().map.GetHash());
		if (!mapStarted) {
			
			Reset();
			SpawnPlayer(InControl.InputManager.ActiveDevice);
			ccInputManager.UpdateActiveDevice();
            if (Analytics.gua != null) {
                Analytics.gua.sendAppScreenHit(CCStateMachine.getInstance().map.file);
            }
            SoundManager.Stop();
            SoundManager.PlayConnection("Game", false, 0);
		} else {
            // Needs a player already in playerList; otherwise GetFirstPlayer returns null.
            GetFirstPlayer().transform.position += Vector3.up;
		}
		CCGuiManager.GetInstance().HideLoadingOverlay();
	}
	
	/// <summary>
	/// The clone is named after the prefab with a 1-based suffix, while number is 0-based. For
	/// example, the second player becomes name-2 with number 1. The stored input device is how
	/// CCInputManager routes that device's input to this player.
	/// </summary>
	public CCPlayer SpawnPlayer(InControl.InputDevice inputDevice) {
		Vector2 spawnPosition = FindPlayerSpawnPosition();
		
        
		GameObject player = Resources.Load(playerPrefabName) as GameObject;
        GameObject playerInGame = Instantiate(player,spawnPosition,Quaternion.identity) as GameObject;
		
		playerInGame.name = player.name + "-" + (playerList.Count + 1);
		

		CCPlayer script = playerInGame.GetComponent<CCPlayer>();
		script.number = playerList.Count;
		
		script.inputDevice = inputDevice; // Haelt die Assoziation mit dem Inputkontroller
		
		// Sammle die Skins aller Spieler
		List<CCSkinData> currentSkins = new List<CCSkinData>();
		playerList.ForEach(p => currentSkins.Add(p.GetComponent<CCPlayerSpine>().skinData));
		
		playerList.Add(script);
		
		return script;
	}
	
	/// <summary>
	/// Moves the player to a fresh spawn position and resets it. The caller, UpdatePlayerDeathTime,
	/// removes it from deathPlayerList afterwards.
	/// </summary>
	public void RespawnPlayer(CCPlayer player) {
		Debug.Log("Respawn Player");
		player.transform.position = FindPlayerSpawnPosition();
		player.Reset();
	}
	
	/// <summary>
	/// Picks a random object tagged PlayerSpawnPosition; the integer Random.Range excludes its
	/// upper bound, and at least one such object must exist. Outside deathmatch, if anyone is
	/// alive, the position becomes the first ready player's, so newcomers appear beside them. In
	/// deathmatch the random point is always used.
	/// </summary>
	public Vector2 FindPlayerSpawnPosition() {
		Vector2 spawnPosition = Vector2.zero;
        
        GameObject[] pointGroup = GameObject.FindGameObjectsWithTag("PlayerSpawnPosition");
		GameObject randomSpawnPoint = pointGroup[Random.Range(0, pointGroup.Length)];
		if (randomSpawnPoint != null) {
			spawnPosition = randomSpawnPoint.transform.position;
		}
		
		if ((GetAlivePlayerCount() >= 1) && (gameMode != GameMode.DEATHMATCH)) {
			spawnPosition = GetFirstAlivePlayer().transform.position;
		} else {
			ResetGameObjects();
		}
		
		return spawnPosition;
	}
	
	/// <summary>
	/// Returns the first player in list order whose ready flag is set. PlayerDies moves dead
	/// players to the end of playerList, so living ones come first.
	/// </summary>
	public CCPlayer GetFirstAlivePlayer() {
		foreach (var player in playerList) {
			if (player.ready) {
				return player;
			}
		}
		return null;
	}

	/// <summary>
	/// Relies on deathPlayerList being a subset of playerList, e.g. 3 joined with 1 waiting gives
	/// 2.
	/// </summary>
	public int GetAlivePlayerCount() {
		return playerList.Count - deathPlayerList.Count;
	}

	public int GetPlayerCount() {
		return playerList.Count;
	}

	/// <summary>
	/// Removes the player from both lists before destroying it, so no respawn is attempted for it
	/// later.
	/// </summary>
	public void RemovePlayer(CCPlayer player) {
		playerList.Remove(player);
		deathPlayerList.Remove(player);
		player.CCDestroy();
	}
	
	/// <summary>
	/// Moving the player to the end keeps living players ahead of dead ones in playerList. The
	/// reload is scheduled only when every joined player is dead and restartOnDeath is set.
	/// </summary>
	public void PlayerDies(CCPlayer player) {
        statsManager.PlayerDies();
        // add to death list
        deathPlayerList.Add(player);
		// remove from normal list
		playerList.Remove(player);
		// add at the end again ...
		playerList.Add(player);

        if (deathPlayerList.Count == playerList.Count && restartOnDeath)
        {
            // Invoke finds Restart by its name string, so renaming Restart breaks this call.
            Invoke("Restart", 0.6f);
        }
	}
	
	/// <summary>
	/// Duplicates are added freely, and the GUI then shows how many of this key type are held.
	/// </summary>
	public void PlayerCollectKey(CCKey.KeyType keyType) {
		collectedKeys.Add(keyType);
		UpdateKeyInGUI(keyType);
	}
	
	/// <summary>
	/// Removes one matching key if present; the GUI count is refreshed either way.
	/// </summary>
	public void PlayerConsumeKey(CCKey.KeyType keyType) {
		if ( PlayerHasRightKey(keyType) ) {
			collectedKeys.RemoveAt(FindKeyPosition(keyType));
		}
		UpdateKeyInGUI(keyType);
	}
	
	/// <summary>
	/// Counts the held keys of this type, e.g. two red keys give 2, and pushes that count to the
	/// item grid.
	/// </summary>
	public void UpdateKeyInGUI(CCKey.KeyType keyType) {
		int counter = 0;
		foreach (CCKey.KeyType value in collectedKeys) {
			if (value == keyType) {
				counter++;
			}
		}
		CCGuiManager.GetInstance().GetItemGrid().UpdateItem(keyType, counter);
	}
	
	public bool PlayerHasRightKey(CCKey.KeyType keyType) {
		return (FindKeyPosition(keyType) != -1);
	}
	
	/// <summary>
	/// Returns the first index holding this type, or -1 when none is held.
	/// </summary>
	public int FindKeyPosition(CCKey.KeyType keyType) {
		for (int i = 0; i < collectedKeys.Count; i++) {
			if (collectedKeys[i] == keyType) {
				return i;
			}
		}
		return -1;
	}

    /// <summary>
    /// Reloads the current scene, which discards all session state.
    /// </summary>
    public void Restart() {
        Application.LoadLevel(Application.loadedLevel);
    }

	/// <summary>
	/// Finds every CCReflection in the scene on each call and calls OnPause on each of them.
	/// </summary>
	public void Pause() {
		paused = true;
		// inform all reflections
		CCReflection[] reflections = FindObjectsOfType(typeof(CCReflection)) as CCReflection[];
		for (int i = 0; i < reflections.Length; i++) {
			reflections[i].OnPause();
		}
	}

    void OnApplicationPause( bool inForeground )
    {
    }

    void OnApplicationFocus( bool focused )
    {
    }
	
	/// <summary>
	/// Mirrors Pause: it clears the flag and calls OnResume on every CCReflection in the scene.
	/// </summary>
	public void Resume() {
		paused = false;
		// inform all reflections
		CCReflection[] reflections = FindObjectsOfType(typeof(CCReflection)) as CCReflection[];
		for (int i = 0; i < reflections.Length; i++) {
			reflections[i].OnResume();
		}
	}
	
	public CCInputManager GetInputManager() {
		return ccInputManager;
	}
	
	private void ResetGameObjects() {
		if (!resetInProgress) {
			resetInProgress = true;
			
			resetInProgress = false;
		}
    }

    /// <summary>
    /// Stops this object's AudioSource, which Reset loaded with the map's music.
    /// </summary>
    internal void StopMusic()
    {
        audio.Stop();
    }
}
