/*
 * Drives the hero's Spine animations through the base class. Awake registers idle, dig and sleep,
 * with Idle named as dig's follow-up. Start plays idle if nothing has played yet. A dig requested
 * while digging restarts the current animation instead of starting it again. HeroAnimationType
 * holds the animation names. The child DiggerExtraSprite parts are found once in Awake and
 * re-sorted on request.
 */
using UnityEngine;

public class HeroAnimationType {
    public const string Idle = "idle";
    public const string Dig = "dig";
    public const string Sleep = "sleep";
}

// The prospector standing on the dirt: digs on every tap, falls asleep when the player stops tapping
public class Hero : SpineCharacterBase {

    // --- Other ---
    private DiggerExtraSprite[] mExtraSprites;

    protected override void Awake() {
        base.Awake();

        AddAnimation(HeroAnimationType.Idle, true, string.Empty);
        AddAnimation(HeroAnimationType.Dig, false, HeroAnimationType.Idle);
        AddAnimation(HeroAnimationType.Sleep, true, string.Empty);

        mExtraSprites = this.gameObject.GetComponentsInChildren<DiggerExtraSprite>();
    }

    private void Start() {
        mSkeletonAnimation.state.Complete += AnimationCompleteCB;

        if (mCurAnimName == string.Empty) {
            PlayAnimation(HeroAnimationType.Idle, false);
        }

        UpdateSortingOrder();
    }

    public void PlayDigAnimation() {
        if (mCurAnimName == HeroAnimationType.Dig) {
            RestartAnimation();
        } else {
            PlayAnimation(HeroAnimationType.Dig, true);
        }
    }

    public void PlaySleepAnimation() {
        PlayAnimation(HeroAnimationType.Sleep, true);
    }

    public void UpdateExtraSpritesSortingOrder() {
        for (int i = 0, iLen = mExtraSprites.Length; i < iLen; i++) {
            mExtraSprites[i].UpdateSortingOrder();
        }
    }
}
