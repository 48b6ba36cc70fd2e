/*
 * Registers with the missions-and-skins overlay on Start and refills the mission rows just before
 * that overlay opens, so they show the current state. The rows read CCGameManager's mission list.
 * The other three hooks do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits beside CCGuiManager: the overlays' tab managers and titles, and the three mission rows,
/// filled each time the mission overlay opens.
/// </summary>
public class CCMissionGuiManager : MonoBehaviour, CCInfoOverlayListener
{
	public CCInfoTabManager missionsAndSkinsInfoTabManager;
	public CCInfoTabManager finishAndMissionsInfoTabManager;
	public TMPro.TextMeshPro missionInfoOverlayTitle;
	public TMPro.TextMeshPro finishInfoOverlayTitle;
	public TMPro.TextMeshPro[] missionTexts;
	public TMPro.TextMeshPro[] missionProgress;
	public UISprite[] missionSymbols;
	public UISprite[] missionStates;

	void Start() {
		missionsAndSkinsInfoTabManager.infoOverlay.RegisterListener(this);
	}

	public void BeforeOpeningOverlay() {
		List<CCMission> missions = CCGameManager.GetInstance().missions;
		// Exactly three rows are filled; a list with fewer than three missions throws, and
		// missions past the third are not shown.
		for (int i = 0; i < 3; i++) {
			missionTexts[i].text = missions[i].GetText();
			missionSymbols[i].spriteName = missions[i].GetSymbol();
			missionProgress[i].text = missions[i].GetProgress();
			// An Evaluate result of 1 shows done and 0 shows open; -1, like any other value, shows
			// failed.
			int state = missions[i].Evaluate();
			missionStates[i].spriteName = state == 1 ? "mission_done" : (state == 0 ? "mission_open" : "mission_failed");
		}
	}

	public void AfterOpeningOverlay() {
	}

	public void BeforeClosingOverlay() {
	}

	public void AfterClosingOverlay() {
	}
}
