/*
 * Callback a CCLabelCounter gives each registered listener once its count-up reaches the target.
 */
using UnityEngine;

public interface CCCounterListener
{
	void CounterReady();
}
