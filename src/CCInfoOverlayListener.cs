/*
 * Hooks an info overlay calls around its opening and closing, on each listener registered with it.
 */
using UnityEngine;

public interface CCInfoOverlayListener
{
	void BeforeOpeningOverlay();
	void AfterOpeningOverlay();
	void BeforeClosingOverlay();
	void AfterClosingOverlay();
}
