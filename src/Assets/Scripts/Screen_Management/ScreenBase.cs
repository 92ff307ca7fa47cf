using UnityEngine;

// Base class for a 'Screen' in the UI, screens define all possible states that are directly related to one another, for example
// subclasses might be Main Menu screen, League Table screen, Options screen etc.
public class ScreenBase : MonoBehaviour
{
    // helper string so that we can sensibly name all the gameobjects in the hierarchy
    [HideInInspector]
    public string screenTypeName;

    virtual protected void Start()
    {
    }
}
