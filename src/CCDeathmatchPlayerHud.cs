/*
 * Each frame, binds this HUD slot to the player whose number equals playerIndex, then shows that
 * player's avatar and kill count, or hides both when no player is bound.
 */
using UnityEngine;
using TMPro;


public class CCDeathmatchPlayerHud : MonoBehaviour
{
  public UI2DSprite avatar;

  public TextMeshPro kills;

  public int playerIndex = 0;

  public CCPlayer player;

  private int players = 0;
  
  // Update is called once per frame
  void Update ()
  {
    
    int count = CCGameManager.GetInstance().playerList.Count;

    // Rescans only when the list size changes, so a swap that keeps the count leaves the old
    // binding.
    if (count != players) {
      CCGameManager.GetInstance().playerList.ForEach ((p) => {
        Debug.Log ( p.number + "==" + playerIndex);
        if (p.number == playerIndex) {
          player = p;
        }
      });
      players = count;
    }
    
    // Hide player profile picture and text if no player in this position
    if (player != null) {
      avatar.enabled = true;
      kills.enabled = true;
      // The renderer is toggled alongside the component so the text mesh itself appears or
      // disappears.
      kills.GetComponent<MeshRenderer>().enabled = true;

      avatar.sprite2D = player.playerSpine.skinData._HudAvatar;
      avatar.MakePixelPerfect();
      kills.text = player.kills.ToString();
    } else {
      avatar.enabled = false;
      kills.enabled = false;
      kills.GetComponent<MeshRenderer>().enabled = false;
    }
  }
}
