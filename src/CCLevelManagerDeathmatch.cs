/*
 * On Start, clones the customMapItem object under this one for each entry in maps, passes each
 * clone its data, then has the required UIGrid lay the clones out.
 */
using UnityEngine;

[RequireComponent (typeof(UIGrid))]
public class CCLevelManagerDeathmatch : MonoBehaviour
{
  public CCCustomMapItem customMapItem;
  public CCCustomMapItemData[] maps;

  void Start ()
  {
                for (int i = 0; i < maps.Length; i++) {
                        GameObject mapItem = NGUITools.AddChild (gameObject, customMapItem.gameObject);
                        CCCustomMapItem customItem = mapItem.GetComponent<CCCustomMapItem> ();
                        if (customItem != null) {
                                customItem.SetData (maps [i]);
                        }
                }

                //Align
    GetComponent<UIGrid> ().Reposition ();
        }

}
