/*
 * Drives an info overlay through its Animator's "Open" and "Close" triggers and passes four
 * lifecycle notifications on to registered listeners. Listeners are kept in a list, so each one is
 * called in registration order. Registering the same listener twice makes it receive every
 * notification twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCInfoOverlay : MonoBehaviour
{

    public AudioClip paperSound;
    /// <summary>
    /// Remove drops only the first matching entry, so a listener registered twice must be
    /// unregistered twice.
    /// </summary>
    private List<CCInfoOverlayListener> overlayListenerList = new List<CCInfoOverlayListener>();

    public void RegisterListener(CCInfoOverlayListener listener)
    {
        overlayListenerList.Add(listener);
    }

    public void UnregisterListener(CCInfoOverlayListener listener)
    {
        overlayListenerList.Remove(listener);
    }

    public void Open()
    {
        GetComponent<Animator>().SetTrigger("Open");
    }

    public void Close()
    {
        GetComponent<Animator>().SetTrigger("Close");
    }

    public void PlayPaperSound()
    {
        SoundManager.PlaySFX(paperSound);
    }

    public void BeforeOpeningOverlay()
    {
        foreach(CCInfoOverlayListener listener in overlayListenerList) {
            listener.BeforeOpeningOverlay();
        }
    }

    public void AfterOpeningOverlay()
    {
        foreach(CCInfoOverlayListener listener in overlayListenerList) {
            listener.AfterOpeningOverlay();
        }
    }

    public void BeforeClosingOverlay()
    {
        foreach(CCInfoOverlayListener listener in overlayListenerList) {
            listener.BeforeClosingOverlay();
        }
    }

    public void AfterClosingOverlay()
    {
        foreach(CCInfoOverlayListener listener in overlayListenerList) {
            listener.AfterClosingOverlay();
        }
    }

}
