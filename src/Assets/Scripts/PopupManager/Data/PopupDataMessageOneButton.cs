/*
 * Popup data for the PopupMessageOneButton prefab. It carries a caller-supplied heading and
 * message string along with the transition type, so one prefab serves any message.
 */
using UnityEngine;

public class PopupDataMessageOneButton : PopupDataBase
{
    public string headingText;
    public string message;
    
    public PopupDataMessageOneButton(string headingText, string message, UiTransitionType transitionType) : base()
    {
        prefabName = "PopupMessageOneButton";
        this.headingText = headingText;
        this.message = message;
        this.transitionType = transitionType;
    }
}
