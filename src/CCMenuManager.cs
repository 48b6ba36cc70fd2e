/*
 * Play loads the map selection scene by its name.
 */
using UnityEngine;

public class CCMenuManager : MonoBehaviour {
	

	public void Play() {
		Application.LoadLevel("MenuSelectMap");
    }


}
