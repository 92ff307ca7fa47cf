/*
 * Shows one of three child objects for a button: up, down or disabled, each of which may be null.
 * It listens to the UI item's down event and to either its up or its release event, chosen by a
 * serialized flag, and swaps the up and down objects to match. The disabled property turns off the
 * collider and shows only the disabled object until it is cleared.
 */
using UnityEngine;

public class UpDownDisabledButton : tk2dUIBaseItemControl
{
    public GameObject upStateGO;
    public GameObject downStateGO;
    public GameObject disabledStateGO;

    public BoxCollider boxCollider;

    [SerializeField]
    private bool useOnReleaseInsteadOfOnUp;

    public bool UseOnReleaseInsteadOfOnUp { get { return useOnReleaseInsteadOfOnUp; } }

    private bool isDisabled;

    private bool isDown;

    private void Awake()
    {
        // Shows the up object at startup unless the button was already disabled.
        if (!isDisabled)
        {
            SetState();
        }
    }

    private void OnEnable()
    {
        // Does nothing when no UI item is assigned, and OnDisable applies the same check.
        if (uiItem)
        {
            uiItem.OnDown += ButtonDown;

            // On release fires ButtonUp through the release event; otherwise the up event is used.
            if (useOnReleaseInsteadOfOnUp)
            {
                uiItem.OnRelease += ButtonUp;
            }
            else
            {
                uiItem.OnUp += ButtonUp;

            }
        }
    }

    private void OnDisable()
    {
        if (uiItem)
        {
            uiItem.OnDown -= ButtonDown;

            if (useOnReleaseInsteadOfOnUp)
            {
                uiItem.OnRelease -= ButtonUp;
            }
            else
            {
                uiItem.OnUp -= ButtonUp;

            }

        }
    }

    private void ButtonUp()
    {
        isDown = false;
        SetState();
    }

    private void ButtonDown()
    {
        isDown = true;
        SetState();
    }

    private void SetState()
    {
        ChangeGameObjectActiveStateWithNullCheck(upStateGO, !isDown);
        ChangeGameObjectActiveStateWithNullCheck(downStateGO, isDown);
    }

    public bool disabled
    {
        get
        {
            return isDisabled;
        }
        set
        {
            // Acts only on a change, so setting the same value twice causes no extra work.
            if (isDisabled != value)
            {
                isDisabled = value;
                if (isDisabled)
                {
                    // Turning the collider off stops input, and only the disabled object stays
                    // visible.
                    boxCollider.enabled = false;
                    ChangeGameObjectActiveStateWithNullCheck(upStateGO, false);
                    ChangeGameObjectActiveStateWithNullCheck(downStateGO, false);
                    ChangeGameObjectActiveStateWithNullCheck(disabledStateGO, true);
                }
                else
                {
                    boxCollider.enabled = true;
                    ChangeGameObjectActiveStateWithNullCheck(disabledStateGO, false);
                    // Re-enabling restores the up or down object from the last recorded press
                    // state.
                    SetState();
                }
            }
        }
    }

    /// <summary>
    /// The flag is read in OnEnable and OnDisable, so a new value affects subscriptions from the
    /// next OnEnable onward.
    /// </summary>
    public void InternalSetUseOnReleaseInsteadOfOnUp(bool state)
    {
        useOnReleaseInsteadOfOnUp = state;
    }
}
