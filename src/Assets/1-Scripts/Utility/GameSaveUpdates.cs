using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Migrates a loaded save forward one version at a time. Each step is a public static
/// UpdateToN(DataAccount, GameSave) method that Update finds by name.
/// </summary>
public static class GameSaveUpdates {
#pragma warning disable 0219    // Disable "unused variable" warning

    /// <summary>
    /// Steps run in ascending order and each relies on the shape the earlier ones left. UpdateTo9,
    /// for example, appends planetData[1] and then reads that index.
    /// </summary>
    public static void Update(DataAccount accountData, GameSave gameSave, int updateToVersionNumber) {
        // NOTE Add new save file content types if new tutorial or flag types have been added since the last update
        // If a developer adds a new tutorial or flag type but doesn't update the game save version,
        // when a player updates the app the first time they check a flag/tutorial of the new type,
        // we will throw an exception because there's no entry in a save file list at that index
        // so whenever we perform a game save update we want to check for such addition of new save file content types
        AddNewTutorialTypes(gameSave);
        AddNewFlagTypes(gameSave);

        if (accountData.saveFileVersion < updateToVersionNumber) {
            Session.Log("GameSaveUpdates - game save version [{0}] will be updated to current version [{1}]", accountData.saveFileVersion, updateToVersionNumber);

            Type tp = typeof(GameSaveUpdates);

            // Make sure player data and save data are initialized because we will use them
            Singleton<PlayerDataManager>.Instance.SetActiveGameSave();

            // Update game save to latest version, handle case of save data being serveral versions behind
            int startVersion = accountData.saveFileVersion;
            // A save at version 6 with a target of 9 runs UpdateTo7, UpdateTo8 and then UpdateTo9.
            for (int version = startVersion; version < updateToVersionNumber; version++) {
                string methodName = string.Format("UpdateTo{0}", version + 1);
                // GetMethod(string) only finds public members, so a step made private or renamed
                // drops out of the chain. Two overloads with the same name make the lookup throw
                // AmbiguousMatchException.
                MethodInfo mi = tp.GetMethod(methodName);
                if (mi == null) {
                    Debug.LogError("GameSaveUpdates - attempting to update from version [{0}] to version [{1}] but no function exists to handle that update", accountData.saveFileVersion, updateToVersionNumber);
                }
                Session.Log("GameSaveUpdates - updating from version [{0}] to version [{1}]", version, version + 1);
                mi.Invoke(null, new object[] { accountData, gameSave });
                Session.Log("GameSaveUpdates - finished updating to version [{0}]", version + 1);
            }

            // The version is written only after every step has returned. If a step throws, the
            // save keeps its old version number.
            accountData.saveFileVersion = updateToVersionNumber;

            Session.Log("GameSaveUpdates - finished updating, now at version [{0}]", accountData.saveFileVersion);
        }
        else {
            Session.Log("GameSaveUpdates - game save already at current version [{0}]", accountData.saveFileVersion);
        }
    }

    /*
     * Version 2 Changes
     *      Add turbo tapper and prospector pack items
     *      Additional ad reward instances
     *      Reset ad rewards progress to avoid dropped ads
     */
    public static void UpdateTo2(DataAccount accountData, GameSave gameSave) {
        accountData.turboTapperPackPurchased = false;
        accountData.prospectorPackPurchased = false;
        AddNewCashStoreItemData(gameSave);

        int prevNumAdRewards = gameSave.adRewardData.Count;

        // NOTE Inserting in reverse order so that the ad rewards are inserted in the correct index after those before them
        // are inserted and increase the size of the list
        gameSave.adRewardData.Insert(15, CreateAdRewardData(26));
        // Insert throws ArgumentOutOfRangeException if the index is past Count, so the list needs
        // at least 15 entries before the first insert.
        gameSave.adRewardData.Insert(14, CreateAdRewardData(24));
        gameSave.adRewardData.Insert(13, CreateAdRewardData(22));
        gameSave.adRewardData.Insert(12, CreateAdRewardData(20));
        gameSave.adRewardData.Insert(11, CreateAdRewardData(18));
        gameSave.adRewardData.Insert(10, CreateAdRewardData(16));
        gameSave.adRewardData.Insert(9, CreateAdRewardData(14));
        gameSave.adRewardData.Insert(8, CreateAdRewardData(12));
        gameSave.adRewardData.Insert(7, CreateAdRewardData(10));
        gameSave.adRewardData.Insert(6, CreateAdRewardData(8));
        gameSave.adRewardData.Insert(5, CreateAdRewardData(6));
        gameSave.adRewardData.Insert(4, CreateAdRewardData(4));

        int numAdRewards = gameSave.adRewardData.Count;

        // Update all defIds to match insertion order
        for (int i = 0; i < numAdRewards; i++) {
            // From here on, defId equals the list index. Later code pairs adRewardData[i] with
            // adRewardDefs[i] and looks rewards up by index.
            gameSave.adRewardData[i].defId = i;
        }

        // Unlock new ad rewards based on previous ad watch progress
        int numUnclaimed = 0;
        for (int i = 0; i < numAdRewards; i++) {
            DataAdReward rewardData = gameSave.adRewardData[i];
            if (rewardData.unlocked && !rewardData.availableToClaim) {
                numUnclaimed++;
                Session.Log("Ad reward with def ID {0} at index {1} is unlocked and not finished", rewardData.defId, i);
            }
        }

        // If no reward is in progress, only the first locked reward is unlocked, so the player has
        // exactly one to work on.
        if (numUnclaimed == 0) {
            for (int i = 0; i < numAdRewards; i++) {
                DataAdReward rewardData = gameSave.adRewardData[i];
                if (!rewardData.unlocked) {
                    rewardData.unlocked = true;
                    Session.Log("Set ad reward with def ID {0} to unlocked", rewardData.defId);
                    break;
                }
            }
        }

        int finalNumAdRewards = gameSave.adRewardData.Count;

        int numAdRewardsAdded = finalNumAdRewards - prevNumAdRewards;
        Session.Log("There were {0} ad rewards added in this update", numAdRewardsAdded);

        // Apply ads watched towards new ad rewards
        int prevAdsRequired = 272;
        int numAdsWatched = (int)gameSave.statsData.ReadValue(GameStatType.ADS_WATCHED);
        if (numAdsWatched > prevAdsRequired) {
            int numAdsToApplyToRewards = numAdsWatched - prevAdsRequired;
            Session.Log("Player has watched {0} ads, only required 272 to earn all ad rewards before this update, applying {1} ads towards new ad rewards", numAdsWatched, numAdsToApplyToRewards);
            List<DefAdReward> adRewardDefs = Singleton<DefDataManager>.Instance.GetAdRewardDefs();
            // adRewardDefs is indexed up to finalNumAdRewards - 1, so it must have at least as
            // many entries as the save list.
            for (int i = 0; i < finalNumAdRewards; i++) {
                DefAdReward adRewardDef = adRewardDefs[i];
                DataAdReward adRewardData = gameSave.adRewardData[i];
                if (adRewardData.unlocked && !adRewardData.availableToClaim) {
                    int numForProgress = adRewardDef.numAdsRequired - adRewardData.numAdsWatched;
                    int addedToRewardProgress;
                    // This takes the smaller of the ads still needed and the surplus. For example,
                    // with 4 of 10 watched: a surplus of 3 adds 3, and a surplus of 20 adds 6 and
                    // leaves 14.
                    if(numForProgress > numAdsToApplyToRewards) {
                        // Not enough ads to finish this reward
                        addedToRewardProgress = numAdsToApplyToRewards;
                    }
                    else {
                        // We have enough ads to finish this reward
                        addedToRewardProgress = numForProgress;
                    }
                    Session.Log("Found ad reward data {0} with {1}/{2} ads watched, numAdsToApplyToRewards: {3}, adding {4} ads watched to this ad reward",
                        i, adRewardData.numAdsWatched, adRewardDef.numAdsRequired, numAdsToApplyToRewards, addedToRewardProgress);

                    adRewardData.numAdsWatched += addedToRewardProgress;
                    numAdsToApplyToRewards -= addedToRewardProgress;

                    // If we earned this reward and weren't already at the last ad reward in the list (they can't unlock the next one)
                    if(adRewardData.availableToClaim && i < finalNumAdRewards - 1) {
                        // Find the next locked ad reward and unlock it
                        for(int j = 0; j < finalNumAdRewards; j++) {
                            // Reads through PlayerDataManager rather than gameSave, which is why
                            // Update calls SetActiveGameSave before any step runs.
                            DataAdReward nextAdRewardData = Singleton<PlayerDataManager>.Instance.GetAdRewardData(j);
                            if(!nextAdRewardData.unlocked && !nextAdRewardData.availableToClaim) {
                                nextAdRewardData.unlocked = true;
                                Session.Log("Player earned ad reward {0}, unlocking ad reward {1}", adRewardDef.defId, nextAdRewardData.adRewardDef.defId);
                                break;
                            }
                        }
                    }

                    // If the reward unlocked above lies after i, the outer loop reaches it later
                    // and spends the remaining surplus there.
                    if (numAdsToApplyToRewards <= 0) {
                        break;
                    }
                }
            }
        }

        if(numAdsWatched >= 10) {
            gameSave.flags[(int)FlagType.VIEWED_UPGRADE_DIGGERS_TUTORIAL] = true;
            Session.Log("Player has watched {0} ads, setting flag", numAdsWatched);
        }
    }

    private static DataAdReward CreateAdRewardData(int defId) {
        DataAdReward adRewardData = new DataAdReward();
        adRewardData.Init(defId, false);
        return adRewardData;
    }

    private static void DebugPrintAllAdRewardData(GameSave gameSave) {
        for (int i = 0; i < gameSave.adRewardData.Count; i++) {
            DataAdReward adRewardData = gameSave.adRewardData[i];
        }
    }

    /// <summary>
    /// Only pads the list up to NUM_VALUES and never trims it. Existing values keep their
    /// positions.
    /// </summary>
    private static void AddNewTutorialTypes(GameSave gameSave) {
        // tutorialsViewed list should always have an entry for every type in the TutorialType enum
        for (int i = gameSave.tutorialsViewed.Count; i < (int)TutorialType.NUM_VALUES; i++) {
            Session.Log("GameSaveUpdates.AddNewTutorialTypes adding tutorialsViewed item at index {0} ({1})", i, (TutorialType)i);
            gameSave.tutorialsViewed.Add(false);
        }
    }

    private static void AddNewFlagTypes(GameSave gameSave) {
        // flags list should always have an entry for every type in the FlagType enum
        for (int i = gameSave.flags.Count; i < (int)FlagType.NUM_VALUES; i++) {
            Session.Log("GameSaveUpdates.AddNewFlagTypes adding flags item at index {0} ({1})", i, (FlagType)i);
            gameSave.flags.Add(false);
        }
    }

    /// <summary>
    /// Appends entries only for defs past the current Count. Existing entries must map to defs
    /// 0..Count-1 in order. Calling it again adds nothing, which is why several steps can each call
    /// it.
    /// </summary>
    private static void AddNewCashStoreItemData(GameSave gameSave) {
        // cashStoreItemData should always have an entry for every cash shop item def, add any entries that are missing
        for (int i = gameSave.cashStoreItemData.Count; i < Singleton<DefDataManager>.Instance.GetCashStoreItemDefs().Count; i++) {
            DefCashStoreItem cashShopItemDef = Singleton<DefDataManager>.Instance.GetCashStoreItemDef(i);
            Session.Log("GameSaveUpdates.AddNewCashStoreItemData adding DataCashStoreItem at index {0}, def ID: {1} -> {2}",
                i, cashShopItemDef.defId, cashShopItemDef.name);
            DataCashStoreItem cashStoreItemData = new DataCashStoreItem();
            cashStoreItemData.Init(cashShopItemDef.defId);
            gameSave.cashStoreItemData.Add(cashStoreItemData);
        }
    }

    public static void UpdateTo3(DataAccount accountData, GameSave gameSave) {
        // Initialize all new IAP flags and newly added cash store items data
        accountData.jurassicPackPurchased = false;
        accountData.powerUpBundlePurchased = false;
        accountData.packBundlePurchased = false;
        AddNewCashStoreItemData(gameSave);
    }

    public static void UpdateTo4(DataAccount accountData, GameSave gameSave) {
        accountData.currentLanguage = 0; // 0 is default language of English
    }

    public static void UpdateTo5(DataAccount accountData, GameSave gameSave) {
        if (accountData.turboTapperPackPurchased) {
            accountData.turboTapperGrandfathered = true;
        }
        else {
            accountData.turboTapperGrandfathered = false;
        }

        int maxPercentProgressEarth = gameSave.planetData[0].furthestPercentComplete;
        // statsData.Data is indexed by GameStatType, so an Add only lines up if the list held
        // exactly the previous stat count. Appends must follow the enum order of the new stats.
        gameSave.statsData.Data.Add(0.0);                   // new game stat: NUM_TIMES_MILESTONE_SHOWN
        gameSave.statsData.Data[(int)GameStatType.MILESTONE_PERCENT_TO_LAST_SHOWN] = (double)maxPercentProgressEarth;
    }

    public static void UpdateTo6(DataAccount accountData, GameSave gameSave) {
        // Initialize new IAP flags and newly added cash store items data
        AddNewCashStoreItemData(gameSave);
        accountData.rubyPackPurchased = false;
        accountData.noAdsPackPurchased = false;

        // Boss reset
        gameSave.bossData = new List<DataBoss>();
        for (int i = 0; i < Singleton<DefDataManager>.Instance.GetBossDefs().Count; i++) {
            DefBoss bossDef = Singleton<DefDataManager>.Instance.GetBossDef(i);
            Session.Log("GameSaveUpdates.UpdateTo6 adding DataBoss at index {0}, def ID: {1}", i, bossDef.defId);
            DataBoss bossData = new DataBoss();
            bossData.Init(bossDef.defId);
            gameSave.bossData.Add(bossData);
        }

        gameSave.statsData.Data.Add(0.0); // new game stat: NUM_RUBIES_COLLECTED
        gameSave.statsData.Data.Add(0.0); // new game stat: NUM_RUBIES_SPENT

        gameSave.rubies = 0;

        // Did player ever prestige?
        if (gameSave.statsData.ReadValue(GameStatType.NUM_TIMES_PRESTIGED) > 0.9) {
            gameSave.flags[(int)FlagType.BIG_BANG_ENABLED] = true;
        }

        // Backdated by the full minimum interval, so at update time that interval already counts
        // as elapsed.
        gameSave.timeRubyDropChanceIncreaseAdWatched =
            DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(Constants.MIN_SECONDS_BETWEEN_BOSS_RUBY_DROP_INCREASE_AD_OFFERS));

        DataAchievement achievementData = new DataAchievement();
        achievementData.Init(14, false, false); // Defeat A Boss achievement (def ID 14)
        gameSave.achievementData.Add(achievementData);
    }

    public static void UpdateTo7(DataAccount accountData, GameSave gameSave) {
        gameSave.flags[(int)FlagType.HEROES_TAB_MILESTONE_PENDING] = true;
        gameSave.flags[(int)FlagType.UPGRADE_DIGGERS_TUTORIAL_PENDING] = false;
    }

    public static void UpdateTo8(DataAccount accountData, GameSave gameSave) {
        if (gameSave.flags[(int)FlagType.USING_GDPR_SDK]) {
            AdMediationManagerBase.manager.SetGdprCompliance();
        }
    }

    public static void UpdateTo9(DataAccount accountData, GameSave gameSave) {
        Session.Log("GameSaveUpdates.UpdateTo9...");

        Session.Log("GameSaveUpdates.UpdateTo9 setting gameSave.timeGameInstalled to now: {0}", DateTime.UtcNow);
        // Existing saves get the time of this update, not their real install time.
        gameSave.timeGameInstalled = DateTime.UtcNow;

        // Add moon planet data, game stats, and lunar upgrade data
        bool isMoonPlanetUnlocked = false;
        Session.Log("GameSaveUpdates.UpdateTo9 adding DataPlanet for planet with def ID 1 (The Moon), is unlocked? {0}", isMoonPlanetUnlocked);
        DataPlanet planetData = new DataPlanet();
        // Assumes planetData held only index 0 before this Add, since index 1 is read as the moon
        // below.
        planetData.Init(1, isMoonPlanetUnlocked);
        gameSave.planetData.Add(planetData);
        
        Session.Log("GameSaveUpdates.UpdateTo9 creating game stats entry for MOONSTONES_EARNED game stat");
        gameSave.statsData.Data.Add(0.0); // new game stat: MOONSTONES_EARNED
        
        Session.Log("GameSaveUpdates.UpdateTo9 creating game stats entry for MOONSTONES_SPENT game stat");
        gameSave.statsData.Data.Add(0.0); // new game stat: MOONSTONES_SPENT
        
        Session.Log("GameSaveUpdates.UpdateTo9 creating game stats entry for MAX_PERCENT_PROGRESS_MOON game stat");
        gameSave.statsData.Data.Add(0.0); // new game stat: MAX_PERCENT_PROGRESS_MOON
        
        Session.Log("GameSaveUpdates.UpdateTo9 creating game stats entry for NUM_TIMES_PLANET_1_COMPLETED game stat");
        gameSave.statsData.Data.Add(0.0); // new game stat: NUM_TIMES_PLANET_1_COMPLETED
        gameSave.moonstones = 0;

        AddNewCashStoreItemData(gameSave);
        Session.Log("GameSaveUpdates.UpdateTo9 setting accountData.lunarPackPurchased to false");
        accountData.lunarPackPurchased = false;

        Session.Log("GameSaveUpdates.UpdateTo9 adding DataLunarUpgrade instances");
        gameSave.lunarUpgradeData = new List<DataLunarUpgrade>();
        foreach (DefLunarUpgrade lunarUpgradeDef in Singleton<DefDataManager>.Instance.GetLunarUpgradeDefs()) {
            DataLunarUpgrade lunarUpgradeData = new DataLunarUpgrade();
            lunarUpgradeData.Init(lunarUpgradeDef.defId);
            gameSave.lunarUpgradeData.Add(lunarUpgradeData);
        }

        int maxPercentProgressEarth = gameSave.planetData[0].furthestPercentComplete;
        DefPlanet earthDef = Singleton<DefDataManager>.Instance.GetPlanetDef(0);
        // The float casts avoid integer division. For example, 5 of 10 regions gives 50, where
        // integer math would give 0. 1 of 3 gives 33.33, which rounds up to 34.
        int progressNeededForMoonUnlock = Mathf.CeilToInt((float)earthDef.regionToUnlockNextPlanet / (float)earthDef.numRegions * 100.0f);
        if (maxPercentProgressEarth >= progressNeededForMoonUnlock) {
            DataPlanet moonPlanetData = gameSave.planetData[1];
            moonPlanetData.isUnlocked = true;
            Session.Log("GameSaveUpdates.UpdateTo9 was at {0}% complete on planet {1}, so unlocking planet {2}", maxPercentProgressEarth, earthDef.defId, moonPlanetData.defId);
        }

        Session.Log("GameSaveUpdates.UpdateTo9 adding DataAchievement for Complete The Moon achievement (def ID 15)");
        DataAchievement moonAchievementData = new DataAchievement();
        moonAchievementData.Init(15, false, false);
        gameSave.achievementData.Add(moonAchievementData);

        // If they've prestiged, enable show your best
        if (gameSave.statsData.ReadValue(GameStatType.NUM_TIMES_PRESTIGED) > 0.9) {
            gameSave.planetData[0].showYourBest = true;
        }
        else {
            gameSave.planetData[0].showYourBest = false;
        }
        Session.Log("GameSaveUpdates.UpdateTo9 set DataPlanet.showYourBest to {0} for planet 0", gameSave.planetData[0].showYourBest);

        // NOTE Patch float amounts to remove fraction amounts that shouldn't exist
        gameSave.money = Math.Round(gameSave.money);
        gameSave.pendingAwayCoins = Math.Round(gameSave.pendingAwayCoins);
        gameSave.fossils = Math.Round(gameSave.fossils);
        gameSave.pendingPrestigeFossils = Math.Round(gameSave.pendingPrestigeFossils);

        // Add new ad rewards
        bool skipLastAddedRewardUnlocking = false;
        // The Count check guards the read of index 27. If reward 27 is already claimable, the
        // first reward added below gets unlocked so the player can keep progressing.
        if (gameSave.adRewardData.Count >= 28 && gameSave.adRewardData[27].availableToClaim) {
            skipLastAddedRewardUnlocking = true;
        }
        Session.Log("GameSaveUpdates.UpdateTo9 adding DataAdReward instances for five new ad rewards");
        gameSave.adRewardData.Add(CreateAdRewardData(28));
        gameSave.adRewardData.Add(CreateAdRewardData(29));
        gameSave.adRewardData.Add(CreateAdRewardData(30));
        gameSave.adRewardData.Add(CreateAdRewardData(31));
        gameSave.adRewardData.Add(CreateAdRewardData(32));

        if(skipLastAddedRewardUnlocking) {
            Session.Log("GameSaveUpdates.UpdateTo9 ad reward 27 was available to claim, so unlocking ad reward 28 (first one added in this update)");
            // Index 28 is the first new reward only if the list held exactly 28 entries before the
            // Adds.
            gameSave.adRewardData[28].unlocked = true;
        }

        // Initialize new moonstone drop data
        gameSave.moonstoneDropData = new DataMoonstoneDrop();
        gameSave.moonstoneDropData.Init();
    }
}
