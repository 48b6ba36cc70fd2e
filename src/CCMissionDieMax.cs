/*
 * Maximum-death mission that fails once the death count goes over the limit; a limit of zero gets
 * its own wording instead of the generated text.
 */
using UnityEngine;

public class CCMissionDieMax : CCAbstractMission{

	private int 	value;
	private string 	prefix = "Die max.";
	private string 	sufixSingular = "time";
	private string 	sufixPlural = "times";
	private string 	progressPrefix = "Death count:";
	
	public CCMissionDieMax (int value){
		this.value = value;
	}

	public override string GetText()
	{
		if(value == 0)
			return "Don't die!";

		return GenerateString(value, prefix, sufixSingular, sufixPlural);
	}

	public override string GetSymbol(){
		return "medal_01";
	}
	
	public override int Evaluate ()
	{
		// Scores 0 within the limit and -1 over it, unlike the 1/0 scale of minimum missions;
		// example: limit 2 gives 0 at 2 deaths and -1 at 3.
		return (value >= statsManager.GetPlayerDeathCount()) ? 0 : -1;
	}
	
	public override bool FinishEvaluate ()
	{
		return (this.Evaluate() != -1);
	}

	public override string GetProgress()
	{
		return GenerateString(statsManager.GetPlayerDeathCount(), progressPrefix);
	}
}
