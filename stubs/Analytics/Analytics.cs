// Stand-in for the analytics plug-in: there is no analytics service here, so `gua` stays null.
using UnityEngine;

public static class Analytics {
	public static GoogleUniversalAnalytics gua;
}

public class GoogleUniversalAnalytics {
	public void sendEventHit(string category, string action, string label, int value) {
		Debug.Log("analytics event " + category + " " + action);
	}

	public void sendAppScreenHit(string screen) {
		Debug.Log("analytics screen " + screen);
	}
}
