using UnityEngine;

/// <summary>
/// One count and icon a key type, indexed by (int)CCKey.KeyType; shown only while held.
/// </summary>
public class CCItemGrid : MonoBehaviour
{
	public TMPro.TextMeshPro[] counts;
	public UISprite[] icons;

	public void UpdateItem(CCKey.KeyType keyType, int count) {
		int i = (int)keyType;
		counts[i].text = count.ToString();
		counts[i].enabled = count > 0;
		icons[i].enabled = count > 0;
	}

	public void ClearGrid() {
		for (int i = 0; i < counts.Length; i++) {
			UpdateItem((CCKey.KeyType)i, 0);
		}
	}
}
