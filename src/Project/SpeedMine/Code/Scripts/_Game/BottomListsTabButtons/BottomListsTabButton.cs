/*
 * Hides the tab's notifier at start, then calls UpdateUi once a second and on every toggle. The
 * base UpdateUi only hides a showing notifier once its tab is selected. Showing it is left to
 * overrides, which must keep mNotifierCurrentlyActive in step. The toggle handler is attached
 * while the button is enabled, so Awake must find a tk2dUIToggleButton on the same object.
 */
using UnityEngine;

// Base of the bottom list tab buttons: a "!" notifier on the tab, refreshed once a second and when the tab is toggled
public class BottomListsTabButton : MonoBehaviour
{
    private const float SECONDS_BETWEEN_UI_UPDATES = 1f;

    public GameObject notifierGameObject;
    public TMPro.TextMeshPro notifierValueLabel;

    protected bool mNotifierCurrentlyActive;

    private tk2dUIToggleButton mToggleButton;
    private float mCurTimeS;

    protected virtual void Awake()
    {
        mToggleButton = GetComponent<tk2dUIToggleButton>();
    }

    protected virtual void Start()
    {
        notifierGameObject.SetActive(false);
        mNotifierCurrentlyActive = false;

        UpdateUi();
    }

    protected virtual void OnEnable()
    {
        mToggleButton.OnToggle += TabToggled;
    }

    protected virtual void OnDisable()
    {
        mToggleButton.OnToggle -= TabToggled;
    }

    private void Update()
    {
        mCurTimeS += Time.deltaTime;

        if (mCurTimeS >= SECONDS_BETWEEN_UI_UPDATES)
        {
            // Resets to zero instead of subtracting one second, so a long frame causes no catch-up
            // updates.
            mCurTimeS = 0;

            UpdateUi();
        }
    }

    protected virtual void UpdateUi()
    {
        if (isActiveTab && mNotifierCurrentlyActive)
        {
            notifierGameObject.SetActive(false);
            mNotifierCurrentlyActive = false;
        }
    }

    protected virtual void TabToggled(tk2dUIToggleButton theToggleButton)
    {
        UpdateUi();
    }

    protected bool isActiveTab
    {
        get { return mToggleButton.IsOn; }
    }
}
