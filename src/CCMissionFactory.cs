/*
 * Maps a mission type string and a value string to a mission; every listed type parses its value
 * as an int.
 */
using UnityEngine;

public static class CCMissionFactory
{
	public static CCMission CreateMission(string type, string value) {
		switch (type) {
			// int.Parse throws on a value that is not a number, so no mission is made.
			case "coinMin": return new CCMissionCoinMin(int.Parse(value));
			case "damageMax": return new CCMissionDamageMax(int.Parse(value));
			case "dieMax": return new CCMissionDieMax(int.Parse(value));
			case "jumpMax": return new CCMissionJumpMax(int.Parse(value));
			case "killMax": return new CCMissionKillMax(int.Parse(value));
			case "killMin": return new CCMissionKillMin(int.Parse(value));
			case "shootMax": return new CCMissionShootMax(int.Parse(value));
			case "shootMin": return new CCMissionShootMin(int.Parse(value));
			case "timeMax": return new CCMissionTimeMax(int.Parse(value));
		}
		// Reached only for a type that matches no case; the message names that type.
		throw new InvalideMissionTypeException("Unknown mission type: " + type);
	}
}
