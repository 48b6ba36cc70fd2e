using UnityEngine;

/// <summary>
/// The player's look: its skin is the one saved for its player number, else the first skin.
/// </summary>
public class CCPlayerSpine : MonoBehaviour {
	public SkeletonAnimation skeletonAnimation;
	public CCSkinData skinData;

	void Awake() {
		// A skin at once, for HUDs reading it before Start knows the player number.
		CCSkinManager manager = CCSkinManager.Instance;
		if (skinData == null && manager != null && manager._Skins.Length > 0) {
			skinData = manager._Skins[0];
		}
	}

	void Start() {
		string savedSkin = CCDataManager.LoadSkinForPlayer(GetComponent<CCPlayer>().number);
		foreach (CCSkinData skin in CCSkinManager.Instance._Skins) {
			if (skin._Name == savedSkin) {
				skinData = skin;
			}
		}
	}

	public void SetSkin(CCSkinData skin) {
		skinData = skin;
		CCDataManager.SaveSkinForPlayer(GetComponent<CCPlayer>().number, skin._Name);
	}
}
