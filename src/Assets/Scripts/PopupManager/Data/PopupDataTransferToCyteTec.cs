/*
 * Popup data that names the PopupTransferToCyteTec prefab; it carries nothing besides the
 * transition type.
 */
using UnityEngine;

public class PopupDataTransferToCyteTec : PopupDataBase
{        
    public PopupDataTransferToCyteTec(UiTransitionType transitionType) : base()
    {
        prefabName = "PopupTransferToCyteTec";        
        this.transitionType = transitionType;
    }
}
