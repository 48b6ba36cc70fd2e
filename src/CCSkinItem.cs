/*
 * One entry in the skin grid. At start it shows the skin's sprite, or a shared locked image plus a
 * count of collected against required diamonds. On selection it applies an unlocked skin to the
 * player at _PlayerIndex.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]

[RequireComponent(typeof(UI2DSprite))]

public class CCSkinItem : MonoBehaviour
{
	public UIDragScrollView _DragScrollView;
	public UICenterOnChild _CenterOnChild;
	public int _PlayerIndex;
	public CCSkinData _SkinData;
	public UILabel _Diamonds;

	public void Start()
	{
		if (_SkinData != null)
		{
			if (!_SkinData._Locked)
			{
				GetComponent<UI2DSprite>().sprite2D = _SkinData._Sprite;
				_Diamonds.enabled =false;
			}
			else
			{
				GetComponent<UI2DSprite>().sprite2D = CCSkinManager.Instance._LockedSkin;
				_Diamonds.enabled =true;
				int collectedDiamonds = CCLevelManagerData.GetCollectedDiamondCount();
				// D2 pads each number to two digits, so 7 of 15 reads "07/15" above "Diamonds".
				_Diamonds.text = string.Format("{0:D2}/{1:D2}\nDiamonds", collectedDiamonds, _SkinData._Diamonds);
			}
		}
	}

	public void SelectSkin()
	{
		if (!_SkinData._Locked)
		{
			CCGameManager gameManager = CCGameManager.GetInstance();
			if (gameManager.playerList.Count > _PlayerIndex)
			{
				gameManager.playerList[_PlayerIndex].playerSpine.SetSkin(_SkinData);
			}
		}
	}
}
