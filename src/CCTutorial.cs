/*
 * Declares a CCObject subtype that adds no members of its own.
 */
using UnityEngine;

public class CCTutorial : CCObject {

}
