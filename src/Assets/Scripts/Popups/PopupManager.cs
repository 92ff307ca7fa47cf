using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs popups in one mode at a time. Queue destroys each popup when the next shows. Stack hides
/// the one below and shows it again on dismiss. The mode returns to None when empty.
/// </summary>
public class PopupManager : PersistentSingleton<PopupManager>
{
    private const float POPUP_DARKNESS_OVERLAY_Z_POSITION = -6.0f;
    public const float POPUP_Z_POSITION = -6.5f;
    public const float TWEEN_TIME_SECONDS = 0.30f;
    private const Ease TRANSITION_EASE_TYPE = Ease.OutCubic;
    private const UiTransitionType DEFAULT_TRANSITION_TYPE = UiTransitionType.None;
    private static bool USE_OUTRO_TRANSITION_FOR_GROW = false;

    tk2dCamera mCamera;
    PopupBase mActivePopup;
    tk2dSlicedSprite mDarknessOverlay;
    List<PopupDataBase> mDataQueue;
    List<PopupBase> mPopupStack;

    // A given instance of the popup manager is either queueing or showing a stack of popups, this lets the manager know
    // how to deal with incoming requests to ensure when you call Show you get Show behaviour or Queue you get Queue behaviour.
    private enum PopupMode
    {
        None,       // No popup currently, you can start either Queue or Stack
        Queue,      // This instance is currently showing a queue based system
        Stack,      // This instance is currently showing a stack based system
    }
    PopupMode mPopupMode;
    private event Action mOnQueueEmptied;

    public override void Awake()
    {
        base.Awake();

        LocateObjects();

        mDataQueue = new List<PopupDataBase>();
        mPopupStack = new List<PopupBase>();
        mPopupMode = PopupMode.None;

        CreateDarknessOverlay();
    }

    virtual protected void LocateObjects()
    {
        // Currently we have a single camera for all things UI
        mCamera = tk2dCamera.Instance;
        if (mCamera == null)
        {
            Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
        }
    }

    private void CreateDarknessOverlay()
    {
        //Darkness Overlay
        var prefab = Resources.Load("PopupDarknessOverlay") as GameObject;
        var instance = GameObject.Instantiate(prefab);

		// Called while the instance is still a root object, because DontDestroyOnLoad only applies
		// to root GameObjects.
		DontDestroyOnLoad(instance);

        instance.transform.SetParent(transform);
        mDarknessOverlay = instance.GetComponent<tk2dSlicedSprite>();
        // 4 units larger than the screen and placed at -2,-2, so it overhangs each edge by 2. For
        // 1024x768 it is 1028x772.
        mDarknessOverlay.dimensions = new Vector2(Helpers.ScreenExtentsWidth + 4, Helpers.ScreenExtentsHeight + 4);
        mDarknessOverlay.SortingOrder = -5;
        mDarknessOverlay.transform.localPosition = new Vector3(-2f, -2f, POPUP_DARKNESS_OVERLAY_Z_POSITION);
        mDarknessOverlay.gameObject.SetActive(false);
    }

    public void SetOnQueueEmptiedCallback(Action onQueueEmptied)
    {   
        // Replaces any earlier callback. It fires only once, then ShowNextInQueue clears it.
        mOnQueueEmptied = onQueueEmptied;
    }

    public int queueLength { get { return mDataQueue.Count; } }

    /// <summary>
    /// Only stores data; nothing appears until ShowNextInQueue runs. Queue mode is set at once, so
    /// ShowPopupOnStack is refused until the queue drains. addToFront makes this the next popup.
    /// </summary>
    public void Enqueue(PopupDataBase popupData, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.8f, bool addToFront = false, float yOffset = 0.0f)
    {
        if (mPopupMode == PopupMode.Stack)
        {
            Debug.LogError("PopupManager.Enqueue popup of type {0} but currently set to Stack mode", popupData.GetType().Name);
            return;
        }

        popupData.yOffset = yOffset;
        mPopupMode = PopupMode.Queue;
        popupData.ShowDarknessOverlay = showDarknessOverlay;
        popupData.DarknessOverlayAlpha = darknessOverlayAlpha;

        if (addToFront)
        {
            mDataQueue.Insert(0, popupData);
        }
        else
        {
            mDataQueue.Add( popupData );
        }
    }

    /// <summary>
    /// Returns null and shows nothing while in Queue mode, so callers must handle null.
    /// </summary>
    public T ShowPopupOnStack<T>(PopupDataBase popupData, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.8f, float yOffset = 0.0f) where T : PopupBase
    {
        if (mPopupMode == PopupMode.Queue)
        {
            Debug.LogError("PopupManager.ShowPopup popup of type {0} but currently set to Queue mode", popupData.GetType().Name);
            return null;
        }

        popupData.yOffset = yOffset;
        mPopupMode = PopupMode.Stack;
        // Find the prefab for this popup, instantiate it and set it's data
        var popup = GuiBase.Create<T>(popupData);
        ShowPopup(popup, showDarknessOverlay, darknessOverlayAlpha);

        return popup;
    }

    private void ShowPopup( PopupBase popup, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.8f )
    {
        popup.gameObject.SetActive( true );

        if (mPopupMode == PopupMode.Stack)
        {
            // In Stack mode the active popup is always the last entry of mPopupStack.
            mPopupStack.Add(popup);

            // Hide the popup below
            if (mActivePopup != null)
            {
                // Hidden rather than destroyed so DismissPopup can show it again.
                mActivePopup.SetActive(false);
            }
        }
        else if (mPopupMode == PopupMode.Queue)
        {
            // Destroy the popup below - there's no going back in this mode, you have to go through all the queued popups each time
            if (mActivePopup)
            {
                // The previous popup is destroyed at once, with no outro transition.
                Destroy(mActivePopup.gameObject);
                mActivePopup = null;
            }
        }
        else
        {
            // We shouldn't be showing a popup when we're in Mode None
            return;
        }

        // The overlay is only switched on here. A popup asking for none leaves an already visible
        // overlay as it is.
        if (showDarknessOverlay)
        {
            mDarknessOverlay.SetAlpha(darknessOverlayAlpha);
            mDarknessOverlay.gameObject.SetActive(true);
        }
        
        mActivePopup = popup;
		IntroTransition(popup);
    }

    public void DismissPopup()
    {
        // When in stack mode we dismiss the popup at the top of the stack. When we're back at the bottom of the stack and sent
        // another dismiss request we have an empty stack and no active popup and so we ignore it
        if (mPopupMode == PopupMode.Stack)
        {
            if (mActivePopup != null)
            {
                // Removes the active popup, which is the top of the stack.
                mPopupStack.RemoveAt(mPopupStack.Count - 1);

                OutroTransition(mActivePopup);

                if (mPopupStack.Count > 0)
                {
                    // Set as active the popup below current one in the stack
                    mActivePopup = mPopupStack[mPopupStack.Count - 1];
                    mActivePopup.SetActive(true);
                }
                else
                {
                    // The overlay is hidden only once the whole stack is dismissed.
                    if (mDarknessOverlay.gameObject.activeInHierarchy)
                    {
                        mDarknessOverlay.gameObject.SetActive(false);
                    }

                    mActivePopup = null;
                    mPopupMode = PopupMode.None;
                }
            }
        }
        else if (mPopupMode == PopupMode.Queue)
        {
            // In a queue system by design you always need 1 popup active, only one popup can be shown at any one time and once dismissed
            // a new one must be shown. If the mQueue doesn't contain any more popups then the queue is terminated
            if (mDarknessOverlay.gameObject.activeInHierarchy)
            {
                mDarknessOverlay.gameObject.SetActive(false);
            }

            if (mActivePopup != null)
            {
                OutroTransition(mActivePopup);
                mActivePopup = null;
            }

            // With an empty queue this sets mode None and fires the queue-emptied callback.
            ShowNextInQueue();
        }
    }

    private UiTransitionType GetTransitionType(PopupBase popup)
    {
        if (popup.popupData.transitionType == UiTransitionType.UseDefault)
            return DEFAULT_TRANSITION_TYPE;

        return popup.popupData.transitionType;
    }

    private void IntroTransition(PopupBase popup)
    {
        float startX = ((Helpers.ScreenExtentsWidth - popup.popupWidth) / 2);
        // Centres a popup whose origin is its top-left corner. Screen 1024x768 with popup 400x300
        // gives x 312 and y 534 + yOffset.
        float newY = Helpers.ScreenExtentsHeight - ((Helpers.ScreenExtentsHeight - popup.popupHeight) / 2) + popup.popupData.yOffset;

        switch (GetTransitionType(popup))
        {
            case UiTransitionType.None:
        {
                popup.transform.position = new Vector3(startX, newY, POPUP_Z_POSITION);
                break;
        }
            case UiTransitionType.SlideRightToLeft:
        {
                popup.transform.position = new Vector3(startX + Helpers.ScreenExtentsWidth, newY, POPUP_Z_POSITION);
                popup.transform.DOMoveX(startX, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE);
                break;
        }
            case UiTransitionType.SlideLeftToRight:
        {
                popup.transform.position = new Vector3(startX - Helpers.ScreenExtentsWidth, newY, POPUP_Z_POSITION);
                popup.transform.DOMoveX(startX, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE);
                break;
        }
            case UiTransitionType.Grow:
        {
                // Starts at the popup's centre with scale 0.001 rather than 0. Both tweens share
                // duration and ease, so the centre stays fixed while it grows.
                popup.transform.position = new Vector3(startX + (popup.popupWidth * 0.5f), newY - (popup.popupHeight * 0.5f), POPUP_Z_POSITION);
                popup.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
                popup.transform.DOScale(Vector3.one, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE);
                popup.transform.DOMove(new Vector3(startX, newY, POPUP_Z_POSITION), TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE);
                break;
        }
        }
    }

    private void OutroTransition(PopupBase popup)
    {
        float endX = ((Helpers.ScreenExtentsWidth - popup.popupWidth) / 2);
        // Unlike the intro, yOffset is not added here, so the Grow outro shrinks toward the
        // unshifted centre.
        float newY = Helpers.ScreenExtentsHeight - ((Helpers.ScreenExtentsHeight - popup.popupHeight) / 2);

        switch (GetTransitionType(popup))
        {
            case UiTransitionType.None:
            {
                    DestroyPopup(popup);
                    break;
            }
            case UiTransitionType.SlideRightToLeft:
            {
                    // Slides the origin to x = -screen width, which is fully off-screen when the
                    // popup is no wider than the screen, then destroys it.
                    popup.transform.DOMoveX(-Helpers.ScreenExtentsWidth, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE).OnComplete(() => { DestroyPopup(popup); });
                    break;
            }
            case UiTransitionType.SlideLeftToRight:
            {
                    popup.transform.DOMoveX(Helpers.ScreenExtentsWidth, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE).OnComplete(() => { DestroyPopup(popup); });
                    break;
            }
            case UiTransitionType.Grow:
            {
                    // This doesn't work when using the BouncyMessageBox over the League log popup so we're skipping the outro grow transition

                    if (USE_OUTRO_TRANSITION_FOR_GROW)
                    {
                        var endScale = new Vector3(0.001f, 0.001f, 0.001f);
                        var endPos = new Vector3(endX + (popup.popupWidth * 0.5f), newY - (popup.popupHeight * 0.5f), POPUP_Z_POSITION);

                        popup.transform.DOScale(endScale, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE).OnComplete(() => { DestroyPopup(popup); });
                        popup.transform.DOMove(endPos, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE);
                    }
                    else
                    {
                        DestroyPopup(popup);
                    }

                    break;
            }
        }
    }

    private void DestroyPopup(PopupBase popup)
    {
        Destroy(popup.gameObject);
    }

    public void ShowNextInQueue()
    {
        if (mDataQueue.Count > 0)
        {
            PopupDataBase popupData = mDataQueue[0];
            // Removed before creating the popup, so the queue holds only popups not yet shown.
            mDataQueue.RemoveAt(0);
            var popup = GuiBase.Create<PopupBase>(popupData);
            ShowPopup(popup, popupData.ShowDarknessOverlay, popupData.DarknessOverlayAlpha);
        }
        else
        {
            mPopupMode = PopupMode.None;

            // If we have a queue callback then call it here!
            if (mOnQueueEmptied != null)
            {
                // The callback is cleared after it runs, so a callback set from inside it is lost.
                mOnQueueEmptied();
                mOnQueueEmptied = null;
            }
        }
    }

    public bool isPopupShowing
    {
        get
        {
            return mActivePopup != null;
        }
    }
}
