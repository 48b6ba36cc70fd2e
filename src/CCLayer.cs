/*
 * Holds one layer's GameObject and nothing else.
 */
using UnityEngine;

public class CCLayer
{
	public GameObject layerGameObject;
}
