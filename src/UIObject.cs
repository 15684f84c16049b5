/*
 * Show activates the object and then runs the two show hooks in order. Hide runs the hide hook
 * while the object is still active, then deactivates it and raises HideEnd with the object.
 */
using System;
using UnityEngine;

/// <summary>
/// Base of every screen object that UIManager shows and hides.
/// </summary>
public class UIObject : MonoBehaviour
{
    public event Action<UIObject> HideEnd;

    public Animation Animation;
    public RectTransform MyRectTransform;

    public bool IsAnimating
    {
        get { return Animation != null && Animation.isPlaying; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void InvokeShowStart()
    {
    }

    protected virtual void InvokeShowEnd()
    {
    }

    protected virtual void InvokeHideEnd()
    {
    }

    public virtual void OnBackButton()
    {
        // The back button hides through UIManager, so an object that is already hidden is left as
        // it is.
        UIManager.Instance.Hide(this);
    }

    internal void Show()
    {
        gameObject.SetActive(true);
        InvokeShowStart();
        InvokeShowEnd();
    }

    internal void Hide()
    {
        InvokeHideEnd();
        gameObject.SetActive(false);
        if (HideEnd != null)
        {
            HideEnd(this);
        }
    }
}
