/*
 * Wraps a Spine skeleton animation with a name-keyed table of loop and follow-up settings.
 * Animations must be registered with AddAnimation before PlayAnimation can select them. When an
 * animation completes, the completion callback plays its registered follow-up. UpdateSortingOrder
 * layers characters by the height of a marker object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpineAnimation {
    public bool loop;
    public string nextAnimationName;

    public SpineAnimation(bool loop, string nextAnimationName) {
        this.loop = loop;
        this.nextAnimationName = nextAnimationName;
    }
}

public class SpineCharacterBase : MonoBehaviour {
    public GameObject ySortMarker;

    protected Spine.Unity.SkeletonAnimation mSkeletonAnimation;
    protected Renderer mRenderer;

    private SpineAnimation mCurAnimation;
    private Dictionary<string, SpineAnimation> mAnimationsByName = new Dictionary<string, SpineAnimation>();

    protected string mCurAnimName = string.Empty;

    protected virtual void Awake() {
        mSkeletonAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
        mRenderer = mSkeletonAnimation.GetComponent<Renderer>();
    }

    public void AddAnimation(string animationName, bool loop, string nextAnimationName = "") {
        // Dictionary.Add throws if the name is already registered; an empty nextAnimationName
        // means nothing is chained after completion.
        mAnimationsByName.Add(animationName, new SpineAnimation(loop, nextAnimationName));
    }

    public void PlayAnimation(string animName, bool forceInstantSetup = false) {
        // Asking for the animation already playing does nothing, so it keeps its current time;
        // RestartAnimation rewinds it instead.
        if(!mCurAnimName.Equals(animName)) {
            mCurAnimName = animName;

            // Throws KeyNotFoundException for a name never passed to AddAnimation.
            mCurAnimation = mAnimationsByName[animName];
            mSkeletonAnimation.state.SetAnimation(0, animName, mCurAnimation.loop);
            if(forceInstantSetup) {
                mSkeletonAnimation.skeleton.SetToSetupPose();
            }
        }    
    }

    public void RestartAnimation() {
        // Rewinds track 0, the only track PlayAnimation sets.
        mSkeletonAnimation.state.GetCurrent(0).time = 0;
        mSkeletonAnimation.skeleton.SetToSetupPose();
    }

    public void UpdateSortingOrder() {
        // Lower markers get higher orders and draw in front; e.g. 600 minus a marker y of 200
        // gives 400, with the cast truncating fractions.
        mRenderer.sortingOrder = (int)(Helpers.ScreenExtentsHeight - ySortMarker.transform.GetPositionY());
    }

    protected virtual void AnimationCompleteCB(Spine.AnimationState state, int trackIndex, int loopCount) {
        // An animation registered with an empty next name plays nothing further when it completes.
        if(mCurAnimation.nextAnimationName != string.Empty) {
            PlayAnimation(mCurAnimation.nextAnimationName);
        }
    }
}
