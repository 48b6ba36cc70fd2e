using UnityEngine;

/// <summary>
/// Maximum-kill mission that fails once the kill count goes over the limit; a limit of zero gets
/// its own wording instead of the generated text.
/// </summary>
public class CCMissionKillMax : CCAbstractMission{

	private int 	value;
	private string 	prefix = "Kill max.";
	private string 	sufixSingular = "enemy";
	private string 	sufixPlural = "enemies";
	private string 	progressPrefix = "Kill count:";
	
	public CCMissionKillMax (int value){
		this.value = value;
	}

	public override string GetText()
	{
		if(value == 0)
			return "Don't kill some one!";

		return GenerateString(value, prefix, sufixSingular, sufixPlural);
	}

	public override string GetSymbol(){
		return "medal_02";
	}
	
	public override int Evaluate ()
	{
		// Scores 0 within the limit and -1 over it, unlike the 1/0 scale of minimum missions;
		// example: limit 4 gives 0 at 4 kills and -1 at 5.
		return (value >= statsManager.GetPlayerKillCount()) ? 0 : -1;
	}
	
	public override bool FinishEvaluate ()
	{
		return (this.Evaluate() != -1);
	}

	public override string GetProgress()
	{
		return GenerateString(statsManager.GetPlayerKillCount(), progressPrefix);
	}
}
