/*
 * What each mission type supplies to be shown in the mission overlay and judged.
 */
using UnityEngine;

public interface CCMission
{
	string GetText();
	string GetSymbol();
	// 1 met, 0 open, -1 failed.
	int Evaluate();
	bool FinishEvaluate();
	string GetProgress();
}
