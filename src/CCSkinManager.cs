/*
 * Defines skin data, which stays locked until enough diamonds are collected, and a scene holder of
 * the skin list that the latest Awake call sets.
 */
using UnityEngine;


[System.Serializable]
public class CCSkinData {
	public string _Name = "";
    public int _Diamonds = 0;
	public Sprite _Sprite;
	public Sprite _HudAvatar;
	
	/// <summary>
	/// Locked while the collected diamond total is below _Diamonds, e.g. 4 collected against 5
	/// required.
	/// </summary>
	public bool _Locked {
        get { return CCLevelManagerData.GetCollectedDiamondCount() < _Diamonds; }
    }
}
public class CCSkinManager : MonoBehaviour
{
    public CCSkinItem _Template;
    public CCSkinData[] _Skins;
	public Sprite _LockedSkin;
	public Sprite _PlaceHolderSkin;

    /* Singleton Pattern */
    private static CCSkinManager instance = null;
    public static CCSkinManager Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }
}
