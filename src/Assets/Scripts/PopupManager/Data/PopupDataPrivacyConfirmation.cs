/*
 * Popup data that names the PopupPrivacyConfirmation prefab; it carries nothing besides a
 * transition type.
 */
using UnityEngine;

public class PopupDataPrivacyConfirmation : PopupDataBase
{
    public PopupDataPrivacyConfirmation(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupPrivacyConfirmation";        
        this.transitionType = transitionType;
    }
}
