/*
 * Serializable record holding one custom map entry's title, subtitle and file.
 */
using UnityEngine;

[System.Serializable]
public class CCCustomMapItemData {
  public string Title;
  public string Subtitle;
  public string File;
}
