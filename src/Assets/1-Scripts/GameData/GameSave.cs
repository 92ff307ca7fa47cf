/*
 * Holds one player's saved game state as public fields: currencies, UTC timestamps for ad and
 * offer timing, and per-definition progress lists. InitWithDefaults builds a fresh save. It
 * assigns the scalars, dates some ad timers back by their minimum gap, then fills each list with
 * one entry per definition from DefDataManager and sets the first-play flag. Prestige moves
 * pending fossils into fossils, clears run money and current-game stats, and calls Prestige on the
 * hero, hero skill, digger, digger upgrade and planet entries. Prestige and
 * usingDefaultKeyBindings read those lists and keyBindings, so these must be non-null, as
 * InitWithDefaults leaves them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable lets a serializer that honours it, such as Unity's, write and read the public
/// fields below.
/// </summary>
[Serializable]
public class GameSave {

    public const string DEFAULT_KEYBINDINGS = "";

    public string uniqueId;

    public bool useScientificNotation;

    /// <summary>
    /// Prestige zeroes money and pendingAwayCoins but does not touch diamonds, rubies, moonstones
    /// or coreSamples.
    /// </summary>
    public double money;
    public int diamonds;
    public double fossils;
    /// <summary>
    /// Gathers fossils that reach the fossils balance only when Prestige runs, which then sets this
    /// back to zero.
    /// </summary>
    public double pendingPrestigeFossils;

    public int coreSamples;

    /// <summary>
    /// InitWithDefaults fills each DateTime field from DateTime.UtcNow, so these compare correctly
    /// only against UTC times.
    /// </summary>
    public DateTime timeGameClosed;
    public double pendingAwayCoins;

    public DateTime timeDoubleAwayCoinsAdOffered;
    public DateTime timeDecreaseBuildingBuildTimeAdWatched;
    public DateTime timeSpecialAdRewardOffered;
    public int previousAdOfferDefId;
    public DateTime timeStarterPackOffered;

    public int activePlanetDefId;

    public DateTime timeEarthwormDiamondsReset;
    public int numEarthwormsDroppedDiamonds;

    public DateTime timeArtifactRerollAdWatched;

    public int rubies;
    public DateTime timeRubyDropChanceIncreaseAdWatched;

    public DateTime timeGameInstalled;

    public int moonstones;

    public DataStats statsData;
    /// <summary>
    /// Indexed by casting a TutorialType to int; InitTutorialData gives it one bool per enum value
    /// below TutorialType.NUM_VALUES.
    /// </summary>
    public List<bool> tutorialsViewed;
    public List<int> pendingTutorialIds;
    /// <summary>
    /// Indexed by casting a FlagType to int; InitFlagData sizes it to FlagType.NUM_VALUES, so a
    /// value at or past that count is out of range.
    /// </summary>
    public List<bool> flags;
    public DataMoonstoneDrop moonstoneDropData;

    public List<DataAchievement> achievementData;

    public string keyBindings;
    /// <summary>
    /// Each list holds one entry per definition from DefDataManager, in the order the definitions
    /// are returned; Prestige resets only the hero, hero skill, digger, digger upgrade and planet
    /// lists.
    /// </summary>
    public List<DataHero> heroData;
    public List<DataHeroSkill> heroSkillData;
    public List<DataDigger> diggerData;
    public List<DataDiggerUpgrade> diggerUpgradeData;
    public List<DataBuilding> buildingData;
    public List<DataCashStoreItem> cashStoreItemData;
    public List<DataAdOffer> adOfferData;
    public List<DataAdReward> adRewardData;
    public List<DataArtifact> artifactData;
    public List<DataPlanet> planetData;
    public List<DataBoss> bossData;
    public List<DataLunarUpgrade> lunarUpgradeData;

    /// <summary>
    /// Assigns each instance field for a brand-new save: scalars first, then the stats and
    /// moonstone drop objects, then the lists. The flag write at the end depends on InitFlagData
    /// having created flags.
    /// </summary>
    public void InitWithDefaults(string uniqueId) {
        this.uniqueId = uniqueId;
        useScientificNotation = false;

        money = 0;
        diamonds = 0;
        fossils = 0;
        pendingPrestigeFossils = 0;

        coreSamples = 0;

        timeGameClosed = DateTime.UtcNow;
        pendingAwayCoins = 0;

        // Dating these ad timers back by their minimum gap means the full gap has already passed
        // when the save is made. For example, a 600 s gap stores now minus 600 s, so 600 s have
        // elapsed at once. timeSpecialAdRewardOffered and timeStarterPackOffered instead start at
        // now, with nothing elapsed.
        timeDoubleAwayCoinsAdOffered =
            DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(Constants.MIN_SECONDS_BETWEEN_DOUBLE_AWAY_COIN_AD_OFFERS));
        timeDecreaseBuildingBuildTimeAdWatched =
            DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(Constants.MIN_SECONDS_BETWEEN_BUILD_TIME_HOURS_REDUCED_AD_OFFERS));
        timeSpecialAdRewardOffered = DateTime.UtcNow;
        previousAdOfferDefId = -1;    // Start with no previous ad offer, -1 is the invalid ID, so, no previous
        timeStarterPackOffered = DateTime.UtcNow;

        activePlanetDefId = 0;

        timeEarthwormDiamondsReset = DateTime.UtcNow;
        numEarthwormsDroppedDiamonds = 0;

        timeArtifactRerollAdWatched =
            DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(Constants.MIN_SECONDS_BETWEEN_ARTIFACT_REROLL_AD_OFFERS));

        rubies = 0;
        timeRubyDropChanceIncreaseAdWatched =
            DateTime.UtcNow.Subtract(TimeSpan.FromSeconds(Constants.MIN_SECONDS_BETWEEN_BOSS_RUBY_DROP_INCREASE_AD_OFFERS));

        timeGameInstalled = DateTime.UtcNow;

        moonstones = 0;

        // Each of these objects is created and then set up through its own Init before any list is
        // built.
        statsData = new DataStats();
        statsData.Init();

        moonstoneDropData = new DataMoonstoneDrop();
        moonstoneDropData.Init();

        InitFlagData();
        InitAchievementData();
        InitTutorialData();
        InitHeroData();
        InitHeroSkillData();
        InitDiggerData();
        InitDiggerUpgradeData();
        InitBuildingData();
        InitCashStoreItemData();
        InitAdOfferData();
        InitAdRewardData();
        InitArtifactData();
        InitPlanetData();
        InitBossData();
        InitLunarUpgradeData();
        InitKeyBindings();

        // Runs last because flags is null until InitFlagData fills it with false; indexing it
        // earlier would throw.
        flags[(int)(FlagType.BEFORE_GAMEPLAY_FIRST_TIME)] = true;
    }

    /// <summary>
    /// Turns the run's pending fossils into banked fossils and resets run progress. For example,
    /// with fossils 100, pending 40 and giveDoubleFossils true, 40 × 2 = 80 is added, so fossils
    /// becomes 180 and pending becomes 0.
    /// </summary>
    public void Prestige(bool giveDoubleFossils = false) {
        double fossilsToAdd = pendingPrestigeFossils;
        if (giveDoubleFossils) {
            fossilsToAdd *= 2.0;
        }
        fossils += fossilsToAdd;
        pendingPrestigeFossils = 0.0;

        // Coins from the run and any uncollected away coins are dropped, while the fossils just
        // added stay.
        money = 0;
        pendingAwayCoins = 0;

        // Increment lifetime stat: NUM_TIMES_PRESTIGED
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_PRESTIGED, 1.0);
        // The stat is incremented before this line, so the count read here already includes this
        // prestige.
        Session.Log("Player triggered a Big Bang, has triggered {0} Big Bangs so far", Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NUM_TIMES_PRESTIGED));

        // Reset current game stats
        foreach (DefGameStatType gameStatTypeDef in Singleton<DefDataManager>.Instance.GetGameStatTypeDefs()) {
            // Only stats whose def has isCurGameStat set are zeroed in statsData, keyed by defId;
            // all other stats keep their values.
            if (gameStatTypeDef.isCurGameStat) {
                statsData.WriteValue(gameStatTypeDef.defId, 0.0);
            }
        }

        // The reset rules for each entry live in its own Prestige method; this loop only visits
        // every entry.
        foreach (DataHero heroData in heroData) {
            heroData.Prestige();
        }

        foreach (DataHeroSkill heroSkillData in heroSkillData) {
            heroSkillData.Prestige();
        }

        foreach (DataDigger diggerData in diggerData) {
            diggerData.Prestige();
        }

        foreach (DataDiggerUpgrade diggerUpgradeData in diggerUpgradeData) {
            diggerUpgradeData.Prestige();
        }
        foreach (DataPlanet planetData in planetData) {
            planetData.Prestige();
        }

        // NOTE: don't reset buildingData, artifactData, bossData here
    }

    /// <summary>
    /// Adds one false per FlagType value below NUM_VALUES; for example, NUM_VALUES 5 gives indexes
    /// 0 to 4.
    /// </summary>
    private void InitFlagData() {
        flags = new List<bool>();
        for (int i = 0; i < (int)FlagType.NUM_VALUES; i++) {
            flags.Add(false);
        }
    }

    /// <summary>
    /// Creates one achievement entry per def and passes false for both of Init's boolean arguments.
    /// </summary>
    private void InitAchievementData() {
        achievementData = new List<DataAchievement>();
        foreach (DefAchievement achievementDef in Singleton<DefDataManager>.Instance.GetAchievementDefs()) {
            DataAchievement achievementData = new DataAchievement();
            achievementData.Init(achievementDef.defId, false, false);
            this.achievementData.Add(achievementData);
        }
    }

    private void InitTutorialData() {
        tutorialsViewed = new List<bool>();
        for (int i = 0; i < (int)TutorialType.NUM_VALUES; i++) {
            tutorialsViewed.Add(false);
        }
        // Starts as an empty list, with no tutorial queued.
        pendingTutorialIds = new List<int>();
    }

    /// <summary>
    /// Hero, digger, ad reward and planet entries copy startsUnlocked from their defs, and hero and
    /// hero skill entries also copy startLevel. In this class those def values are read only here,
    /// when a fresh save is built.
    /// </summary>
    private void InitHeroData() {
        heroData = new List<DataHero>();
        foreach (DefHero heroDef in Singleton<DefDataManager>.Instance.GetHeroDefs()) {
            DataHero heroData = new DataHero();
            heroData.Init(heroDef.defId, heroDef.startsUnlocked, heroDef.startLevel);
            this.heroData.Add(heroData);
        }
    }

    private void InitHeroSkillData() {
        heroSkillData = new List<DataHeroSkill>();
        foreach (DefHeroSkill heroSkillDef in Singleton<DefDataManager>.Instance.GetHeroSkillDefs()) {
            DataHeroSkill heroSkillData = new DataHeroSkill();
            heroSkillData.Init(heroSkillDef.defId, heroSkillDef.startLevel);
            this.heroSkillData.Add(heroSkillData);
        }
    }

    private void InitDiggerData() {
        diggerData = new List<DataDigger>();
        foreach (DefDigger diggerDef in Singleton<DefDataManager>.Instance.GetDiggerDefs()) {
            DataDigger diggerData = new DataDigger();
            diggerData.Init(diggerDef.defId, diggerDef.startsUnlocked);
            this.diggerData.Add(diggerData);
        }
    }

    private void InitDiggerUpgradeData() {
        diggerUpgradeData = new List<DataDiggerUpgrade>();
        foreach (DefDiggerUpgrade diggerUpgradeDef in Singleton<DefDataManager>.Instance.GetDiggerUpgradeDefs()) {
            DataDiggerUpgrade diggerUpgradeData = new DataDiggerUpgrade();
            diggerUpgradeData.Init(diggerUpgradeDef.defId);
            this.diggerUpgradeData.Add(diggerUpgradeData);
        }
    }

    /// <summary>
    /// Building, cash store item, ad offer, artifact, boss, digger upgrade and lunar upgrade
    /// entries are set up from the def id alone.
    /// </summary>
    private void InitBuildingData() {
        buildingData = new List<DataBuilding>();
        foreach (DefBuilding buildingDef in Singleton<DefDataManager>.Instance.GetBuildingDefs()) {
            DataBuilding buildingData = new DataBuilding();
            buildingData.Init(buildingDef.defId);
            this.buildingData.Add(buildingData);
        }
    }

    private void InitCashStoreItemData() {
        cashStoreItemData = new List<DataCashStoreItem>();
        foreach (DefCashStoreItem cashStoreItemDef in Singleton<DefDataManager>.Instance.GetCashStoreItemDefs()) {
            DataCashStoreItem cashStoreItemData = new DataCashStoreItem();
            cashStoreItemData.Init(cashStoreItemDef.defId);
            this.cashStoreItemData.Add(cashStoreItemData);
        }
    }

    private void InitAdOfferData() {
        adOfferData = new List<DataAdOffer>();
        foreach (DefAdOffer adOfferDef in Singleton<DefDataManager>.Instance.GetAdOfferDefs()) {
            DataAdOffer adOfferData = new DataAdOffer();
            adOfferData.Init(adOfferDef.defId);
            this.adOfferData.Add(adOfferData);
        }
    }

    private void InitAdRewardData() {
        adRewardData = new List<DataAdReward>();
        foreach (DefAdReward adRewardDef in Singleton<DefDataManager>.Instance.GetAdRewardDefs()) {
            DataAdReward adRewardData = new DataAdReward();
            adRewardData.Init(adRewardDef.defId, adRewardDef.startsUnlocked);
            this.adRewardData.Add(adRewardData);
        }
    }

    private void InitArtifactData() {
        artifactData = new List<DataArtifact>();
        foreach (DefArtifact artifactDef in Singleton<DefDataManager>.Instance.GetArtifactDefs()) {
            DataArtifact artifactData = new DataArtifact();
            artifactData.Init(artifactDef.defId);
            this.artifactData.Add(artifactData);
        }
    }

    private void InitPlanetData() {
        planetData = new List<DataPlanet>();
        foreach (DefPlanet planetDef in Singleton<DefDataManager>.Instance.GetPlanetDefs()) {
            DataPlanet planetData = new DataPlanet();
            planetData.Init(planetDef.defId, planetDef.startsUnlocked);
            this.planetData.Add(planetData);
        }
    }

    private void InitBossData() {
        bossData = new List<DataBoss>();
        foreach (DefBoss bossDef in Singleton<DefDataManager>.Instance.GetBossDefs()) {
            DataBoss bossData = new DataBoss();
            bossData.Init(bossDef.defId);
            this.bossData.Add(bossData);
        }
    }

    private void InitLunarUpgradeData() {
        lunarUpgradeData = new List<DataLunarUpgrade>();
        foreach (DefLunarUpgrade lunarUpgradeDef in Singleton<DefDataManager>.Instance.GetLunarUpgradeDefs()) {
            DataLunarUpgrade lunarUpgradeData = new DataLunarUpgrade();
            lunarUpgradeData.Init(lunarUpgradeDef.defId);
            this.lunarUpgradeData.Add(lunarUpgradeData);
        }
    }

    /// <summary>
    /// Stores the same value that usingDefaultKeyBindings compares against, so a fresh save reports
    /// default bindings.
    /// </summary>
    private void InitKeyBindings() {
        keyBindings = string.Empty;
    }

    /// <summary>
    /// Calls Equals on keyBindings, so keyBindings must be non-null. The result is true only while
    /// keyBindings still holds what InitKeyBindings stored.
    /// </summary>
    public bool usingDefaultKeyBindings {
        get { return keyBindings.Equals(string.Empty); }
    }

    /// <summary>
    /// Both operands are UTC; if the device clock reads earlier than timeGameInstalled, the
    /// TimeSpan is negative.
    /// </summary>
    public TimeSpan TimeSinceGameInstalled() {
        return DateTime.UtcNow.Subtract(timeGameInstalled);
    }

    public void DumpSaveData() {
    }
}
