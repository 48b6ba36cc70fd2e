/*
 * Minimum-coin mission, met once the player's collected coins reach the target; mission text and
 * progress use the base class's GenerateString.
 */
using UnityEngine;

public class CCMissionCoinMin : CCAbstractMission{

	private int value;
	private string prefix = "Collect min.";
	private string sufixSingular = "coin";
	private string sufixPlural = "coins";
	private string progressPrefix = "Collected:";

	public CCMissionCoinMin(int value)
	{
		this.value = value;
	}

	public override string GetText()
	{
		return GenerateString(value, prefix, sufixSingular, sufixPlural);
	}

	public override string GetSymbol(){
		return "medal_04";
	}

	public override int Evaluate()
	{
		// Scores 1 when met and 0 otherwise; example: target 10 gives 1 with 10 coins and 0 with
		// 9.
		return (value <= statsManager.GetPlayerCollectedCoins()) ? 1 : 0;
	}

	public override bool FinishEvaluate()
	{
		return this.Evaluate() == 1;
	}

	public override string GetProgress()
	{
		return GenerateString(statsManager.GetPlayerCollectedCoins(), progressPrefix);
	}
}
