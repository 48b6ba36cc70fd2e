/*
 * Base for missions: each one reads the stats manager taken once from the game manager singleton
 * at construction, and builds its texts through GenerateString.
 */
using UnityEngine;

public abstract class CCAbstractMission : CCMission {

	protected CCStatsManager statsManager;

	public CCAbstractMission()
	{
		statsManager = CCGameManager.GetInstance().GetStatsManager();
	}


	public abstract string GetText();
	public abstract string GetSymbol();
	public abstract int Evaluate();
	public abstract bool FinishEvaluate();
	public abstract string GetProgress();

	protected string GenerateString(int value, string prefix)
	{
		return GenerateString(value, prefix, string.Empty, string.Empty);
	}

	protected string GenerateString(int value, string prefix, string sufixSingular, string sufixPlural)
	{
		// Example: 3 with "Kill min.", "enemy", "enemies" gives "Kill min. 3 enemies"; the
		// two-argument form leaves a trailing space.
		return prefix + " " +  value + " " + (value == 1 ? sufixSingular : sufixPlural);
	}
}
