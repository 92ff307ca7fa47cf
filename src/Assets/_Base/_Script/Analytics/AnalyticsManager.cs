/*
 * Sends gameplay, ad and purchase events to Unity Analytics as custom events, with parameters
 * taken from the caller or read from PlayerDataManager stats and currencies at the moment of the
 * call. Each event has its own dictionary, built once in InitDictionaries during Awake and then
 * reused. Every Log method overwrites each key of its dictionary and passes that same instance to
 * Analytics.CustomEvent, so the empty-string seed values are never sent. InitDictionaries
 * therefore has to run before any Log call, which is why Awake calls it before the one-time bulk
 * ads-watched submission.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System;

public class AnalyticsManager : PersistentSingleton<AnalyticsManager>
{
    /// <summary>
    /// One dictionary per event, reused across calls instead of allocated per call; the keys seeded
    /// in InitDictionaries must match the keys the matching Log method writes.
    /// </summary>
    private Dictionary<string, System.Object> mRewardedAdBeginDictionary;
    private Dictionary<string, System.Object> mRewardedAdReasonDictionary;
    private Dictionary<string, System.Object> mSpecialAdOfferDictionary;
    private Dictionary<string, System.Object> mAchievementCompleteDictionary;
    private Dictionary<string, System.Object> mInAppPurchaseDictionary;
    private Dictionary<string, System.Object> mDiamondBoostPurchaseDictionary;
    private Dictionary<string, System.Object> mPrestigeStatsDictionary;
    private Dictionary<string, System.Object> mPrestigeUnlockedStatsDictionary;
    private Dictionary<string, System.Object> mPlanetCompletedDictionary;
    private Dictionary<string, System.Object> mPlanetCompletedFirstTimeDictionary;
    private Dictionary<string, System.Object> mPlanetProgressFunnelDictionary;
    private Dictionary<string, System.Object> mBuildingSkippedDictionary;
    private Dictionary<string, System.Object> mAdRewardSkippedDictionary;
    private Dictionary<string, System.Object> mPayForDoubleFossilsOnBigBangDictionary;
    private Dictionary<string, System.Object> mDiggerFunnelDictionary;
    private Dictionary<string, System.Object> mAdsWatchedFunnelDictionary;
    private Dictionary<string, System.Object> mBossFunnelDictionary;
    private Dictionary<string, System.Object> mBossCompletedStatsDictionary;
    private Dictionary<string, System.Object> mBossFailedStatsDictionary;

    /// <summary>
    /// Runs the base singleton setup, builds the event dictionaries, and then back-fills the
    /// ads-watched funnel if the SUBMIT_BULK_ADS_WATCHED_ANALYTICS flag is set.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // Must come before the bulk loop below, because LogAdsWatchedFunnel writes into
        // mAdsWatchedFunnelDictionary.
        InitDictionaries();

        if (PlayerDataManager.Instance.FlagIsSet(FlagType.SUBMIT_BULK_ADS_WATCHED_ANALYTICS))
        {
            int adsWatched = (int)PlayerDataManager.Instance.ReadStat(GameStatType.ADS_WATCHED);

            // A count above 1000 sends nothing, but the flag is still cleared below.
            if (adsWatched <= 1000)
            {
                // Sends one funnel event per full multiple of ten. With 35 ads watched it logs 10,
                // 20 and 30. With fewer than 10 the loop body never runs.
                for (int index = 10; index <= adsWatched; index += 10)
                {
                    LogAdsWatchedFunnel(index);
                }
            }

            // Cleared whether or not anything was sent, so the back-fill happens at most once per
            // time the flag is set.
            PlayerDataManager.Instance.ClearFlag(FlagType.SUBMIT_BULK_ADS_WATCHED_ANALYTICS);
        }
    }

    /// <summary>
    /// Only the key sets matter here, because every Log method overwrites all keys of its
    /// dictionary before sending.
    /// </summary>
    private void InitDictionaries()
    {
        mRewardedAdBeginDictionary = new Dictionary<string, System.Object>
        {
            { "AdType", string.Empty },
        };
        mRewardedAdReasonDictionary = new Dictionary<string, System.Object>
        {
            { "AdReason", string.Empty },
        };
        mSpecialAdOfferDictionary = new Dictionary<string, System.Object>
        {
            { "PlayerChoice", string.Empty },
        };
        mAchievementCompleteDictionary = new Dictionary<string, System.Object>
        {
            { "AchievementDefId", string.Empty },
        };
        mInAppPurchaseDictionary = new Dictionary<string, System.Object>
        {
            { "IapId", string.Empty },
        };
        mDiamondBoostPurchaseDictionary = new Dictionary<string, System.Object>
        {
            { "DiamondBoostDefId", string.Empty },
        };
        mPrestigeStatsDictionary = new Dictionary<string, System.Object>
        {
            { "NormalGroundLayersDestroyed", string.Empty },
            { "ObsidianLayersDestroyed", string.Empty },
            { "NumTaps", string.Empty },
        };
        mPrestigeUnlockedStatsDictionary = new Dictionary<string, System.Object>
        {
            { "CurFossils", string.Empty },
            { "TotalTaps", string.Empty },
            { "AdsWatched", string.Empty },
            { "DiamondsEarned", string.Empty },
            { "DiamondsSpent", string.Empty },
            { "PlayTimeMinutes", string.Empty },
        };
        mPlanetCompletedDictionary = new Dictionary<string, System.Object>
        {
            { "PlanetDefId", string.Empty },
        };
        mPlanetCompletedFirstTimeDictionary = new Dictionary<string, System.Object>
        {
            { "PlanetDefId", string.Empty },
            { "CurFossils", string.Empty },
            { "FossilsSpent", string.Empty },
            { "DiamondsSpent", string.Empty },
            { "CurDiamonds", string.Empty },
            { "TotalTaps", string.Empty },
            { "LayersDestroyed", string.Empty },
            { "BigBangs", string.Empty },
            { "AdsWatched", string.Empty },
            { "PlayTimeMinutes", string.Empty },
        };
        mPlanetProgressFunnelDictionary = new Dictionary<string, System.Object>
        {
            { "PercentComplete", string.Empty },
        };
        mBuildingSkippedDictionary = new Dictionary<string, System.Object>
        {
            { "BuildingDefId", string.Empty },
            { "DiamondsPaid", string.Empty },
            { "LevelSkipped", string.Empty },
            { "AdsWatched", string.Empty },
        };
        mAdRewardSkippedDictionary = new Dictionary<string, System.Object>
        {
            { "AdRewardDefId", string.Empty },
            { "DiamondsPaid", string.Empty },
            { "AdsWatched", string.Empty },
        };
        mPayForDoubleFossilsOnBigBangDictionary = new Dictionary<string, System.Object>
        {
            { "DiamondsPaid", string.Empty },
            { "BaseFossils", string.Empty },
        };
        mDiggerFunnelDictionary = new Dictionary<string, System.Object>
        {
            { "DiggerDefId", string.Empty },
        };
        mAdsWatchedFunnelDictionary = new Dictionary<string, System.Object>
        {
            { "AdsWatched", string.Empty },
        };
        mBossFunnelDictionary = new Dictionary<string, System.Object>
        {
            { "BossDefId", string.Empty },
        };
        // Holds the boss-completed snapshot. DurationHours comes from the caller, while the other
        // values are read from PlayerDataManager.
        mBossCompletedStatsDictionary = new Dictionary<string, System.Object>
        {
            { "BossDefId", string.Empty },
            { "Rubies", string.Empty },
            { "CurFossils", string.Empty },
            { "FossilsSpent", string.Empty },
            { "DiamondsSpent", string.Empty },
            { "CurDiamonds", string.Empty },
            { "LayersDestroyed", string.Empty },
            { "BigBangs", string.Empty },
            { "AdsWatched", string.Empty },
            { "DurationHours", string.Empty },
        };
        // Same keys as the completed-stats dictionary, except that it ends with PlayTimeMinutes
        // instead of DurationHours.
        mBossFailedStatsDictionary = new Dictionary<string, System.Object>
        {
            { "BossDefId", string.Empty },
            { "Rubies", string.Empty },
            { "CurFossils", string.Empty },
            { "FossilsSpent", string.Empty },
            { "DiamondsSpent", string.Empty },
            { "CurDiamonds", string.Empty },
            { "LayersDestroyed", string.Empty },
            { "BigBangs", string.Empty },
            { "AdsWatched", string.Empty },
            { "PlayTimeMinutes", string.Empty },
        };
    }

    public void LogRewardedAdBegin(RewardedAdType rewardedAdType)
    {
        // Enum ToString yields the member name, so the event carries the name and not the numeric
        // value.
        mRewardedAdBeginDictionary["AdType"] = rewardedAdType.ToString();
        Analytics.CustomEvent("RewardedAdBegin", mRewardedAdBeginDictionary);
	}

    public void LogRewardedAdReason(RewardedAdReason rewardedAdReason)
    {
        mRewardedAdReasonDictionary["AdReason"] = rewardedAdReason.ToString();
        Analytics.CustomEvent("RewardedAdReason", mRewardedAdReasonDictionary);
    }

    public void LogSpecialAdOffer(DefAdOffer adOfferDef, bool playerAccepted)
    {
        // Joins the def id and the choice, for example defId 3 accepted gives "3_True", since a
        // bool formats as True or False.
        mSpecialAdOfferDictionary["PlayerChoice"] = adOfferDef.defId + "_" + playerAccepted;
        Analytics.CustomEvent("SpecialAdOffer", mSpecialAdOfferDictionary);
    }

    public void LogAchievementComplete(DefAchievement achievementDef)
    {
        // The "A" prefix turns the numeric id into a string, for example defId 12 becomes "A12".
        mAchievementCompleteDictionary["AchievementDefId"] = "A" + achievementDef.defId;
        Analytics.CustomEvent("AchievementComplete", mAchievementCompleteDictionary);
    }

    public void LogInAppPurchase(DefCashStoreItem cashStoreItemDef, string storeItemId, decimal amount, string currencyCode)
    {
        // Uses the def id with an "ID" prefix, for example defId 5 gives "ID5". The store product
        // id is used only for the transaction below.
        mInAppPurchaseDictionary["IapId"] = "ID" + cashStoreItemDef.defId;
        Analytics.CustomEvent("InAppPurchaseAll", mInAppPurchaseDictionary);
        // The same dictionary instance is sent again under a second event name with identical
        // parameters.
        Analytics.CustomEvent("InAppPurchaseGooglePlay", mInAppPurchaseDictionary);
        // Revenue goes through Analytics.Transaction with the store product id, the decimal amount
        // and the currency code given by the caller.
        Analytics.Transaction(storeItemId, amount, currencyCode);
    }

    public void LogDiamondBoostPurchaseComplete(DefDiamondBoost diamondBoostDef)
    {
        // The "DB" prefix keeps diamond boost ids apart from the other prefixed def ids.
        mDiamondBoostPurchaseDictionary["DiamondBoostDefId"] = "DB" + diamondBoostDef.defId;
        Analytics.CustomEvent("DiamondBoostPurchase", mDiamondBoostPurchaseDictionary);
    }

    /// <summary>
    /// Snapshots the three current-game counters at the moment of the call, so the values sent are
    /// whatever those stats hold then.
    /// </summary>
    public void LogPlayerPrestiged()
    {
        PlayerDataManager pdm = PlayerDataManager.Instance;
        mPrestigeStatsDictionary["NormalGroundLayersDestroyed"] = pdm.ReadStat(GameStatType.CUR_GAME_NORMAL_GROUND_LAYERS_DESTROYED);
        mPrestigeStatsDictionary["ObsidianLayersDestroyed"] = pdm.ReadStat(GameStatType.CUR_GAME_OBSIDIAN_LAYERS_DESTROYED);
        mPrestigeStatsDictionary["NumTaps"] = pdm.ReadStat(GameStatType.CUR_GAME_TAPS);
        Analytics.CustomEvent("PrestigeStats", mPrestigeStatsDictionary);
    }

    /// <summary>
    /// Mixes the current fossil balance with lifetime stats, all read at call time.
    /// </summary>
    public void LogPrestigeUnlocked()
    {
        mPrestigeUnlockedStatsDictionary["CurFossils"] = PlayerDataManager.Instance.curFossils;
        mPrestigeUnlockedStatsDictionary["TotalTaps"] = PlayerDataManager.Instance.ReadStat(GameStatType.TAPS);
        mPrestigeUnlockedStatsDictionary["AdsWatched"] = PlayerDataManager.Instance.ReadStat(GameStatType.ADS_WATCHED);
        mPrestigeUnlockedStatsDictionary["DiamondsEarned"] = PlayerDataManager.Instance.ReadStat(GameStatType.DIAMONDS_EARNED);
        mPrestigeUnlockedStatsDictionary["DiamondsSpent"] = PlayerDataManager.Instance.ReadStat(GameStatType.DIAMONDS_SPENT);
        // PLAY_TIME is divided by 60 and rounded with Math.Round, which rounds halves to even. For
        // example, 150 gives 2.5 and becomes 2, while 210 gives 3.5 and becomes 4.
        mPrestigeUnlockedStatsDictionary["PlayTimeMinutes"] = System.Math.Round(PlayerDataManager.Instance.ReadStat(GameStatType.PLAY_TIME) / 60d);
        Analytics.CustomEvent("PrestigeUnlocked", mPrestigeUnlockedStatsDictionary);
    }

    public void LogPlanetComplete(DefPlanet planetDef)
    {
        // For example, defId 7 is sent as "P7" under the single PlanetComplete event name.
        mPlanetCompletedDictionary["PlanetDefId"] = "P" + planetDef.defId;
        Analytics.CustomEvent("PlanetComplete", mPlanetCompletedDictionary);
    }

    /// <summary>
    /// Fills all ten keys first, then picks the event name from the planet id.
    /// </summary>
    public void LogPlanetCompleteFirstTime(DefPlanet planetDef)
    {
        mPlanetCompletedFirstTimeDictionary["PlanetDefId"] = "P" + planetDef.defId;
        mPlanetCompletedFirstTimeDictionary["CurFossils"] = PlayerDataManager.Instance.curFossils;
        mPlanetCompletedFirstTimeDictionary["FossilsSpent"] = PlayerDataManager.Instance.ReadStat(GameStatType.FOSSILS_SPENT);
        mPlanetCompletedFirstTimeDictionary["DiamondsSpent"] = PlayerDataManager.Instance.ReadStat(GameStatType.DIAMONDS_SPENT);
        mPlanetCompletedFirstTimeDictionary["CurDiamonds"] = PlayerDataManager.Instance.curDiamonds;
        mPlanetCompletedFirstTimeDictionary["TotalTaps"] = PlayerDataManager.Instance.ReadStat(GameStatType.TAPS);
        mPlanetCompletedFirstTimeDictionary["LayersDestroyed"] = PlayerDataManager.Instance.ReadStat(GameStatType.TOTAL_GROUND_LAYERS_DESTROYED);
        mPlanetCompletedFirstTimeDictionary["BigBangs"] = PlayerDataManager.Instance.ReadStat(GameStatType.NUM_TIMES_PRESTIGED);
        mPlanetCompletedFirstTimeDictionary["AdsWatched"] = PlayerDataManager.Instance.ReadStat(GameStatType.ADS_WATCHED);
        mPlanetCompletedFirstTimeDictionary["PlayTimeMinutes"] = System.Math.Round(PlayerDataManager.Instance.ReadStat(GameStatType.PLAY_TIME) / 60d);

        // Planet 0 keeps the generic name "PlanetCompleteFirstTime". Any other id gets its own
        // event name, for example defId 2 gives "Planet2CompleteFirstTime".
        if (planetDef.defId == 0)
        {
            Analytics.CustomEvent("PlanetCompleteFirstTime", mPlanetCompletedFirstTimeDictionary);
        }
        else
        {
            string eventName = string.Format("Planet{0}CompleteFirstTime", planetDef.defId);
            Analytics.CustomEvent(eventName, mPlanetCompletedFirstTimeDictionary);
        }
    }

    public void LogPlanetPercentCompleteFunnel(DefPlanet planetDef, int percentComplete)
    {
        // Stored as an int, as passed in, with no range check.
        mPlanetProgressFunnelDictionary["PercentComplete"] = percentComplete;
        // Unlike the first-time event there is no special case for planet 0, which gives
        // "Planet0PercentComplete".
        string eventName = string.Format("Planet{0}PercentComplete", planetDef.defId);
        Analytics.CustomEvent(eventName, mPlanetProgressFunnelDictionary);
    }

    /// <summary>
    /// Sends the building id, the diamonds paid and the level skipped from the caller, plus the
    /// lifetime ads-watched stat read at call time.
    /// </summary>
    public void LogBuildingPaidToSkip(DefBuilding buildingDef, int diamondsPaid, int levelSkipped)
    {
        mBuildingSkippedDictionary["BuildingDefId"] = "B" + buildingDef.defId;
        mBuildingSkippedDictionary["DiamondsPaid"] = diamondsPaid;
        mBuildingSkippedDictionary["LevelSkipped"] = levelSkipped;
        mBuildingSkippedDictionary["AdsWatched"] = PlayerDataManager.Instance.ReadStat(GameStatType.ADS_WATCHED);
        Analytics.CustomEvent("BuildingSkipped", mBuildingSkippedDictionary);
    }

    public void LogAdRewardPaidToSkip(DefAdReward adRewardDef, int diamondsPaid)
    {
        // The "AR" prefix, for example defId 4 gives "AR4".
        mAdRewardSkippedDictionary["AdRewardDefId"] = "AR" + adRewardDef.defId;
        mAdRewardSkippedDictionary["DiamondsPaid"] = diamondsPaid;
        mAdRewardSkippedDictionary["AdsWatched"] = PlayerDataManager.Instance.ReadStat(GameStatType.ADS_WATCHED);
        Analytics.CustomEvent("AdRewardSkipped", mAdRewardSkippedDictionary);
    }

    public void LogPayForDoubleFossilsOnBigBang(int diamondsPaid, double baseFossils)
    {
        // Both values come from the caller, and BaseFossils is kept as a double in the dictionary.
        mPayForDoubleFossilsOnBigBangDictionary["DiamondsPaid"] = diamondsPaid;
        mPayForDoubleFossilsOnBigBangDictionary["BaseFossils"] = baseFossils;
        Analytics.CustomEvent("DoubleFossilsBigBang", mPayForDoubleFossilsOnBigBangDictionary);
    }

    public void LogDiggerPurchaseFunnel(DefDigger diggerDef)
    {
        // Unlike the other def ids, the digger id is sent as the raw value without a string
        // prefix.
        mDiggerFunnelDictionary["DiggerDefId"] = diggerDef.defId;
        Analytics.CustomEvent("DiggerPurchased", mDiggerFunnelDictionary);
    }

    public void LogAdsWatchedFunnel(int adsWatched)
    {
        // Sends the number passed in, not the stored stat. Awake calls this with multiples of ten
        // during the back-fill.
        mAdsWatchedFunnelDictionary["AdsWatched"] = adsWatched;
        Analytics.CustomEvent("AdWatchedFunnel", mAdsWatchedFunnelDictionary);
    }

    public void LogBossFunnel(DefBoss bossDef, int valueToSubmit)
    {
        mBossFunnelDictionary["BossDefId"] = valueToSubmit;
        Analytics.CustomEvent("BossFunnel", mBossFunnelDictionary);
    }

    /// <summary>
    /// Takes the fight duration from the caller. Everything else is a snapshot of PlayerDataManager
    /// currencies and lifetime stats.
    /// </summary>
    public void LogBossCompleted(DefBoss bossDef, float durationHours)
    {
        PlayerDataManager pdm = PlayerDataManager.Instance;
        // The "L" prefix, for example defId 9 gives "L9". LogBossFailed uses the same prefix.
        mBossCompletedStatsDictionary["BossDefId"] = "L" + bossDef.defId;
        mBossCompletedStatsDictionary["Rubies"] = pdm.curRubies;
        mBossCompletedStatsDictionary["CurFossils"] = pdm.curFossils;
        mBossCompletedStatsDictionary["FossilsSpent"] = pdm.ReadStat(GameStatType.FOSSILS_SPENT);
        mBossCompletedStatsDictionary["DiamondsSpent"] = pdm.ReadStat(GameStatType.DIAMONDS_SPENT);
        mBossCompletedStatsDictionary["CurDiamonds"] = pdm.curDiamonds;
        mBossCompletedStatsDictionary["LayersDestroyed"] = pdm.ReadStat(GameStatType.TOTAL_GROUND_LAYERS_DESTROYED);
        mBossCompletedStatsDictionary["BigBangs"] = pdm.ReadStat(GameStatType.NUM_TIMES_PRESTIGED);
        mBossCompletedStatsDictionary["AdsWatched"] = pdm.ReadStat(GameStatType.ADS_WATCHED);
        mBossCompletedStatsDictionary["DurationHours"] = durationHours;
        Analytics.CustomEvent("BossCompletedStatsNew", mBossCompletedStatsDictionary);
    }

    /// <summary>
    /// Mirrors LogBossCompleted, but reports rounded total play time in minutes instead of a
    /// duration.
    /// </summary>
    public void LogBossFailed(DefBoss bossDef)
    {
        PlayerDataManager pdm = PlayerDataManager.Instance;
        mBossFailedStatsDictionary["BossDefId"] = "L" + bossDef.defId;
        mBossFailedStatsDictionary["Rubies"] = pdm.curRubies;
        mBossFailedStatsDictionary["CurFossils"] = pdm.curFossils;
        mBossFailedStatsDictionary["FossilsSpent"] = pdm.ReadStat(GameStatType.FOSSILS_SPENT);
        mBossFailedStatsDictionary["DiamondsSpent"] = pdm.ReadStat(GameStatType.DIAMONDS_SPENT);
        mBossFailedStatsDictionary["CurDiamonds"] = pdm.curDiamonds;
        mBossFailedStatsDictionary["LayersDestroyed"] = pdm.ReadStat(GameStatType.TOTAL_GROUND_LAYERS_DESTROYED);
        mBossFailedStatsDictionary["BigBangs"] = pdm.ReadStat(GameStatType.NUM_TIMES_PRESTIGED);
        mBossFailedStatsDictionary["AdsWatched"] = pdm.ReadStat(GameStatType.ADS_WATCHED);
        // Same division by 60 and half-to-even rounding as the other PlayTimeMinutes values.
        mBossFailedStatsDictionary["PlayTimeMinutes"] = System.Math.Round(pdm.ReadStat(GameStatType.PLAY_TIME) / 60d);
        Analytics.CustomEvent("BossFailedStats", mBossFailedStatsDictionary);
    }
}
