using UnityEngine;

/// <summary>
/// Lives for the whole run, across scene loads: the map the game scene plays.
/// </summary>
public class CCStateMachine
{
	private static CCStateMachine instance;

	public CCLevelData map;

	public static CCStateMachine getInstance() {
		if (instance == null) {
			instance = new CCStateMachine();
		}
		return instance;
	}
}
