/*
 * Runs a timed boss in which the player wins by holding more rubies than the boss's final score.
 * On Start it resumes the saved active boss. Otherwise StartBoss picks a boss and resets rubies to
 * zero. Update drains the boss timer in steps of about one second, and every ruby change checks
 * for an early win; either path raises OnBossFinished. Closing the rewards dialog records the
 * result, starts the next boss and saves. Separately, a countdown since the last ruby-drop ad
 * keeps a +25 ruby-drop stat applied while it runs and feeds the per-dirt ruby drop roll.
 */
using System;
using UnityEngine;

//*************************************************************************************
// BossManager
// 
// Manages boss runs
//*************************************************************************************
public class BossManager : MonoBehaviour
{
    // Delegates
    public delegate void BossFinished(bool playerWon);
    /// <summary>
    /// Raised with the win result from two places: TickBoss when the timer runs out, and
    /// CheckAndHandlePlayerWon when the ruby total passes the final score.
    /// </summary>
    public static event BossFinished OnBossFinished;

    public delegate void ApplicationResumed();
    /// <summary>
    /// Raised on resume from pause, and also on pause itself while rewards are waiting to be
    /// claimed.
    /// </summary>
    public static event ApplicationResumed OnApplicationResumed;

    // Drop chance constants
    // The drop chance increases as you approach the target number of rubies you should have dropped during the boss
    private const double MIN_RUBY_CHANCE_NO_BONUSES = 0.0125;
    /// <summary>
    /// Each MIN/MAX pair bounds the drop chance for one combination of ruby pack and ad bonus;
    /// ShouldDirtDropRuby selects exactly one pair.
    /// </summary>
    private const double MAX_RUBY_CHANCE_NO_BONUSES = 0.2;

    private const double MIN_RUBY_CHANCE_AD_BONUS_ACTIVE = 0.015384615384615385;
    private const double MAX_RUBY_CHANCE_AD_BONUS_ACTIVE = 0.2222222222222222;

    private const double MIN_RUBY_CHANCE_RUBY_PACK_PURCHASED = 0.014285714285714285;
    private const double MAX_RUBY_CHANCE_RUBY_PACK_PURCHASED = 0.2222222222222222;

    private const double MIN_RUBY_CHANCE_RUBY_PACK_PURCHASED_AND_AD_BONUS_ACTIVE = 0.016666666666666666;
    private const double MAX_RUBY_CHANCE_RUBY_PACK_PURCHASED_AND_AD_BONUS_ACTIVE = 0.25;





    /// <summary>
    /// Accumulates frame time in Update until it reaches one second, then is passed whole to
    /// TickBoss and cleared.
    /// </summary>
    private float mCurTimeS;
    /// <summary>
    /// Seconds left before the ad offer shows again; while above zero the ad ruby-drop buff stays
    /// applied.
    /// </summary>
    private float mTimeUntilShowRubyDropChanceIncreaseAdOfferS = 0f;

    private DefBoss mActiveBossDef;
    private DataBoss mActiveBossData;
    private bool mBossActive;
    /// <summary>
    /// Set once OnBossFinished has fired; TickBoss returns early while it is set, and StartBoss
    /// clears it.
    /// </summary>
    private bool mNotifiedThatBossFinished;
    private bool mRubyDropIncreaseStatEffectApplied = false;
    /// <summary>
    /// Set on an early win; it freezes the boss timer in Update and makes allowRubies false until
    /// StartBoss clears it.
    /// </summary>
    private bool mWaitingForPlayerToClaimRewards = false;

    private PlayerDataManager mPlayerDataManager;


    private void OnEnable()
    {
        // Subscriptions are paired with OnDisable so a disabled manager no longer reacts to ruby
        // changes or dialog closes.
        PlayerDataManager.OnRubiesModified += HandleRubiesModified;
        PopupBosses.OnBossRewardsDialogClosed += HandleBossRewardsDialogClosed;
    }

    private void OnDisable()
    {
        PlayerDataManager.OnRubiesModified -= HandleRubiesModified;
        PopupBosses.OnBossRewardsDialogClosed -= HandleBossRewardsDialogClosed;
    }

    // Called when player modifies total rubies
    private void HandleRubiesModified(int totalRubies, int deltaRubies)
    {
        // Every change to the ruby total re-checks the win condition, so a win is detected the
        // moment the total passes the final score rather than at the next tick.
        CheckAndHandlePlayerWon();
    }

    // Called when the player closes the "You won against the boss" dialog
    // or "Boss is over and you lost"
    private void HandleBossRewardsDialogClosed()
    {
        // playerWon is read from the current ruby total here, before StartBoss below resets rubies
        // to zero; reversing that order would always report a loss.
        if (playerWon)
        {
            mActiveBossData.isActive = false;
            mActiveBossData.isBossTimeOver = true;
            mActiveBossData.timeRemainingS = 0;
            // The completion count also drives StartBoss's choice of the least-completed boss once
            // all bosses have been beaten.
            mActiveBossData.numTimesCompleted++;

            // First time the player has completed the boss - also increment "bosses defeated" stat
            if (mActiveBossData.numTimesCompleted == 1)
            {
                Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.BOSSES_DEFEATED, 1);
            }

            if (Constants.LOG_ANALYTICS && mActiveBossData.numTimesCompleted == 1)
            {
                Singleton<AnalyticsManager>.Instance.LogBossFunnel(mActiveBossDef, mActiveBossDef.defId);
                // Hours, not seconds, from the boss's rounded start time to now, despite the
                // variable's suffix.
                float timeBossCompletedS = (float)((DateTime.UtcNow).Subtract(mActiveBossData.timeStarted).TotalHours);
                Singleton<AnalyticsManager>.Instance.LogBossCompleted(mActiveBossDef, timeBossCompletedS);
            }
        }
        else
        {
            Session.Log("Player lost to boss {0} ({1}), boss will be restarted", mActiveBossDef.defId, mActiveBossDef.name);

            // Player lost - restart the boss
            mActiveBossData.isActive = false;
            // Failure is logged to analytics only while this boss has never been completed.
            if (mActiveBossData.numTimesCompleted == 0)
            {
                if (Constants.LOG_ANALYTICS)
                {
                    Singleton<AnalyticsManager>.Instance.LogBossFailed(mActiveBossDef);
                }
            }
        }

        // Starting the next boss clears the finished and waiting flags and zeroes rubies; saving
        // afterwards persists the new boss state.
        StartBoss();
        Singleton<PlayerDataManager>.Instance.SaveData(true);
    }

    private void Start()
    {
        LocateObjects();

        mBossActive = false;

        // Without the SHOW_BOSSES flag nothing is set up, including the ad offer countdown, so
        // mBossActive stays false.
        if(!Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.SHOW_BOSSES) )
        {
            Session.Log("BossManager.Start - FlagType.SHOW_BOSSES is not set, so doing nothing (bosses not active)");
            return;
        }

        UpdateIncreaseRubyDropChanceAdOfferTime();

        // Find the active boss, if any
        for(int i = 0; i < Singleton<DefDataManager>.Instance.GetBossDefs().Count; i++)
        {
            // The first boss whose data is marked active is taken; later active bosses are
            // ignored.
            DefBoss bossDef = Singleton<DefDataManager>.Instance.GetBossDef(i);
            DataBoss bossData = bossDef.bossData;

            if(bossData.isActive)
            {
                if(!bossData.isBossTimeOver)
                {
                    // Time remaining is refreshed only while the boss is still running, so a boss
                    // already over keeps its stored value.
                    bossData.UpdateBossTimeRemaining();
                }

                if(bossData.timeRemainingS <= 0 && !bossData.isBossTimeOver)
                {
                    bossData.isBossTimeOver = true;
                }

                // A boss whose time ran out is still adopted as active, so its rewards can be
                // claimed.
                mActiveBossDef = bossDef;
                mActiveBossData = bossData;
                mBossActive = true;
                break;
            }
        }


        // Tick the boss
        if (mBossActive)
        {
            // Kind of hacky but need to have player data loaded before CheckAndHandlePlayerWon gets
            // called cause it needs to check player's current rubies
            if(playerWon)
            {
                this.CallActionDelayed(() =>
                {
                    CheckAndHandlePlayerWon();
                });
            }
            else
            {
                this.CallActionDelayed(() =>
                {
                    // A zero-length tick applies no elapsed time but raises OnBossFinished at once
                    // if the timer expired while the game was closed.
                    TickBoss(0);
                });
            }
        }
    }

    private void LocateObjects()
    {
        mPlayerDataManager = Singleton<PlayerDataManager>.Instance;
    }

    //-----------------------------------------------
    // Update
    //-----------------------------------------------
    private void Update()
    {
        if (mTimeUntilShowRubyDropChanceIncreaseAdOfferS > 0)
        {
            // The ad countdown runs every frame, even with no active boss.
            mTimeUntilShowRubyDropChanceIncreaseAdOfferS -= Time.deltaTime;

            // Remove the buff once the ad offer time has run out
            if (mTimeUntilShowRubyDropChanceIncreaseAdOfferS <= 0)
            {
                // Removing the buff when the countdown crosses zero keeps it in step with
                // showIncreaseRubyDropChanceAdOffer turning true.
                RemoveRubyDropIncreaseFromAdEffect();
            }
        }

        if (!mBossActive)
        {
            return;
        }

        if(mWaitingForPlayerToClaimRewards)
        {
            return;
        }

        mCurTimeS += Time.deltaTime;

        // Ticks happen in whole accumulated chunks; for example frames of 0.3 s tick once at 1.2 s
        // with 1.2 s elapsed.
        if (mCurTimeS >= 1)
        {
            if (!mActiveBossData.isBossTimeOver)
            {
                TickBoss(mCurTimeS);
            }

            mCurTimeS = 0;
        }
    }

    // Start a boss, but only if there's no boss currently active (there starts a new boss immediately when the current one ends)
    public void StartBossIfNoActiveBoss()
    {
        if (mBossActive)
        {
            return;
        }

        StartBoss();
    }


    // Start a new boss
    private void StartBoss()
    {
        mBossActive = false;
        mNotifiedThatBossFinished = false;
        mWaitingForPlayerToClaimRewards = false;

        // Before every boss has one completion, bosses are taken in definition order; afterwards
        // the least-completed one is chosen.
        bool allBossesCompletedAtLeastOnce = mPlayerDataManager.allBossesCompletedAtLeastOnce;

        DefBoss startingBossDef = null;
        if (allBossesCompletedAtLeastOnce)
        {
            // Choose a boss that has been completed the fewest times
            int fewestBossCompletions = Singleton<DefDataManager>.Instance.GetBossDef(0).bossData.numTimesCompleted;
            // The scan starts from boss 0's count and replaces only on a strictly smaller count,
            // so ties go to the earliest boss; with counts 3, 2, 2 the second boss is chosen.
            for(int i = 0; i < Singleton<DefDataManager>.Instance.GetBossDefs().Count; i++)
            {
                DefBoss bossDef = Singleton<DefDataManager>.Instance.GetBossDef(i);
                DataBoss bossData = bossDef.bossData;

                if(bossData.numTimesCompleted < fewestBossCompletions)
                {
                    startingBossDef = bossDef;
                    fewestBossCompletions = bossData.numTimesCompleted;
                }
            }

            // Default
            if(startingBossDef == null)
            {
                startingBossDef = Singleton<DefDataManager>.Instance.GetBossDef(0);
            }
        }
        else
        {
            for(int i = 0; i < Singleton<DefDataManager>.Instance.GetBossDefs().Count; i++)
            {
                DefBoss bossDef = Singleton<DefDataManager>.Instance.GetBossDef(i);
                DataBoss bossData = bossDef.bossData;

                // Already completed bosses are skipped, so the first never-completed boss in list
                // order is started.
                if(bossData.numTimesCompleted > 0)
                {
                    continue;
                }

                if (Constants.LOG_ANALYTICS)
                {
                    if (bossDef.defId == 0)
                    {
                        Singleton<AnalyticsManager>.Instance.LogBossFunnel(bossDef, -1);
                    }
                }
                
                startingBossDef = bossDef;
                break;
            }
        }

        DataBoss startingBossData = startingBossDef.bossData;
        startingBossData.isActive = true;
        startingBossData.isBossTimeOver = false;

        int curMinute = DateTime.UtcNow.Minute;
        int curSecond = DateTime.UtcNow.Second;

        // Subtracting the current minute and second aligns the start to the top of the hour, apart
        // from any sub-second fraction; at 14:37:12 the start becomes 14:00:00.
        startingBossData.timeStarted = (DateTime.UtcNow).Subtract(new TimeSpan(0, curMinute, curSecond));

        startingBossData.UpdateBossTimeRemaining();

        Session.Log("Starting boss {0} ({1}) at {2}, will be finished in {3} hours at {4}", startingBossDef.defId, startingBossDef.name, startingBossData.timeStarted, startingBossDef.hours, startingBossData.timeStarted.AddHours(startingBossDef.hours));

        mActiveBossDef = startingBossDef;
        mActiveBossData = startingBossData;
        mBossActive = true;

        // The win check compares the whole ruby total against the final score, so each boss must
        // begin from zero.
        mPlayerDataManager.ResetRubiesToZero();
    }

    // Update the "boss timer" portion of the boss
    private void TickBoss(float elapsedTimeS)
    {
        // Boss already finished - do nothing
        if (mNotifiedThatBossFinished)
        {
            return;
        }

        // Time left may go negative; anything at or below zero counts as finished.
        mActiveBossData.timeRemainingS -= elapsedTimeS;

        if (mActiveBossData.timeRemainingS <= 0)
        {
            if (!mActiveBossData.isBossTimeOver || !mNotifiedThatBossFinished)
            {
                Session.Log("BossManager.TickBoss - boss {0} ({1}) time finished, boss is done", mActiveBossDef.defId, mActiveBossDef.name);
                mActiveBossData.isBossTimeOver = true;

                if (OnBossFinished != null)
                {
                    // The win flag is evaluated at the moment of expiry, so rubies gained after
                    // this do not change the reported result.
                    OnBossFinished(playerWon);
                }

                mNotifiedThatBossFinished = true;
            }
        }
    }

    // Check if player won - if so handle "boss finished" notification and logic
    private void CheckAndHandlePlayerWon()
    {
        if(playerWon)
        {
            // Setting both flags stops Update from ticking and stops TickBoss from reporting a
            // second finish for this boss.
            mWaitingForPlayerToClaimRewards = true;
            mNotifiedThatBossFinished = true;

            if (OnBossFinished != null)
            {
                OnBossFinished(playerWon);
            }
        }
    }

    public bool playerWon
    {
        get
        {
            if (!mBossActive)
            {
                Debug.LogError("BossManager.playerWon - no active boss!");
                return false;
            }

            // Winning needs strictly more rubies than the final score, so a total equal to it is
            // still a loss.
            return (mPlayerDataManager.curRubies > mActiveBossDef.bossFinalScore);
        }
    }

    // Whether the player is allowed to earn more rubies during this boss (boss is not yet finished)
    public bool allowRubies
    {
        // While a boss is active, this is always the opposite of bossRewardsReadyToClaim.
        get { return mBossActive && !mActiveBossData.isBossTimeOver && !mWaitingForPlayerToClaimRewards; }
    }

    public bool bossRewardsReadyToClaim
    {
        // True either when time has run out or after an early win that is waiting for the rewards
        // dialog.
        get { return mBossActive && (mActiveBossData.isBossTimeOver || mWaitingForPlayerToClaimRewards); }
    }

    public DefBoss activeBossDef
    {
        get { return mActiveBossDef; }
    }

    private void OnApplicationPause(bool pause)
    {
        // Player could have watched an ad during the time we were paused
        if(!pause)
        {
            // The ad offer time is recomputed from the stored watch time, so time spent paused or
            // changed on the clock is accounted for.
            UpdateIncreaseRubyDropChanceAdOfferTime();
        }

        if (!mBossActive)
        {
            return;
        }

        // With rewards pending, the resumed event fires for both pause and resume, and the boss
        // timer is left alone.
        if(mWaitingForPlayerToClaimRewards)
        {
            if (OnApplicationResumed != null)
            {
                OnApplicationResumed();
            }

            return;
        }

        // Application is resuming
        if (!pause)
        {
            if (mBossActive && !mActiveBossData.isBossTimeOver)
            {
                // Remaining time is recomputed rather than ticked, since Update does not run while
                // the app is paused.
                mActiveBossData.UpdateBossTimeRemaining();
            }

            // A zero-length tick raises OnBossFinished if the boss expired during the pause.
            TickBoss(0);

            if (OnApplicationResumed != null)
            {
                OnApplicationResumed();
            }
        }
    }

    public bool dirtShouldDropRuby
    {
        get
        {
            if(!mBossActive)
            {
                return false;
            }

            // The ad bonus is taken to be active exactly when the +25 stat effect is applied.
            return ShouldDirtDropRuby(mPlayerDataManager.curRubies, mPlayerDataManager.rubyPackPurchased, mRubyDropIncreaseStatEffectApplied, mActiveBossData.timeRemainingS, mActiveBossDef, false);
        }
    }

    public bool ShouldDirtDropRuby(int playerCurRubies, bool rubyPackPurchased, bool rubyDropIncreaseActive, float timeRemainingS, DefBoss bossDef, bool verboseLogging)
    {
        // Randomly choose if dirt should drop a ruby
        float finalScore = playerCurRubies;
        // Example: final score 1000, 10 hours and a multiplier of 1 give 100 rubies per hour.
        float numRubiesPerHour = (bossDef.bossFinalScore) / (bossDef.hours * bossDef.hoursMultiplierForTargetRubies);

        // Calulate how many rubies the player SHOULD have by this point in the boss
        float timeRemaining = timeRemainingS;
        float timeElapsedH = ((bossDef.DurationInSeconds() - timeRemaining) / 3600);
        // Continuing the example with one hour elapsed: 1 + 4 = 5 hours, so the target is 500
        // rubies.
        timeElapsedH += 4; // Assume player has already spent 4 hours earning rubies
        float scoreTarget = timeElapsedH * numRubiesPerHour;

        // The drop chance scales with how far the player is behind the target, measured against 10% of the boss score
        double capChanceRubyDropsAtBossScore = bossDef.bossFinalScore * 0.1;

        double minRubyDropChance = 0.0;
        double maxRubyDropChance = 0.0;

        // The combined pair is checked first; otherwise the ruby pack would take precedence and
        // the combined pair would never be used.
        if(rubyPackPurchased && rubyDropIncreaseActive)
        {
            minRubyDropChance = BossManager.MIN_RUBY_CHANCE_RUBY_PACK_PURCHASED_AND_AD_BONUS_ACTIVE;
            maxRubyDropChance = BossManager.MAX_RUBY_CHANCE_RUBY_PACK_PURCHASED_AND_AD_BONUS_ACTIVE;
        }
        else if(rubyPackPurchased)
        {
            minRubyDropChance = BossManager.MIN_RUBY_CHANCE_RUBY_PACK_PURCHASED;
            maxRubyDropChance = BossManager.MAX_RUBY_CHANCE_RUBY_PACK_PURCHASED;
        }
        else if(rubyDropIncreaseActive)
        {
            minRubyDropChance = BossManager.MIN_RUBY_CHANCE_AD_BONUS_ACTIVE;
            maxRubyDropChance = BossManager.MAX_RUBY_CHANCE_AD_BONUS_ACTIVE;
        }
        else
        {
            minRubyDropChance = BossManager.MIN_RUBY_CHANCE_NO_BONUSES;
            maxRubyDropChance = BossManager.MAX_RUBY_CHANCE_NO_BONUSES;
        }

        double rubyDropChance = 0.0;

        // If player is beyond target, use the minimum drop chance
        if(finalScore > scoreTarget)
        {
            // Being exactly on target falls to the else branch with a difference of zero, which
            // gives a fraction of zero.
            rubyDropChance = minRubyDropChance;
        }
        // Player is behind the target - choose a ruby drop chance based on how close they are to the target
        else
        {
            double scoreDifference = (scoreTarget - finalScore);
            // Example: target 500, player at 450 and cap 100 give 0.5, halfway between the pair's
            // minimum and maximum.
            double percentToTarget = scoreDifference / capChanceRubyDropsAtBossScore;

            if(percentToTarget < 0)
            {
                percentToTarget = 0;
            }
            else if(percentToTarget > 1)
            {
                percentToTarget = 1;
            }

            rubyDropChance = Helpers.Lerp(minRubyDropChance, maxRubyDropChance, percentToTarget);
        }

        // A fresh roll happens on every query of dirtShouldDropRuby, so reading the property twice
        // can give different answers.
        return Helpers.ChanceRoll(rubyDropChance);
    }

    public float timeUntilShowRubyDropChanceIncreaseAdOfferS
    {
        get { return mTimeUntilShowRubyDropChanceIncreaseAdOfferS; }
    }

    public bool showIncreaseRubyDropChanceAdOffer
    {
        get { return mTimeUntilShowRubyDropChanceIncreaseAdOfferS <= 0; }
    }

    public void ResetAdTimeOffer()
    {
        // Restarts the full wait and stores the watch time, so
        // UpdateIncreaseRubyDropChanceAdOfferTime computes the same remaining time after a
        // restart.
        mTimeUntilShowRubyDropChanceIncreaseAdOfferS = Constants.MIN_SECONDS_BETWEEN_BOSS_RUBY_DROP_INCREASE_AD_OFFERS;
        mPlayerDataManager.UpdateTimeRubyDropChanceIncreaseAdWatched();
    }

    private void UpdateIncreaseRubyDropChanceAdOfferTime()
    {
        // Elapsed time is taken from the saved watch time, so the countdown survives restarts of
        // the app.
        TimeSpan timeSinceAdWatchedTime = System.DateTime.UtcNow.Subtract(Singleton<PlayerDataManager>.Instance.timeRubyDropChanceIncreaseAdWatched);
        float timeSinceAdWatchedS = (float)timeSinceAdWatchedTime.TotalSeconds;

        // Player changed time backwards
        if (timeSinceAdWatchedS < 0)
        {
            Session.Log("BossManager.UpdateIncreaseRubyDropChanceAdOfferTime - Player set their clock back by {0:c}, setting increase ruby drop chance ad time remaining to max time", timeSinceAdWatchedTime);
            // A negative elapsed time means the clock went backwards; the stored watch time is
            // moved to now and the full wait starts again.
            Singleton<PlayerDataManager>.Instance.UpdateTimeRubyDropChanceIncreaseAdWatched();
            mTimeUntilShowRubyDropChanceIncreaseAdOfferS = Constants.MIN_SECONDS_BETWEEN_BOSS_RUBY_DROP_INCREASE_AD_OFFERS;
        }
        // Normal case
        else
        {
            // Example: an ad watched 600 seconds ago leaves the constant minus 600 seconds; a
            // result at or below zero means the offer is shown.
            mTimeUntilShowRubyDropChanceIncreaseAdOfferS = Constants.MIN_SECONDS_BETWEEN_BOSS_RUBY_DROP_INCREASE_AD_OFFERS - timeSinceAdWatchedS;
        }

        // The buff follows the countdown: applied while time remains, removed once the offer is
        // showable again.
        if (showIncreaseRubyDropChanceAdOffer)
        {
            RemoveRubyDropIncreaseFromAdEffect();
        }
        else
        {
            ApplyRubyDropIncreaseFromAdEffect();
        }
    }

    public void ApplyRubyDropIncreaseFromAdEffect()
    {
        // The flag keeps the +25 from being added twice when this is called from several places.
        if(mRubyDropIncreaseStatEffectApplied)
        {
            return;
        }

        Singleton<ClickGame>.Instance.player.ModifyStat(PlayerStatType.EarthwormRubyDropPercentChance, 25);
        mRubyDropIncreaseStatEffectApplied = true;
    }

    public void RemoveRubyDropIncreaseFromAdEffect()
    {
        if(!mRubyDropIncreaseStatEffectApplied)
        {
            return;
        }

        // Subtracts the same 25 added in ApplyRubyDropIncreaseFromAdEffect, and only when the flag
        // shows it was applied.
        Singleton<ClickGame>.Instance.player.ModifyStat(PlayerStatType.EarthwormRubyDropPercentChance, -25);
        mRubyDropIncreaseStatEffectApplied = false;
    }






}
