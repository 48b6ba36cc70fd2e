using UnityEngine;

/// <summary>
/// Minimum-shot mission, met once the player's shoot count reaches the target; mission text and
/// progress use the base class's GenerateString.
/// </summary>
public class CCMissionShootMin : CCAbstractMission{
	
		
	private int value;
	private string prefix = "Shoot min.";
	private string sufixSingular = "time";
	private string sufixPlural = "times";
	private string progressPrefix = "Shoot count:";

	public CCMissionShootMin(int value)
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
		// Scores 1 when met and 0 otherwise; example: target 20 gives 1 with 20 shots and 0 with
		// 19.
		return (value <= statsManager.GetPlayerShootCount()) ? 1 : 0;
	}

	public override bool FinishEvaluate()
	{
		return this.Evaluate() == 1;
	}

	public override string GetProgress()
	{
		return GenerateString(statsManager.GetPlayerShootCount(), progressPrefix);
	}
	
}
