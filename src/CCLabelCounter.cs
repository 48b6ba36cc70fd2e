/*
 * Update advances a count-up each frame once CountUpLabel starts it; SetDefault stops it and shows
 * 0 without telling any listener.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counts its label up from 0 to a value over countTime seconds, then tells each listener once.
/// </summary>
public class CCLabelCounter : MonoBehaviour
{
	public TMPro.TextMeshPro label;
	public float countTime = 1f;

	private List<CCCounterListener> listeners = new List<CCCounterListener>();
	private int targetValue;
	private float elapsed;
	private bool counting;

	public void RegisterListener(CCCounterListener listener) {
		listeners.Add(listener);
	}

	public void SetDefault() {
		counting = false;
		label.text = "0";
	}

	public void CountUpLabel(int value) {
		targetValue = value;
		elapsed = 0f;
		counting = true;
	}

	void Update() {
		if (!counting) {
			return;
		}
		elapsed += Time.deltaTime;
		// The fraction of countTime gone by, clamped so the label never passes the target; for
		// example, value 200 with countTime 1 shows 50 after 0.25 seconds.
		float part = Mathf.Clamp(elapsed / countTime, 0f, 1f);
		label.text = ((int)(targetValue * part)).ToString();
		// Counting stops in the frame the fraction reaches 1, so listeners hear once for each
		// CountUpLabel.
		if (part >= 1f) {
			counting = false;
			foreach (CCCounterListener listener in listeners) {
				listener.CounterReady();
			}
		}
	}
}
