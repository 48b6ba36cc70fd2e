/*
 * Per-player skin picker. When enabled with a player at playerIndex, it fills a scroll grid with
 * one CCSkinItem per skin after a short delay and centres the view on the skin saved for that
 * player. Up and down on that player's device step currentActiveSkin through the grid and
 * re-centre the view, and Action4 closes the mission overlay. Without a player, the scroll view is
 * disabled and a placeholder sprite is shown.
 */
using UnityEngine;

public class CCSkinSelect : MonoBehaviour 
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public int playerIndex;
	private CCPlayer player;
	public CCSkinItem skinItem;
	public UI2DSprite placeHolderSkin;
	private bool gridFilled;
	private int currentActiveSkin;

	private void OnEnable()
	{
		// Reset until the grid is filled. Later enables keep the skin the view still shows.
		if (!gridFilled)
		{
			currentActiveSkin = 0;
		}
		if (CCGameManager.GetInstance().playerList.Count <= playerIndex)
		{
			this.scrollView.enabled = false;
			this.placeHolderSkin.enabled = true;
		}
		else
		{
			player = CCGameManager.GetInstance().playerList[playerIndex];
			this.scrollView.enabled = true;
			this.placeHolderSkin.enabled = false;
			if (!gridFilled)
			{
				// Invoke looks the method up by name, so renaming FillGrid breaks this delayed
				// call.
				Invoke("FillGrid", 0.1f);
			}
		}
	}

	public void FillGrid()
	{
		Debug.Log("FillGrid");
		string playerSkinName = CCDataManager.LoadSkinForPlayer(playerIndex);
		Transform selectedSkinTransform = null;
		CCSkinData[] skins = CCSkinManager.Instance._Skins;
		grid.enabled = true;
		if (skins != null)
		{
			for(int i= 0; i < skins.Length; i++)
			{
				CCSkinData skinData = skins[i];
				GameObject item = NGUITools.AddChild(grid.gameObject, skinItem.gameObject);
				CCSkinItem newSkinItem = item.GetComponent<CCSkinItem>();
				newSkinItem._PlayerIndex = playerIndex;
				newSkinItem._CenterOnChild = grid.GetComponent<UICenterOnChild>();
				newSkinItem._SkinData = skinData;
				// If no skin matches the saved name, currentActiveSkin keeps its earlier value and
				// the view is not centred.
				if (playerSkinName == skinData._Name)
				{
					selectedSkinTransform = item.transform;
					this.currentActiveSkin = i;
					Debug.Log("this.currentActiveSkin:::"+this.currentActiveSkin);
				}
			}
		}
		grid.Reposition();
		gridFilled = true;
		if (selectedSkinTransform != null)
		{
			scrollView.centerOnChild.CenterOn(selectedSkinTransform);
		}
	}


	public void ChangeSkin(bool next)
	{
		CCSkinData[] skins = CCSkinManager.Instance._Skins;
		if (next)
		{
			// The index stays within the skin range: with 4 skins, next at index 3 stays at 3 and
			// only re-centres.
			if (this.currentActiveSkin+1 < skins.Length)
			{
				this.currentActiveSkin++;
			}
		}
		else
		{
			if (this.currentActiveSkin > 0)
			{
				this.currentActiveSkin--;
			}
		}
		Transform child = this.grid.GetChild(this.currentActiveSkin);
		if (child != null)
		{
			scrollView.centerOnChild.CenterOn(child);
		}
	}

	public void Update()
	{
		if (this.player != null)
		{
			float leftStickX = System.Math.Abs(this.player.inputDevice.LeftStickX);
			// Up and down presses are ignored while the stick is pushed more than halfway
			// sideways.
			if (leftStickX < 0.5f)
			{
				if (this.player.inputDevice.Direction.Up.WasPressed)
				{
					ChangeSkin(false);
				}
				if (this.player.inputDevice.Direction.Down.WasPressed)
				{
					ChangeSkin(true);
				}
				if (this.player.inputDevice.Action4.WasPressed)
				{
					CCGuiManager.GetInstance().CloseMissionOverlay();
				}
			}
		}
	}
}
