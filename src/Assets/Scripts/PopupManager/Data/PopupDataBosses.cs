/*
 * Popup data that names the PopupBosses prefab and carries the boss definition plus the transition
 * type.
 */
using UnityEngine;

public class PopupDataBosses : PopupDataBase
{
    public DefBoss bossDef;

    public PopupDataBosses(DefBoss bossDef, UiTransitionType transitionType) : base()
    {
        prefabName = "PopupBosses";        
        this.transitionType = transitionType;
        
        this.bossDef = bossDef;
    }
}
