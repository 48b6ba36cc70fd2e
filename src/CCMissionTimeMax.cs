using UnityEngine;

/// <summary>
/// Time-limit mission that fails once elapsed time, counted in whole seconds, goes over the limit;
/// progress shows the same truncated time.
/// </summary>
public class CCMissionTimeMax : CCAbstractMission{

	private int 	value;
	private string 	prefix = "Finish within";
	private string 	sufixSingular = "second";
	private string 	sufixPlural = "seconds";
	private string 	progressPrefix = "Current time:";

	public CCMissionTimeMax (int value){
		this.value = value;
	}

	public override string GetText()
	{
		return GenerateString(value, prefix, sufixSingular, sufixPlural);
	}

	public override string GetSymbol(){
		return "medal_01";
	}
	
	public override int Evaluate ()
	{
		// The cast drops the fraction, so limit 30 still scores 0 at 30.9 seconds and -1 from 31.0
		// on.
		return (value >= (int) statsManager.GetTimeElapsed()) ? 0 : -1;
	}
	
	public override bool FinishEvaluate ()
	{
		return (this.Evaluate() != -1);
	}

	public override string GetProgress()
	{
		return GenerateString((int) statsManager.GetTimeElapsed(), progressPrefix);
	}
}
