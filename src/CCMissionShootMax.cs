using UnityEngine;

/// <summary>
/// Maximum-shot mission that fails once the shoot count goes over the limit; a limit of zero gets
/// its own wording instead of the generated text.
/// </summary>
public class CCMissionShootMax : CCAbstractMission {

	private int 	value;
	private string 	prefix = "Shoot max.";
	private string 	sufixSingular = "time";
	private string 	sufixPlural = "times";
	private string 	progressPrefix = "Shoot count:";
	
	public CCMissionShootMax (int value){
		this.value = value;
	}

	public override string GetText()
	{
		if(value == 0)
			return "Don't shoot!";

		return GenerateString(value, prefix, sufixSingular, sufixPlural);
	}

	public override string GetSymbol(){
		return "medal_04";
	}
	
	public override int Evaluate ()
	{
		// Scores 0 within the limit and -1 over it, unlike the 1/0 scale of minimum missions;
		// example: limit 10 gives 0 at 10 shots and -1 at 11.
		return (value >= statsManager.GetPlayerShootCount()) ? 0 : -1;
	}
	
	public override bool FinishEvaluate ()
	{
		return (this.Evaluate() != -1);
	}

	public override string GetProgress()
	{
		return GenerateString(statsManager.GetPlayerShootCount(), progressPrefix);
	}
}
