/*
 * One selectable tab button. It swaps its sprite between selected and unselected artwork and
 * toggles its collider and button state to allow or block clicks. On click it asks the nearest
 * CCInfoTabManager above it to select it by ID.
 */
using UnityEngine;
using TMPro;

public class CCInfoTab : MonoBehaviour
{

    public Sprite tabSelected;
    public Sprite tabUnselected;

    public TextMeshPro tabLabel;

    [HideInInspector]
    public int tabID;

    public void SetSelected()
    {
        this.GetComponent<UISprite>().spriteName = this.tabSelected.name;
        this.GetComponent<UIButton>().normalSprite = this.tabSelected.name;
    }

    public void SetUnselected()
    {
        this.GetComponent<UISprite>().spriteName = this.tabUnselected.name;
        this.GetComponent<UIButton>().normalSprite = this.tabUnselected.name;
    }

    public void SetEnabled()
    {
        this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        this.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, false);
    }

    public void SetDisabled()
    {
        this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        this.gameObject.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, false);
    }

    public void SetTabText(string text)
    {
        this.tabLabel.text = text;
    }

    public void OpenTab()
    {
        this.gameObject.GetComponentInParent<CCInfoTabManager>().SelectTab(this.tabID);
    }

}
