/*
 * Maximum-damage mission that fails once damage taken goes over the allowed limit; a limit of zero
 * gets its own wording instead of "Take max. 0 damage".
 */
using UnityEngine;

public class CCMissionDamageMax : CCAbstractMission
{
	private int 	value;
	private string 	prefix = "Take max.";
	private string 	sufixSingular = "damage";
	private string 	sufixPlural = "damage";
	private string 	progressPrefix = "Damage taken:";

	public CCMissionDamageMax (int value){
		this.value = value;
	}

	public override string GetText()
	{
		if(value == 0)
			return "Don't take Damage!";
		
		return GenerateString(value, prefix, sufixSingular, sufixPlural);
	}

	public override string GetSymbol(){
		return "medal_01";
	}

	public override int Evaluate ()
	{
		// Scores 0 within the limit and -1 over it, unlike the 1/0 scale of minimum missions;
		// example: limit 3 gives 0 at 3 damage and -1 at 4.
		return (value >= statsManager.GetPlayerTakenDamage()) ? 0 : -1;
	}

	public override bool FinishEvaluate ()
	{
		return (this.Evaluate() != -1);
	}

	public override string GetProgress()
	{
		return GenerateString(statsManager.GetPlayerTakenDamage(), progressPrefix);
	}

}
