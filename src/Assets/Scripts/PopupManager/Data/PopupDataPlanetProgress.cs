/*
 * Popup data that names the PopupPlanetProgress prefab and carries the planet definition it is
 * about, plus the transition type.
 */
using UnityEngine;

public class PopupDataPlanetProgress : PopupDataBase
{
    public DefPlanet planetDef;
    
    public PopupDataPlanetProgress(DefPlanet planetDef, UiTransitionType transitionType) : base()
    {
        prefabName = "PopupPlanetProgress";
        this.planetDef = planetDef;
        this.transitionType = transitionType;
    }
}
