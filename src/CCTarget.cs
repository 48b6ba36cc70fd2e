using UnityEngine;

/// <summary>
/// A waypoint of a CCMovablePlatform; a speed or delay above 0 replaces the platform's on arrival.
/// </summary>
public class CCTarget : CCObject {
	[CCMapProperty(true)]
	public float speed;
	[CCMapProperty(true)]
	public float delay;
}
