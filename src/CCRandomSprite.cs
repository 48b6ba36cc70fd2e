using UnityEngine;

/// <summary>
/// Shows one of its sprites, picked at random on each ChangeSprite.
/// </summary>
public class CCRandomSprite : MonoBehaviour {
	public Sprite[] sprites;

	public void ChangeSprite() {
		if (sprites.Length > 0) {
			GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
		}
	}
}
