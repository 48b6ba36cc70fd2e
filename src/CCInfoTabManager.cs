/*
 * At start, builds a row of tabs with one tab per CCInfoFullTab entry, and keeps one tab's content
 * panel visible at a time. A tab can be chosen by a click through CCInfoTab.OpenTab, by the
 * OpenOverlayWith methods, or by gamepad bumpers and triggers read in Update. Every route ends in
 * SelectTab, which keeps currentTab in step. The overlay itself is opened and closed through the
 * shared CCInfoOverlay.
 */
using UnityEngine;

[System.Serializable]
public class CCInfoFullTab
{

    public string tabText;
    public UIPanel tabContent;
    [HideInInspector]
    public CCInfoTab tab;

}

public class CCInfoTabManager : MonoBehaviour
{

    public CCInfoOverlay infoOverlay;
    public UIGrid tabItemGrid;
    public GameObject tabItemPrefab;
    public CCInfoFullTab[] fullTab;
    public bool closeOnEscOrBack;

    /// <summary>
    /// The selected tab, whether chosen by gamepad, click or OpenOverlayWithTab.
    /// </summary>
    private int currentTab;

    private void Start()
    {
        this.currentTab = 0;

        //Instantiate GameObject to create all available tabs
        for(int i = 0; i < fullTab.Length; i++) {
            // Each tab gets its array index as its ID, so a tab ID and its fullTab index can be
            // used interchangeably.
            fullTab[i].tab = NGUITools.AddChild(tabItemGrid.gameObject, tabItemPrefab).GetComponent<CCInfoTab>();
            fullTab[i].tab.SetTabText(fullTab[i].tabText);
            fullTab[i].tab.tabID = i;
        }

        tabItemGrid.Reposition();
    }

    private void UnselectedAllTabs()
    {
        for(int i = 0; i < fullTab.Length; i++) {
            fullTab[i].tab.SetUnselected();
            fullTab[i].tabContent.gameObject.SetActive(false);
        }
    }

    public void SelectTab(int tabID)
    {
        // Hiding every panel first means only the chosen panel is active afterwards.
        this.UnselectedAllTabs();
        // An ID past the end falls back to tab 0: with three tabs, SelectTab(5) logs an error and
        // shows the first tab.
        if(tabID < this.fullTab.Length) {
            this.currentTab = tabID;
            fullTab[tabID].tab.SetSelected();
            fullTab[tabID].tabContent.gameObject.SetActive(true);
        } else {
            Debug.LogError("Tab with the ID " + tabID + " not exists. Tab 0 will be selected.");
            this.currentTab = 0;
            fullTab[0].tab.SetSelected();
            fullTab[0].tabContent.gameObject.SetActive(true);
        }
    }

    public void EnableTabs()
    {
        foreach(CCInfoFullTab fT in this.fullTab) {
            fT.tab.SetEnabled();
        }
    }

    public void DisableTabs()
    {
        foreach(CCInfoFullTab fT in this.fullTab) {
            fT.tab.SetDisabled();
        }
    }


    public void OpenOverlayWithFirstTab()
    {
        this.OpenOverlayWithTab(0);
    }

    public void OpenOverlayWithSecondTab()
    {
        this.OpenOverlayWithTab(1);
    }

    public void OpenOverlayWithTab(int tabID)
    {
        this.SelectTab(tabID);
        this.infoOverlay.Open();
    }

    public void CloseOverlay()
    {
        this.infoOverlay.Close();
    }

    public void Update()
    {
        if((InControl.InputManager.ActiveDevice.RightTrigger.WasPressed || InControl.InputManager.ActiveDevice.RightBumper.WasPressed)) {
            // The move is skipped when the neighbouring tab's collider is off, so DisableTabs also
            // blocks gamepad navigation. On the last tab, a right press does nothing.
            if(this.currentTab + 1 < this.fullTab.Length && this.fullTab[this.currentTab + 1].tab.GetComponent<BoxCollider2D>().enabled) {
                this.currentTab++;
                this.SelectTab(this.currentTab);
            }
        }
        if((InControl.InputManager.ActiveDevice.LeftTrigger.WasPressed || InControl.InputManager.ActiveDevice.LeftBumper.WasPressed)) {
            if(this.currentTab > 0 && this.fullTab[this.currentTab - 1].tab.GetComponent<BoxCollider2D>().enabled) {
                this.currentTab--;
                this.SelectTab(this.currentTab);
            }
        }
    }

}
