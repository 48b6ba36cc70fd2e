using UnityEngine;

/// <summary>
/// Minimum-kill mission, met once the player's kill count reaches the target; mission text and
/// progress use the base class's GenerateString.
/// </summary>
public class CCMissionKillMin : CCAbstractMission {

	
	private int value;
	private string prefix = "Kill min.";
	private string sufixSingular = "enemy";
	private string sufixPlural = "enemies";
	private string progressPrefix = "Kill count:";

	public CCMissionKillMin(int value)
	{
		this.value = value;
	}

	public override string GetText()
	{
		return GenerateString(value, prefix, sufixSingular, sufixPlural);
	}

	public override string GetSymbol(){
		return "medal_02";
	}

	public override int Evaluate()
	{
		// Scores 1 when met and 0 otherwise; example: target 5 gives 1 with 5 kills and 0 with 4.
		return (value <= statsManager.GetPlayerKillCount()) ? 1 : 0;
	}

	public override bool FinishEvaluate()
	{
		return this.Evaluate() == 1;
	}

	public override string GetProgress()
	{
		return GenerateString(statsManager.GetPlayerKillCount(), progressPrefix);
	}
	
}
