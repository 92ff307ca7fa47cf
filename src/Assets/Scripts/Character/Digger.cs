/*
 * Plays a Spine digger character. Awake registers a looping idle animation and gathers every
 * DiggerExtraSprite below it. Start begins the idle, and Init sets the sorting order and shows or
 * hides the id label.
 */
using UnityEngine;
using TMPro;

public class DiggerAnimationType {
    public const string Idle = "idle";
}

public class Digger : SpineCharacterBase {

    private static bool SHOW_ID_LABELS = false;

    // --- Components ---
    public TextMeshPro idLabel;

    // --- Other ---
    private DiggerExtraSprite[] mExtraSprites;
    private int mDiggerDefId;

    protected override void Awake() {
        base.Awake();

        AddAnimation(DiggerAnimationType.Idle, true, string.Empty);

        mExtraSprites = this.gameObject.GetComponentsInChildren<DiggerExtraSprite>();
    }

    private void Start() {
        PlayAnimation(DiggerAnimationType.Idle, false);
    }

    public void Init(int diggerDefId) {
        UpdateSortingOrder();

        // With SHOW_ID_LABELS false the label is hidden; when true it shows the def id at sorting
        // order 2000.
        if (SHOW_ID_LABELS) {
            idLabel.gameObject.SetActive(true);
            idLabel.text = diggerDefId.ToString();
            idLabel.sortingOrder = 2000;
        } else {
            idLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses mExtraSprites filled in Awake, so call it after Awake; each child recomputes its order
    /// from its own marker's Y.
    /// </summary>
    public void UpdateExtraSpritesSortingOrder() {
        for (int i = 0, iLen = mExtraSprites.Length; i < iLen; i++) {
            mExtraSprites[i].UpdateSortingOrder();
        }
    }
}
