/*
 * Sorts a sprite by its marker's Y: screen height 1000 and marker Y 300 give order 700.
 */
using UnityEngine;

public class DiggerExtraSprite : MonoBehaviour {

    // --- Components ---
    public tk2dSprite sprite;
    public GameObject YSortMarker;

    private void Start() {
        UpdateSortingOrder();
    }

    public void UpdateSortingOrder() {
        sprite.SortingOrder = (int)(Helpers.ScreenExtents.height - YSortMarker.transform.GetPositionY());
    }
}
