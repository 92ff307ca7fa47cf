/*
 * Runs a pooled earthworm that pops out of the ground, idles, and goes back down. OnEnable plays
 * Appear and makes it clickable. When Appear completes, the idle timer starts, and Update plays
 * Disappear after five seconds. A click plays Disappear at once and, 0.1 s later, spawns diamonds
 * or coins plus a possible ruby or moonstone. When Disappear completes the worm is recycled, so
 * the same object cycles through OnEnable again.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class EarthwormAnimationType {
    public const string Appear = "appear";
    public const string Disappear = "disappear";
    public const string Idle = "idle";
}

public class Earthworm : SpineCharacterBase {
    private const float SECONDS_TO_WAIT_BEFORE_GOING_BACK_INTO_GROUND = 5f;
    private const int MOONSTONE_DROP_CHANCE = 33; // 33% is 1/3

    // --- Components ---
    public tk2dUIItem uiItem;
    public tk2dSprite fingerPointerSprite;

    // --- State ---
    private float mCurTimeS;
    /// <summary>
    /// True only between the end of Appear and the start of Disappear; Update counts time only
    /// while it is set.
    /// </summary>
    private bool mIdleTimerRunning;
    private bool mClickable;
    private float mFingerStartY;
    private Tween mFingerTween;
    private bool mDropDiamonds;
    /// <summary>
    /// Start runs once per object, but the flag still keeps the skin from being set more than once.
    /// </summary>
    private bool mSkinHasBeenSet;

    private void OnEnable() {
        // Subscribes on each enable and unsubscribes in OnDisable, so a recycled worm never holds
        // two click handlers.
        uiItem.OnClick += HandleClick;
        UpdateSortingOrder();
        PlayAnimation(EarthwormAnimationType.Appear, false);
        mClickable = true;
    }

    private void OnDisable() {
        uiItem.OnClick -= HandleClick;
    }

    private void HandleClick() {
        if (!mClickable) {
            return;
        }

        // Hides the tutorial finger right away instead of leaving it bobbing while the worm
        // leaves.
        KillFingerTween();

        SoundEffect.Play("squish_earthworm");

        // Drops are deferred 0.1 s and read this.transform.localPosition at that moment, not at
        // click time.
        Singleton<ClickGame>.Instance.CallActionDelayed(() => {
            if (mDropDiamonds) {
                double numDiamonds = Singleton<ClickGame>.Instance.player.ReadStat(PlayerStatType.EarthwormDiamondDropNumDiamonds);
                // Caps the diamond count, so a stat of 8 spawns 5.
                if (numDiamonds > 5) {
                    numDiamonds = 5;
                }
                Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND, numDiamonds, this.transform.localPosition, true);
                Singleton<PlayerDataManager>.Instance.IncrementNumEarthwormsDroppedDiamonds();
            } else {
                // Coins are 1.5 times the layer's base money, rounded, with at least one: a value
                // of 0.2 gives Round(0.3) = 0, which is raised to 1.
                double numCoins = Math.Round(Singleton<ClickGame>.Instance.dirtLayerLogic.moneyRawValueNoObsidianOrFinalLayerInAreaMultipliers * 1.5);
                if (numCoins < 1) {
                    numCoins = 1;
                }
                Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.COIN, numCoins, this.transform.localPosition, true);
            }

            // Handle ruby drops only if allowed (currently not in boss areas)
            if (Singleton<ClickGame>.Instance.bossManager.allowRubies && Helpers.ChanceRoll(Singleton<ClickGame>.Instance.player.ReadStat(PlayerStatType.EarthwormRubyDropPercentChance) / 100.0)) {
                // The percent stat is divided by 100 before the roll, so a stat of 10 passes 0.1.
                double numRubies = Singleton<ClickGame>.Instance.player.ReadStat(PlayerStatType.RubyDropNumRubies);
                Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.RUBY, numRubies, this.transform.localPosition, true);

                // Only allow moonstones if not a ruby
            } else if (Singleton<PlayerDataManager>.Instance.activePlanetDef.dropsMoonstones && Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_LUNAR_STORE) && Helpers.ChanceRoll(MOONSTONE_DROP_CHANCE)) {
                double numMoonstones = Singleton<ClickGame>.Instance.player.ReadStat(PlayerStatType.MoonstoneDropNumMoonstones);
                Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.MOONSTONE, numMoonstones, this.transform.localPosition, true);
            }
        }, 0.1f);

        PlayAnimation(EarthwormAnimationType.Disappear, false);

        // Stops the idle timer so Update does not play Disappear a second time.
        mIdleTimerRunning = false;
        mClickable = false;

        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.EARTHWORMS_CLICKED, 1);
    }

    protected override void Awake() {
        base.Awake();

        AddAnimation(EarthwormAnimationType.Appear, false, string.Empty);
        AddAnimation(EarthwormAnimationType.Idle, true, string.Empty);
        AddAnimation(EarthwormAnimationType.Disappear, false, string.Empty);
    }

    private void Start() {
        mSkeletonAnimation.state.Complete += AnimationCompleteCB;

        if (!mSkinHasBeenSet) {
            // Planet def id 1 uses the "moon" skin; every other planet uses "normal".
            if (Singleton<PlayerDataManager>.Instance.activePlanetDef.defId == 1) {
                mSkeletonAnimation.skeleton.SetSkin("moon");
            } else {
                mSkeletonAnimation.skeleton.SetSkin("normal");
            }
            mSkinHasBeenSet = true;
        }
    }

    /// <summary>
    /// Appear flows into Idle and starts the five-second countdown. Disappear cleans up the finger
    /// and returns the object to the pool, so no code should touch it afterwards.
    /// </summary>
    protected override void AnimationCompleteCB(Spine.AnimationState state, int trackIndex, int loopCount) {
        switch (mCurAnimName) {
            case EarthwormAnimationType.Appear:
                mIdleTimerRunning = true;
                mCurTimeS = 0;
                PlayAnimation(EarthwormAnimationType.Idle, false);
                break;
            case EarthwormAnimationType.Disappear:
                KillFingerTween();
                this.Recycle();
                break;
        }
    }

    private void Update() {
        if (!mIdleTimerRunning) {
            return;
        }

        mCurTimeS += Time.deltaTime;

        // Reaching the timeout plays the same Disappear as a click but gives no drops.
        if (mCurTimeS >= SECONDS_TO_WAIT_BEFORE_GOING_BACK_INTO_GROUND) {
            PlayAnimation(EarthwormAnimationType.Disappear, false);
            mIdleTimerRunning = false;
        }
    }

    public void ShowTutorial(bool showTutorial) {
        if (showTutorial) {
            fingerPointerSprite.gameObject.SetActive(true);
            mFingerStartY = fingerPointerSprite.transform.localPosition.y;
            // Moves the finger 12 units down and back at 0.4 s per leg for 24 legs after a 0.3 s
            // delay, about 9.9 s in all.
            mFingerTween = fingerPointerSprite.transform.DOLocalMoveY(mFingerStartY - 12, 0.4f).SetLoops(24, LoopType.Yoyo).SetDelay(0.3f);
        } else {
            fingerPointerSprite.gameObject.SetActive(false);
        }
    }

    public void SetDropDiamonds(bool dropDiamonds) {
        mDropDiamonds = dropDiamonds;
    }

    /// <summary>
    /// Does nothing when no tween is running. Otherwise it puts the finger back at its start Y
    /// before hiding it, so the next ShowTutorial reads the right start position.
    /// </summary>
    private void KillFingerTween() {
        if (mFingerTween != null) {
            mFingerTween.Kill();
            mFingerTween = null;
            fingerPointerSprite.transform.SetLocalPositionY(mFingerStartY);
            fingerPointerSprite.gameObject.SetActive(false);
        }
    }
}
