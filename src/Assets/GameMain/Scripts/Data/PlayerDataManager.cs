#define ENABLE_SESSION_LOG

using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

#if ENABLE_SESSION_LOG
using DBG = Session;
#endif

public class PlayerDataManager : PersistentSingleton<PlayerDataManager>
{
    public const int GAME_SAVE_VERSION = 9;
    private const string GAME_SAVE_NAME = "taptapdig_save";
    public const string GAME_SAVE_FILE_EXTENSION = "ttd";

    // all music is stored in one playlist
    private const string PLAYLIST_NAME = "GameMusic";

    private DateTime mPrevDateTime;
    private GameSave mActiveGameSave;
    private AchievementManager mAchievementManager;
    private GameSaveManager mGameSaveManager;
    private bool mSaveDataIsNewerThanGameSaveVersion;
    private string mPendingBase64SaveDataToImport;
    private bool mPendingBase64SaveDataToImportIsCompressed;
    private string mCurPlaylistName = "none";

    private DefPlanet mActivePlanetDef;
    private DataPlanet mActivePlanetData;

    public delegate void SaveDataLoaded();
    public static event SaveDataLoaded OnSaveDataLoaded;
    public void TriggerSaveDataLoaded()
    {
        if (OnSaveDataLoaded != null)
        {
            OnSaveDataLoaded();
        }
    }

    public delegate void ApplicationResumed(float elapsedTimeS, DateTime curDateTime);
    public static event ApplicationResumed OnApplicationResumed;

    public delegate void NumberFormatToggled(bool useScientificNotation);
    public static event NumberFormatToggled OnNumberFormatToggled;

    public delegate void MoneyModified(double totalMoney, double deltaMoney);
    public static event MoneyModified OnMoneyModified;
    void TriggerMoneyModified(double totalMoney, double deltaMoney)
    {
        if (OnMoneyModified != null)
        {
            OnMoneyModified(totalMoney, deltaMoney);
        }
    }

    public delegate void DiamondsModified(int totalDiamonds, int deltaDiamonds);
    public static event DiamondsModified OnDiamondsModified;

    public delegate void FossilsModified();
    public static event FossilsModified OnFossilsModified;

    public delegate void CoreSamplesModified(int totalCoreSamples, int deltaCoreSamples);
    public static event CoreSamplesModified OnCoreSamplesModified;

    public delegate void RubiesModified(int totalRubies, int deltaRubies);
    public static event RubiesModified OnRubiesModified;

    public delegate void MoonstonesModified(int totalMoonstones, int deltaMoonstones);
    public static event MoonstonesModified OnMoonstonesModified;

    public delegate void PendingAwayCoinsModified();
    public static event PendingAwayCoinsModified OnPendingAwayCoinsModified;

    public delegate void ApplicationQuitBeforeSaving();
    public static event ApplicationQuitBeforeSaving OnApplicationQuitBeforeSaving;

    public delegate void ApplicationPauseBeforeSaving();
    public static event ApplicationPauseBeforeSaving OnApplicationPauseBeforeSaving;

    public delegate void StarterPackPurchased();
    public static event StarterPackPurchased OnStarterPackPurchased;

    public delegate void TurboTapperPackPurchased();
    public static event TurboTapperPackPurchased OnTurboTapperPackPurchased;

    public delegate void ProspectorPackPurchased();
    public static event ProspectorPackPurchased OnProspectorPackPurchased;

    public delegate void JurassicPackPurchased();
    public static event JurassicPackPurchased OnJurassicPackPurchased;

    public delegate void PackBundlePurchased();
    public static event PackBundlePurchased OnPackBundlePurchased;

    public delegate void PowerUpBundlePurchased();
    public static event PowerUpBundlePurchased OnPowerUpBundlePurchased;

    public delegate void RubyPackPurchased();
    public static event RubyPackPurchased OnRubyPackPurchased;

    public delegate void NoAdsPackPurchased();
    public static event NoAdsPackPurchased OnNoAdsPackPurchased;

    public delegate void LunarPackPurchased();
    public static event LunarPackPurchased OnLunarPackPurchased;

    public override void Awake()
    {
        base.Awake();

        mPrevDateTime = DateTime.UtcNow;

        LoadData();
    }

    void LoadData()
    {
        mGameSaveManager = new GameSaveManager(fileNameAndPath);
        if (mGameSaveManager.dataExists)
        {
            mActiveGameSave = mGameSaveManager.gameSave;

            DoubleExtensions.SetUseScientificNotation(useScientificNotation);

            mActiveGameSave.DumpSaveData();
        }
        else
        {
            mGameSaveManager.CreateNewSaveData(GAME_SAVE_VERSION);

            SetActiveGameSave();
        }

        if (mGameSaveManager.accountData.saveFileVersion > GAME_SAVE_VERSION)
        {
            mSaveDataIsNewerThanGameSaveVersion = true;
        }

        GameSaveUpdates.Update(mGameSaveManager.accountData, mGameSaveManager.gameSave, GAME_SAVE_VERSION);

        InitLocalization();

        CheckDefChanges();

        SetActivePlanet(mActiveGameSave.activePlanetDefId);

        DBG.Log("Total Play Time: {0}", Helpers.FormatTimeHoursMinutesAndSeconds((int)ReadStat(GameStatType.PLAY_TIME)));
        
        FinalInit();

        UpdateMusicVolume();
        UpdateSoundVolume();

        if (mGameSaveManager.accountData.highPerformance)
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 30;
        }

        TriggerSaveDataLoaded();
    }

    void InitLocalization()
    {
        switch ((LocLanguageType)mGameSaveManager.accountData.currentLanguage)
        {
            case LocLanguageType.English:
                L.language = "English";
                break;

            case LocLanguageType.BrazilianPortuguese:
                L.language = "Portuguese (Brazil)";
                break;

            case LocLanguageType.Russian:
                L.language = "Russian (Russia)";
                break;

            case LocLanguageType.French:
                L.language = "French";
                break;

            case LocLanguageType.German:
                L.language = "German";
                break;

            case LocLanguageType.Italian:
                L.language = "Italian";
                break;

            case LocLanguageType.SpanishLatinAmerica:
                L.language = "Spanish (Latin America)";
                break;

            default:
                Debug.LogError("PlayerDataManager.InitLocalization - unhandled LocLanguageType {0}", (LocLanguageType)mGameSaveManager.accountData.currentLanguage);
                break;
        }
    }

    public void ResetSaveData()
    {
        // Hold onto the uniqueId for stat logging
        string uniqueId = mGameSaveManager.gameSave.uniqueId;

        GameSave gameSave = new GameSave();
        gameSave.InitWithDefaults(uniqueId);

        mGameSaveManager.gameSave = gameSave;

        SetActiveGameSave();

        mPrevDateTime = DateTime.UtcNow;

        FinalInit();
    }

    public void SetActiveGameSave()
    {
        mActiveGameSave = mGameSaveManager.gameSave;
        if (mAchievementManager == null)
        {
            mAchievementManager = new AchievementManager(this);
        }
        mAchievementManager.CacheValues(mActiveGameSave.achievementData);
    }

    public void SaveData(bool saveInAllLocations = true)
    {
        if (mSaveDataIsNewerThanGameSaveVersion)
        {
            return;
        }

        mGameSaveManager.Save(saveInAllLocations);
    }

    public bool saveDataIsNewerThanGameSaveVersion
    {
        get { return mSaveDataIsNewerThanGameSaveVersion; }
    }

    public int gameSaveVersion
    {
        get { return mGameSaveManager.accountData.saveFileVersion; }
    }

    public static string fileNameAndPath
    {
        get { return string.Format("{0}/{1}.{2}", Application.persistentDataPath, GAME_SAVE_NAME, GAME_SAVE_FILE_EXTENSION); }
    }

    public string GetCurrentGameSaveAsBase64()
    {
        return mGameSaveManager.GetCurrentGameSaveAsBase64();
    }

    public string GetCurrentGameSaveAsBase64Compressed()
    {
        return mGameSaveManager.GetCurrentGameSaveAsBase64Compressed();
    }

    public void SetPendingBase64SaveDataToImport(string base64SaveData)
    {
        mPendingBase64SaveDataToImport = base64SaveData;
        mPendingBase64SaveDataToImportIsCompressed = false;
    }

    public void SetPendingBase64SaveDataToImportCompressed(string base64SaveData)
    {
        mPendingBase64SaveDataToImport = base64SaveData;
        mPendingBase64SaveDataToImportIsCompressed = true;
    }

    public bool CheckAndLoadPendingBase64SaveData()
    {
        if (mPendingBase64SaveDataToImport != null && mPendingBase64SaveDataToImport.Length > 0)
        {
            if (!mGameSaveManager.InjectSaveData(mPendingBase64SaveDataToImport, mPendingBase64SaveDataToImportIsCompressed))
            {
                DBG.Log("Error importing pending save data, resuming game with player's current save data");
                mPendingBase64SaveDataToImport = null;
                return false;
            }

            mActiveGameSave = mGameSaveManager.gameSave;

            DoubleExtensions.SetUseScientificNotation(useScientificNotation);

            GameSaveUpdates.Update(mGameSaveManager.accountData, mGameSaveManager.gameSave, GAME_SAVE_VERSION);

            InitLocalization();
            CheckDefChanges();

            SetActivePlanet(mActiveGameSave.activePlanetDefId);

            DBG.Log("Total Play Time: {0}", Helpers.FormatTimeHoursMinutesAndSeconds((int)ReadStat(GameStatType.PLAY_TIME)));

            FinalInit();

            UpdateMusicVolume();
            UpdateSoundVolume();

            if (mGameSaveManager.accountData.highPerformance)
            {
                Application.targetFrameRate = 60;
            }
            else
            {
                Application.targetFrameRate = 30;
            }

            mPendingBase64SaveDataToImport = null;

            return true;
        }

        return false;
    }

    void CheckDefChanges()
    {
        SetActiveGameSave();
    }

    void FinalInit()
    {
        if (mAchievementManager == null)
        {
            mAchievementManager = new AchievementManager(this);
        }
        mAchievementManager.CacheValues(mActiveGameSave.achievementData);

        SaveData();
    }

    public bool TutorialHasBeenViewed(int tutorialType)
    {
        return mActiveGameSave.tutorialsViewed[tutorialType];
    }

    public bool TutorialHasBeenViewed(TutorialType tutorialType)
    {
        return mActiveGameSave.tutorialsViewed[(int)tutorialType];
    }

    public void MarkTutorialAsViewed(TutorialType tutorialType)
    {
        mActiveGameSave.tutorialsViewed[(int)tutorialType] = true;
    }

    public List<int> pendingTutorialIds
    {
        get { return mActiveGameSave.pendingTutorialIds; }
    }

    public bool FlagIsSet(FlagType flagType)
    {
        return mActiveGameSave.flags[(int) flagType];
    }

    public void SetFlag(FlagType flagType)
    {
        mActiveGameSave.flags[(int)flagType] = true;
    }

    public void ClearFlag(FlagType flagType)
    {
        mActiveGameSave.flags[(int)flagType] = false;
    }

    public void ModifyAchievementPointsStat(int delta)
    {
        mActiveGameSave.statsData.ModifyValue(GameStatType.ACHIEVEMENT_POINTS, delta);
    }

    public void ModifyPlayTime(double deltaSeconds)
    {
        mActiveGameSave.statsData.Data[(int)GameStatType.PLAY_TIME] += deltaSeconds;

        mActiveGameSave.statsData.Data[(int)GameStatType.PLAY_TIME_THIS_PLANET] += deltaSeconds;
    }

    public double ReadStat(int statType)
    {
        return mActiveGameSave.statsData.ReadValue((GameStatType)statType);
    }

    public double ReadStat(GameStatType statType)
    {
        return mActiveGameSave.statsData.ReadValue(statType);
    }

    public int ReadStatInt(GameStatType statType)
    {
        return (int)Math.Floor(mActiveGameSave.statsData.ReadValue(statType));
    }

    public void SetStat(GameStatType statType, double value)
    {
        mActiveGameSave.statsData.WriteValue(statType, value);
    }

    public void ModifyStat(GameStatType statType, double delta)
    {
        mActiveGameSave.statsData.ModifyValue(statType, delta);
        mAchievementManager.CheckAchievementProgress((int)statType);
    }

    public bool ModifyStatIfLarger(GameStatType statType, double value)
    {
        var changed = mActiveGameSave.statsData.WriteValueIfLarger(statType, value);
        if (changed)
        {
            mAchievementManager.CheckAchievementProgress((int)statType);
        }

        return changed;
    }

    public bool ModifyStatIfSmaller(GameStatType statType, double value)
    {
        var changed = mActiveGameSave.statsData.WriteValueIfSmaller(statType, value);
        if (changed)
        {
            mAchievementManager.CheckAchievementProgress((int)statType);
        }

        return changed;
    }

    public void RecordAchievementSyncSuccess(string achievementId)
    {
        mAchievementManager.RecordAchievementSyncSuccess(achievementId);
    }

    public void CheckAddedAchievements()
    {
        mAchievementManager.CheckAchievementProgressAddedInUpdate();
    }

    public bool gemDoublerActive
    {
        get
        {
            return false;
        }
    }

    public void AwardMoney(double money, bool modifyGlobalStats = true)
    {
        mActiveGameSave.money += money;

        if (modifyGlobalStats)
        {
            ModifyStat(GameStatType.MONEY_EARNED, money);
            ModifyStat(GameStatType.CUR_GAME_MONEY_EARNED, money);
        }

        TriggerMoneyModified(mActiveGameSave.money, money);
    }

    public void SpendMoney(double money)
    {
        if (mActiveGameSave.money < money)
        {
            Debug.LogError("Attempted to spend ${0} but player only has ${1}, how did this happen?", money, mActiveGameSave.money);
            return;
        }

        mActiveGameSave.money -= money;
        ModifyStat(GameStatType.MONEY_SPENT, money);
        ModifyStat(GameStatType.CUR_GAME_MONEY_SPENT, money);

        TriggerMoneyModified(mActiveGameSave.money, money);
    }

    public bool CanAffordPurchaseWithMoney(double cost)
    {
        return mActiveGameSave.money >= cost;
    }

    public double curMoney
    {
        get { return mActiveGameSave.money; }
    }

    public void AwardDiamonds(int diamonds, bool modifyGlobalStats = true)
    {
        mActiveGameSave.diamonds += diamonds;

        if (modifyGlobalStats)
        {
            ModifyStat(GameStatType.DIAMONDS_EARNED, diamonds);
        }

        if (OnDiamondsModified != null)
        {
            OnDiamondsModified(mActiveGameSave.diamonds, diamonds);
        }
    }

    public void SpendDiamonds(int diamonds)
    {
        if (mActiveGameSave.diamonds < diamonds)
        {
            Debug.LogError("Attempted to spend {0} diamonds but player only has {1} diamonds, how did this happen?", diamonds, mActiveGameSave.diamonds);
            return;
        }

        mActiveGameSave.diamonds -= diamonds;
        ModifyStat(GameStatType.DIAMONDS_SPENT, diamonds);

        if (OnDiamondsModified != null)
        {
            OnDiamondsModified(mActiveGameSave.diamonds, diamonds);
        }
    }

    public bool CanAffordPurchaseWithDiamonds(int cost)
    {
        return mActiveGameSave.diamonds >= cost;
    }

    public int curDiamonds
    {
        get { return mActiveGameSave.diamonds; }
    }

    public void AwardPendingPrestigeFossils(double fossils, bool modifyGlobalStats = true)
    {
        mActiveGameSave.pendingPrestigeFossils += fossils;

        if (modifyGlobalStats)
        {
            if (ReadStat(GameStatType.FOSSILS_EARNED) < 0.9)
            {
                Singleton<TutorialManager>.Instance.ShowTutorialTryUntilShown(TutorialType.PENDING_FOSSIL_COLLECTED);
            }

            ModifyStat(GameStatType.FOSSILS_EARNED, fossils);
        }

        ModifyStatIfLarger(GameStatType.MAX_PENDING_FOSSILS, mActiveGameSave.pendingPrestigeFossils);

        if (OnFossilsModified != null)
        {
            OnFossilsModified();
        }
    }

    public void AwardFossils(double fossils, bool modifyGlobalStats = true)
    {
        mActiveGameSave.fossils += fossils;

        if (OnFossilsModified != null)
        {
            OnFossilsModified();
        }

        Singleton<ClickGame>.Instance.player.RecalculateFossilDamageMultiplier();
    }

    public void SpendFossils(double fossils)
    {
        if (mActiveGameSave.fossils < fossils)
        {
            Debug.LogError("Attempted to spend {0} fossils but player only has {1} fossils, how did this happen?", fossils, mActiveGameSave.fossils);
            return;
        }

        mActiveGameSave.fossils -= fossils;
        ModifyStat(GameStatType.FOSSILS_SPENT, fossils);

        Singleton<ClickGame>.Instance.player.RecalculateFossilDamageMultiplier();

        if (OnFossilsModified != null)
        {
            OnFossilsModified();
        }
    }

    public bool CanAffordPurchaseWithFossils(double cost)
    {
        return mActiveGameSave.fossils >= cost;
    }

    public double curPendingPrestigeFossils
    {
        get { return mActiveGameSave.pendingPrestigeFossils; }
    }

    public double curFossils
    {
        get { return mActiveGameSave.fossils; }
    }

    public void AwardCoreSamples(int coreSamples, bool modifyGlobalStats = true)
    {
        mActiveGameSave.coreSamples += coreSamples;

        if (modifyGlobalStats)
        {
            if (ReadStat(GameStatType.CORE_SAMPLES_EARNED) < 0.9)
            {
                Singleton<TutorialManager>.Instance.ShowTutorialTryUntilShown(TutorialType.CORE_SAMPLE);
            }

            ModifyStat(GameStatType.CORE_SAMPLES_EARNED, coreSamples);
        }

        if (OnCoreSamplesModified != null)
        {
            OnCoreSamplesModified(mActiveGameSave.coreSamples, coreSamples);
        }

        Singleton<ClickGame>.Instance.player.RecalculateCoreSampleDamageMultiplier();
    }

    public int curCoreSamples
    {
        get { return mActiveGameSave.coreSamples; }
    }

    public void AwardRubies(int rubies, bool modifyGlobalStats = true)
    {
        if (!Singleton<ClickGame>.Instance.bossManager.allowRubies)
        {
            return;
        }

        mActiveGameSave.rubies += rubies;

        if (modifyGlobalStats)
        {
            ModifyStat(GameStatType.RUBIES_EARNED, rubies);
        }

        if (OnRubiesModified != null)
        {
            OnRubiesModified(mActiveGameSave.rubies, rubies);
        }
    }

    public int curRubies
    {
        get { return mActiveGameSave.rubies; }
    }

    public void ResetRubiesToZero()
    {
        mActiveGameSave.rubies = 0;
    }

    public void AwardMoonstones(int moonstones, bool modifyGlobalStats = true)
    {

        mActiveGameSave.moonstones += moonstones;

        if (modifyGlobalStats)
        {
            ModifyStat(GameStatType.MOONSTONES_EARNED, moonstones);

            if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.LUNAR_STORE_BUTTON))
            {
                Singleton<TutorialManager>.Instance.ShowTutorialTryUntilShown(TutorialType.LUNAR_STORE_BUTTON);
            }
        }

        if (OnMoonstonesModified != null)
        {
            OnMoonstonesModified(mActiveGameSave.moonstones, moonstones);
        }
    }

    public void SpendMoonstones(int moonstones)
    {
        if (mActiveGameSave.moonstones < moonstones)
        {
            Debug.LogError(String.Format("Attempted to spend {0} moonstones but player only has {1} moonstones, how did this happen?", moonstones, mActiveGameSave.moonstones));
            return;
        }

        mActiveGameSave.moonstones -= moonstones;
        ModifyStat(GameStatType.MOONSTONES_SPENT, moonstones);

        if (OnMoonstonesModified != null)
        {
            OnMoonstonesModified(mActiveGameSave.moonstones, moonstones);
        }
    }

    public bool CanAffordPurchaseWithMoonstones(int cost)
    {
        return mActiveGameSave.moonstones >= cost;
    }

    public int curMoonstones
    {
        get { return mActiveGameSave.moonstones; }
    }

    public void Prestige(bool giveDoubleFossils = false)
    {
        foreach (var planetData in mActiveGameSave.planetData)
        {
            if (!planetData.showYourBest && planetData.isUnlocked && planetData.curLayerId > 0)
            {
                planetData.showYourBest = true;
            }
        }

        SetActivePlanet((int)PlanetDefType.EARTH);

        mActiveGameSave.Prestige(giveDoubleFossils);

        MarkTutorialAsViewed(TutorialType.HIRE_BENEFACTORS_1);

        if (!FlagIsSet(FlagType.SHOW_BUILDING_LIST_ITEMS))
        {
            SetFlag(FlagType.SHOW_BUILDING_LIST_ITEMS);
        }

        if (ReadStat(GameStatType.NUM_TIMES_PRESTIGED) > 0.9 && !FlagIsSet(FlagType.SHOW_BOSSES))
        {
            SetFlag(FlagType.SHOW_BOSSES);
        }

        GameCenterManagerBase.manager.ReportScoreForCategory((int)ReadStat(GameStatType.NUM_TIMES_PRESTIGED), GameCenterLeaderboardType.GetLeaderboardTypeName(GameCenterLeaderboardType.NUM_TIMES_PRESTIGED));
        GameCenterManagerBase.manager.ReportScoreForCategory((int)ReadStat(GameStatType.NORMAL_GROUND_LAYERS_DESTROYED), GameCenterLeaderboardType.GetLeaderboardTypeName(GameCenterLeaderboardType.NUM_DIRT_LAYERS_DESTROYED));
        GameCenterManagerBase.manager.ReportScoreForCategory((int)ReadStat(GameStatType.TAPS), GameCenterLeaderboardType.GetLeaderboardTypeName(GameCenterLeaderboardType.NUM_TAPS));

        Singleton<ClickGame>.Instance.player.InitializeCharacter();
    }

    public string keyBindings
    {
        get { return mActiveGameSave.keyBindings; }
        set
        {
            DBG.Log("Current key bindings saved");
            mActiveGameSave.keyBindings = value;
        }
    }

    public bool usingDefaultKeyBindings
    {
        get { return mActiveGameSave.usingDefaultKeyBindings; }
    }

    public void PurchaseDiggerUpgrade(DefDiggerUpgrade diggerUpgradeDef, bool callRecalculatedps = true)
    {
        double cost = diggerUpgradeDef.cost;

        diggerUpgradeDef.diggerUpgradeData.isPurchased = true;

        switch ((PlayerStatType)diggerUpgradeDef.playerStatTypeDefId)
        {
            case PlayerStatType.DamageMultiplierDiggerUpgradesAllDamage:
                Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierDiggerUpgradesAllDamage(diggerUpgradeDef.effectAmount / 100.0d);
                break;

            case PlayerStatType.MoneyMultiplierDiggerUpgrades:
                Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierDiggerUpgrades(diggerUpgradeDef.effectAmount / 100.0d);
                break;

            case PlayerStatType.DamageMultiplierDiggerUpgradesClickDamage:
                Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierDiggerUpgradesClickDamage(diggerUpgradeDef.effectAmount / 100.0d);
                break;

            case PlayerStatType.DamageMultiplierHeroSleepingAllDiggers:
                Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierHeroSleepingAllDiggers(diggerUpgradeDef.effectAmount / 100.0d);
                break;

            case PlayerStatType.DamageMultiplierDigger0:
            case PlayerStatType.DamageMultiplierDigger1:
            case PlayerStatType.DamageMultiplierDigger2:
            case PlayerStatType.DamageMultiplierDigger3:
            case PlayerStatType.DamageMultiplierDigger4:
            case PlayerStatType.DamageMultiplierDigger5:
            case PlayerStatType.DamageMultiplierDigger6:
            case PlayerStatType.DamageMultiplierDigger7:
            case PlayerStatType.DamageMultiplierDigger8:
            case PlayerStatType.DamageMultiplierDigger9:
                Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierDigger(diggerUpgradeDef.diggerDefId, diggerUpgradeDef.effectAmount / 100.0d);

                if (callRecalculatedps)
                {
                    Singleton<ClickGame>.Instance.player.RecalculateDps();
                }
                
                break;

            case PlayerStatType.ObsidianLayerHpReduction:
                Singleton<ClickGame>.Instance.player.ModifyStat(diggerUpgradeDef.playerStatTypeDefId, diggerUpgradeDef.effectAmount);
                break;

            case PlayerStatType.HeroLevelUpCostReduction:
                Singleton<ClickGame>.Instance.player.ModifyHeroLevelUpCostReduction(diggerUpgradeDef.effectAmount);
                break;

            case PlayerStatType.AllDiggersLevelUpCostReduction:
                Singleton<ClickGame>.Instance.player.ModifyAllDiggersLevelUpCostReduction(diggerUpgradeDef.effectAmount);
                break;

            case PlayerStatType.AwayMoneyMultiplier:
            case PlayerStatType.CriticalDamageMultiplier:
                Singleton<ClickGame>.Instance.player.ModifyStat(diggerUpgradeDef.playerStatTypeDefId, diggerUpgradeDef.effectAmount / 100.0d);
                break;

            case PlayerStatType.ObsidianFossilsMultiplier:
                Singleton<ClickGame>.Instance.player.ModifyObsidianFossilsMultiplier(diggerUpgradeDef.effectAmount / 100.0d);
                break;

            default:
                Debug.LogError("PurchaseDiggerUpgrade no case to handle player stat type {0} for diggerUpgradeDef {1}, IMPORTANT: also make sure to add handling in Player.ApplyDiggerUpgrades!!!", diggerUpgradeDef.playerStatTypeDefId, diggerUpgradeDef.defId);
                break;
        }

        SpendMoney(cost);
    }

    public void PurchaseBuildingUpgrade(DefBuilding buildingDef, DataBuilding buildingData)
    {
        int cost = buildingData.levelUpCostDiamonds;

        buildingData.isBeingBuilt = true;
        buildingData.timeStarted = DateTime.UtcNow;

        SpendDiamonds(cost);
    }

    public DataAchievement GetAchievementData(int defId)
    {
        if (defId >= mActiveGameSave.achievementData.Count)
        {
            Debug.LogError("PlayerDataManager.GetAchievementData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.achievementData[defId];
    }

    public DataHero GetHeroData(int defId)
    {
        if (defId >= mActiveGameSave.heroData.Count)
        {
            Debug.LogError("PlayerDataManager.GetHeroData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.heroData[defId];
    }

    public DataHeroSkill GetHeroSkillData(int defId)
    {
        if (defId >= mActiveGameSave.heroSkillData.Count)
        {
            Debug.LogError("PlayerDataManager.GetHeroSkillData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.heroSkillData[defId];
    }

    public DataDigger GetDiggerData(int defId)
    {
        if (defId >= mActiveGameSave.diggerData.Count)
        {
            Debug.LogError("PlayerDataManager.GetDiggerData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.diggerData[defId];
    }

    public DataDiggerUpgrade GetDiggerUpgradeData(int defId)
    {
        if (defId >= mActiveGameSave.diggerUpgradeData.Count)
        {
            Debug.LogError("PlayerDataManager.GetDiggerUpgradeData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.diggerUpgradeData[defId];
    }

    public DataBuilding GetBuildingData(int defId)
    {
        if (defId >= mActiveGameSave.buildingData.Count)
        {
            Debug.LogError("PlayerDataManager.GetBuildingData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.buildingData[defId];
    }

    public DataCashStoreItem GetCashStoreItemData(int defId)
    {
        if (defId >= mActiveGameSave.cashStoreItemData.Count)
        {
            Debug.LogError("PlayerDataManager.GetCashStoreItemData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.cashStoreItemData[defId];
    }

    public DataAdOffer GetAdOfferData(int defId)
    {
        if (defId >= mActiveGameSave.adOfferData.Count)
        {
            Debug.LogError("PlayerDataManager.GetAdOfferData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.adOfferData[defId];
    }

    public DataAdReward GetAdRewardData(int defId)
    {
        if (defId >= mActiveGameSave.adRewardData.Count)
        {
            Debug.LogError("PlayerDataManager.GetAdRewardData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.adRewardData[defId];
    }

    public DataArtifact GetArtifactData(int defId)
    {
        if (defId >= mActiveGameSave.artifactData.Count)
        {
            Debug.LogError("PlayerDataManager.GetArtifactData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.artifactData[defId];
    }

    public DataPlanet GetPlanetData(int defId)
    {
        if (defId >= mActiveGameSave.planetData.Count)
        {
            Debug.LogError("PlayerDataManager.GetPlanetData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.planetData[defId];
    }

    public DataBoss GetBossData(int defId)
    {
        if (defId >= mActiveGameSave.bossData.Count)
        {
            Debug.LogError("PlayerDataManager.GetBossData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.bossData[defId];
    }

    public DataLunarUpgrade GetLunarUpgradeData(int defId)
    {
        if (defId >= mActiveGameSave.lunarUpgradeData.Count)
        {
            Debug.LogError("PlayerDataManager.GetLunarUpgradeData - no data found with defId {0}", defId);
            return null;
        }

        return mActiveGameSave.lunarUpgradeData[defId];
    }

    public DataMoonstoneDrop GetMoonstoneDropData()
    {
        return mActiveGameSave.moonstoneDropData;
    }

    public void ResetPrevDateTime()
    {
        mPrevDateTime = DateTime.UtcNow;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DBG.Log("game going to background, current time: {0}", DateTime.UtcNow);

            if (OnApplicationPauseBeforeSaving != null)
            {
                OnApplicationPauseBeforeSaving();
            }

            if (Singleton<ClickGame>.exists && Singleton<ClickGame>.Instance.awayCoinsHaveBeenCalculatedAtLeastOnce)
            {
                mActiveGameSave.timeGameClosed = DateTime.UtcNow;
            }

            mPrevDateTime = DateTime.UtcNow;
            SaveData();
        }
        else
        {
            var elapsedTime = DateTime.UtcNow - mPrevDateTime;
            var elapsedTimeS = (float)elapsedTime.TotalSeconds;
            DBG.Log("game was in background for {0} seconds, current time: {1}", elapsedTimeS.ToString(".000"), DateTime.UtcNow);

            mPrevDateTime = DateTime.UtcNow;
            if (OnApplicationResumed != null)
            {
                OnApplicationResumed(elapsedTimeS, mPrevDateTime);
            }
        }
    }

    protected override void OnApplicationQuit()
    {
        if (OnApplicationQuitBeforeSaving != null)
        {
            OnApplicationQuitBeforeSaving();
        }

        if (Singleton<ClickGame>.exists && Singleton<ClickGame>.Instance.awayCoinsHaveBeenCalculatedAtLeastOnce)
        {
            mActiveGameSave.timeGameClosed = DateTime.UtcNow;
        }

        SaveData();

        base.OnApplicationQuit();
    }

    public void AddPendingAwayCoins(double coins)
    {
        mActiveGameSave.pendingAwayCoins += coins;

        if (OnPendingAwayCoinsModified != null)
        {
            OnPendingAwayCoinsModified();
        }
    }

    public double pendingAwayCoins
    {
        get { return mActiveGameSave.pendingAwayCoins; }
    }

    public void ResetPendingAwayCoins()
    {
        mActiveGameSave.pendingAwayCoins = 0.0d;
    }

    public void UpdateTimeDoubleAwayCoinsAdOffered()
    {
        mActiveGameSave.timeDoubleAwayCoinsAdOffered = DateTime.UtcNow;
    }

    public bool shouldOfferDoubleAwayCoinsAd
    {
        get
        {
            var elapsedTime = DateTime.UtcNow - mActiveGameSave.timeDoubleAwayCoinsAdOffered;
            var elapsedTimeS = (float)elapsedTime.TotalSeconds;
            if (elapsedTimeS < 0.0f)
            {
                DBG.Log("PlayerDataManager.shouldOfferDoubleAwayCoinsAd - Player set their clock back by {0:c}, setting time before showing double away coins ad offer again to full amount", elapsedTime);
                UpdateTimeDoubleAwayCoinsAdOffered();
                return false;
            }

            if (elapsedTimeS > Constants.MIN_SECONDS_BETWEEN_DOUBLE_AWAY_COIN_AD_OFFERS)
            {
                return true;
            }

            return false;
        }
    }

    public void UpdateTimeDecreaseBuildingBuildTimeAdWatched()
    {
        mActiveGameSave.timeDecreaseBuildingBuildTimeAdWatched = DateTime.UtcNow;
    }

    public DateTime timeDecreaseBuildingBuildTimeAdWatched
    {
        get { return mActiveGameSave.timeDecreaseBuildingBuildTimeAdWatched; }
    }

    public void UpdateTimeSpecialAdRewardOffered()
    {
        mActiveGameSave.timeSpecialAdRewardOffered = DateTime.UtcNow;
    }

    public DateTime timeSpecialAdRewardOffered
    {
        get { return mActiveGameSave.timeSpecialAdRewardOffered; }
    }

    public float secondsElapsedWhileGameClosed
    {
        get
        {
            var elapsedTime = DateTime.UtcNow - mActiveGameSave.timeGameClosed;
            return (float)elapsedTime.TotalSeconds;
        }
    }

    public int previousAdOfferDefId
    {
        get { return mActiveGameSave.previousAdOfferDefId; }
        set { mActiveGameSave.previousAdOfferDefId = value; }
    }

    public void ResetTimeStarterPackOffered()
    {
        mActiveGameSave.timeStarterPackOffered = DateTime.UtcNow;
    }

    public DateTime timeStarterPackOffered
    {
        get { return mActiveGameSave.timeStarterPackOffered; }
    }

    public float starterPackLimitedTimeRemainingS
    {
        get
        {
            var elapsedTime = DateTime.UtcNow - Singleton<PlayerDataManager>.Instance.timeStarterPackOffered;
            var elapsedTimeS = (float)elapsedTime.TotalSeconds;
            if (elapsedTimeS < 0.0f)
            {
                DBG.Log("PlayerDataManager.starterPackLimitedTimeRemainingS - Player set their clock back by {0:c}, setting starter pack offer time remaining to full starter pack offer time", elapsedTime);
                ResetTimeStarterPackOffered();
                return Constants.SECONDS_LIMITED_TIME_STARTER_PACK_OFFERED;
            }

            return Constants.SECONDS_LIMITED_TIME_STARTER_PACK_OFFERED - (float)elapsedTime.TotalSeconds;
        }
    }

    public bool limitedTimeStarterPackExpired
    {
        get { return starterPackLimitedTimeRemainingS <= 0.0f; }
    }

    public void UpdateTimeEarthwormDiamondsReset()
    {
        mActiveGameSave.timeEarthwormDiamondsReset = DateTime.UtcNow;
    }

    public DateTime timeEarthwormDiamondsReset
    {
        get { return mActiveGameSave.timeEarthwormDiamondsReset; }
    }

    public void IncrementNumEarthwormsDroppedDiamonds()
    {
        ++mActiveGameSave.numEarthwormsDroppedDiamonds;
    }

    public void ResetNumEarthwormsDroppedDiamonds()
    {
        mActiveGameSave.numEarthwormsDroppedDiamonds = 0;
    }

    public void SetNumEarthwormsDroppedDiamondsToMax()
    {
        mActiveGameSave.numEarthwormsDroppedDiamonds = Constants.NUM_EARTHWORMS_DROP_DIAMONDS_PER_RESET;
    }

    public int numEarthwormsDroppedDiamondsSinceLastReset
    {
        get { return mActiveGameSave.numEarthwormsDroppedDiamonds; }
    }

    public void UpdateTimeArtifactRerollAdWatched()
    {
        mActiveGameSave.timeArtifactRerollAdWatched = DateTime.UtcNow;
    }

    public DateTime timeArtifactRerollAdWatched
    {
        get { return mActiveGameSave.timeArtifactRerollAdWatched; }
    }

    public void UpdateTimeRubyDropChanceIncreaseAdWatched()
    {
        mActiveGameSave.timeRubyDropChanceIncreaseAdWatched = DateTime.UtcNow;
    }

    public DateTime timeRubyDropChanceIncreaseAdWatched
    {
        get { return mActiveGameSave.timeRubyDropChanceIncreaseAdWatched; }
    }

    public bool musicEnabled
    {
        get { return mGameSaveManager.accountData.musicOn; }
        set
        {
            mGameSaveManager.accountData.musicOn = value;
            UpdateMusicVolume();
        }
    }

    public bool soundEnabled
    {
        get { return mGameSaveManager.accountData.soundOn; }
        set
        {
            mGameSaveManager.accountData.soundOn = value;
            UpdateSoundVolume();
        }
    }

    public float musicVolume
    {
        get { return mGameSaveManager.accountData.musicVolume; }
        set
        {
            mGameSaveManager.accountData.musicVolume = value;
            UpdateMusicVolume();
        }
    }

    public float soundVolume
    {
        get { return mGameSaveManager.accountData.soundVolume; }
        set
        {
            mGameSaveManager.accountData.soundVolume = value;
            UpdateSoundVolume();
        }
    }

    void UpdateMusicVolume()
    {
        if (mGameSaveManager.accountData.musicOn)
        {
            MasterAudio.PlaylistMasterVolume = mGameSaveManager.accountData.musicVolume;
        }
        else
        {
            MasterAudio.PlaylistMasterVolume = 0.0f;
        }
    }

    void UpdateSoundVolume()
    {
        if (mGameSaveManager.accountData.soundOn)
        {
            MasterAudio.SetBusVolumeByName("Sfx", mGameSaveManager.accountData.soundVolume);
        }
        else
        {
            MasterAudio.SetBusVolumeByName("Sfx", 0.0f);
        }
    }

    public bool LoadPlaylist()
    {
        return InternalLoadPlaylist(PLAYLIST_NAME);
    }

    bool InternalLoadPlaylist(string playlistName)
    {
        if (mCurPlaylistName.Equals(playlistName))
        {
            // this is already the most recently loaded playlist
            return false;
        }

        // store the current playlist so we don't need to load it again later
        mCurPlaylistName = playlistName;
        PlaylistController.Instances[0].ChangePlaylist(mCurPlaylistName);

        return true;
    }

    public void PlaySong(string songName)
    {
        var playList = MasterAudio.GrabPlaylist(PLAYLIST_NAME);

        var foundMatchingSong = false;
        foreach (var musicSetting in playList.MusicSettings)
        {
            if (musicSetting.songName == songName)
            {
                foundMatchingSong = true;
                break;
            }
        }

        if (!foundMatchingSong)
        {
            Debug.LogError("PlayerDataManager.PlaySong - song {0} not found in playlist {1}", songName, PLAYLIST_NAME);
            return;
        }

        PlaylistController.Instances[0].TriggerPlaylistClip(songName);
    }

    public bool highPerformance
    {
        get { return mGameSaveManager.accountData.highPerformance; }
        set { mGameSaveManager.accountData.highPerformance = value; }
    }

    public void SetUseScientificNotation(bool useScientificNotation)
    {
        mGameSaveManager.gameSave.useScientificNotation = useScientificNotation;
        DoubleExtensions.SetUseScientificNotation(useScientificNotation);

        if (OnNumberFormatToggled != null)
        {
            OnNumberFormatToggled(useScientificNotation);
        }
    }

    public bool useScientificNotation
    {
        get { return mGameSaveManager.gameSave.useScientificNotation; }
    }

    public void SetAllowAnalytics(bool allow)
    {
        mGameSaveManager.accountData.allowAnalytics = allow;
        Constants.LOG_ANALYTICS = allow;
    }

    public bool allowAnalytics
    {
        get { return mGameSaveManager.accountData.allowAnalytics; }
    }

    public void SetStarterPackPurchased(DefCashStoreItem cashStoreItemDef)
    {
        if (mGameSaveManager.accountData.starterPackPurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.starterPackPurchased = true;

        if (Singleton<ClickGame>.exists)
        {
            SoundEffect.Play("diamond_reward");

            Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                                          cashStoreItemDef.quantity,
                                                          Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
        }
        else
        {
            // we aren't in ClickGame, can't create item drops
            AwardDiamonds(cashStoreItemDef.quantity);
        }

        if (Singleton<ClickGame>.exists)
        {
            Singleton<ClickGame>.Instance.player.ApplyStarterPackBonuses(false);
        }

        if (OnStarterPackPurchased != null)
        {
            OnStarterPackPurchased();
        }
    }

    public void SetTurboTapperPackPurchased(DefCashStoreItem cashStoreItemDef,
        bool isPartOfPackBundlePurchase = false)
    {
        if (mGameSaveManager.accountData.turboTapperPackPurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.turboTapperPackPurchased = true;

        if (!isPartOfPackBundlePurchase)
        {
            // only award the extra item drops of not part of the bundle purchase
            if (Singleton<ClickGame>.exists)
            {
                SoundEffect.Play("diamond_reward");

                Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                                              cashStoreItemDef.quantity,
                                                              Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
            }
            else
            {
                // we aren't in ClickGame, can't create item drops
                AwardDiamonds(cashStoreItemDef.quantity);
            }
        }

        if (Singleton<ClickGame>.exists)
        {
            Singleton<ClickGame>.Instance.player.ApplyTurboTapperPackBonuses(false);
        }

        if (!isPartOfPackBundlePurchase && OnTurboTapperPackPurchased != null)
        {
            OnTurboTapperPackPurchased();
        }
    }

    public void SetProspectorPackPurchased(DefCashStoreItem cashStoreItemDef,
        bool isPartOfPackBundlePurchase = false)
    {
        if (mGameSaveManager.accountData.prospectorPackPurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.prospectorPackPurchased = true;

        if (!isPartOfPackBundlePurchase)
        {
            // only award the extra item drops of not part of the bundle purchase
            if (Singleton<ClickGame>.exists)
            {
                SoundEffect.Play("diamond_reward");

                Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                                              cashStoreItemDef.quantity,
                                                              Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
            }
            else
            {
                // we aren't in ClickGame, can't create item drops
                AwardDiamonds(cashStoreItemDef.quantity);
            }
        }

        if (Singleton<ClickGame>.exists)
        {
            Singleton<ClickGame>.Instance.player.ApplyProspectorPackBonuses(false);
        }

        if (!isPartOfPackBundlePurchase && OnProspectorPackPurchased != null)
        {
            OnProspectorPackPurchased();
        }
    }

    public void SetJurassicPackPurchased(DefCashStoreItem cashStoreItemDef,
        bool isPartOfPackBundlePurchase = false)
    {
        if (mGameSaveManager.accountData.jurassicPackPurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.jurassicPackPurchased = true;

        if (!isPartOfPackBundlePurchase)
        {
            // only award the extra item drops of not part of the bundle purchase
            if (Singleton<ClickGame>.exists)
            {
                SoundEffect.Play("diamond_reward");

                Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                                              cashStoreItemDef.quantity,
                                                              Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
            }
            else
            {
                // we aren't in ClickGame, can't create item drops
                AwardDiamonds(cashStoreItemDef.quantity);
            }
        }

        if ( Singleton<ClickGame>.exists)
        {
            Singleton<ClickGame>.Instance.player.ApplyJurassicPackBonuses(false);
        }

        if (!isPartOfPackBundlePurchase && OnJurassicPackPurchased != null)
        {
            OnJurassicPackPurchased();
        }
    }

    public void SetPackBundlePurchased(DefCashStoreItem cashStoreItemDef)
    {
        if (mGameSaveManager.accountData.packBundlePurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.packBundlePurchased = true;

        // set all the individual packs to purchased but indicate that they
        // are part of the pack bundle so they don't rewarding with diamonds
        SetTurboTapperPackPurchased(
            Singleton<IapManager>.Instance.turboTapperPackCashStoreItemDef,
            true);
        SetProspectorPackPurchased(
            Singleton<IapManager>.Instance.prospectorPackCashStoreItemDef,
            true);
        SetJurassicPackPurchased(
            Singleton<IapManager>.Instance.jurassicPackCashStoreItemDef,
            true);

        // add up all the individual pack diamonds into the total number
        var individualDiamondsTotal = Singleton<IapManager>.Instance.turboTapperPackCashStoreItemDef.quantity +
                                      Singleton<IapManager>.Instance.prospectorPackCashStoreItemDef.quantity +
                                      Singleton<IapManager>.Instance.jurassicPackCashStoreItemDef.quantity;

        if (Singleton<ClickGame>.exists)
        {
            SoundEffect.Play("diamond_reward");

            Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                                          individualDiamondsTotal,
                                                          Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
        }
        else
        {
            // we aren't in ClickGame, can't create item drops
            AwardDiamonds(individualDiamondsTotal);
        }

        if (OnPackBundlePurchased != null)
        {
            OnPackBundlePurchased();
        }
    }

    public void SetPowerUpBundlePurchased(DefCashStoreItem cashStoreItemDef)
    {
        if (mGameSaveManager.accountData.powerUpBundlePurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.powerUpBundlePurchased = true;

        if (OnPowerUpBundlePurchased != null)
        {
            OnPowerUpBundlePurchased();
        }
    }

    public void SetRubyPackPurchased(DefCashStoreItem cashStoreItemDef)
    {
        if (mGameSaveManager.accountData.rubyPackPurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.rubyPackPurchased = true;

        if (Singleton<ClickGame>.exists)
        {
            SoundEffect.Play("diamond_reward");

            Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                                          cashStoreItemDef.quantity,
                                                          Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
        }
        else
        {
            // we aren't in ClickGame, can't create item drops
            AwardDiamonds(cashStoreItemDef.quantity);
        }

        if (Singleton<ClickGame>.exists)
        {
            Singleton<ClickGame>.Instance.player.ApplyRubyPackBonuses(false);
        }

        if (OnRubyPackPurchased != null)
        {
            OnRubyPackPurchased();
        }
    }

    public void SetNoAdsPackPurchased(DefCashStoreItem cashStoreItemDef)
    {
        if (mGameSaveManager.accountData.noAdsPackPurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.noAdsPackPurchased = true;

        if (Singleton<ClickGame>.exists)
        {
            SoundEffect.Play("diamond_reward");

            Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                                          cashStoreItemDef.quantity,
                                                          Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
        }
        else
        {
            // we aren't in ClickGame, can't create item drops
            AwardDiamonds(cashStoreItemDef.quantity);
        }

        if (Singleton<ClickGame>.exists)
        {
            Singleton<ClickGame>.Instance.player.ApplyNoAdsPackBonuses(false);
        }

        if (OnNoAdsPackPurchased != null)
        {
            OnNoAdsPackPurchased();
        }
    }

    public void SetLunarPackPurchased(DefCashStoreItem cashStoreItemDef)
    {
        if (mGameSaveManager.accountData.lunarPackPurchased)
        {
            // return out, this is just our way of processing a product receipt,
            // we don't want to reward the player for the same purchase more than once
            return;
        }

        mGameSaveManager.accountData.lunarPackPurchased = true;

        if (Singleton<ClickGame>.exists)
        {
            SoundEffect.Play("diamond_reward");

            Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                                          cashStoreItemDef.quantity,
                                                          Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
        }
        else
        {
            // we aren't in ClickGame, can't create item drops
            AwardDiamonds(cashStoreItemDef.quantity);
        }

        if (Singleton<ClickGame>.exists)
        {
            Singleton<ClickGame>.Instance.player.ApplyLunarPackBonuses(false);
        }

        if (OnLunarPackPurchased != null)
        {
            OnLunarPackPurchased();
        }
    }

    public bool starterPackPurchased
    {
        get { return mGameSaveManager.accountData.starterPackPurchased; }
    }

    public bool turboTapperPackPurchased
    {
        get { return mGameSaveManager.accountData.turboTapperPackPurchased; }
    }

    public bool turboTapperGrandfathered
    {
        get { return mGameSaveManager.accountData.turboTapperGrandfathered; }
    }

    public bool prospectorPackPurchased
    {
        get { return mGameSaveManager.accountData.prospectorPackPurchased; }
    }

    public bool jurassicPackPurchased
    {
        get { return mGameSaveManager.accountData.jurassicPackPurchased; }
    }

    public bool packBundlePurchased
    {
        get { return mGameSaveManager.accountData.packBundlePurchased; }
    }

    public bool powerUpBundlePurchased
    {
        get { return mGameSaveManager.accountData.powerUpBundlePurchased; }
    }

    public bool rubyPackPurchased
    {
        get { return mGameSaveManager.accountData.rubyPackPurchased; }
    }

    public bool noAdsPackPurchased
    {
        get { return mGameSaveManager.accountData.noAdsPackPurchased; }
    }

    public bool lunarPackPurchased
    {
        get { return mGameSaveManager.accountData.lunarPackPurchased; }
    }

    public DefPlanet activePlanetDef
    {
        get { return mActivePlanetDef; }
    }

    public DataPlanet activePlanetData
    {
        get { return mActivePlanetData; }
    }

    public void SetActivePlanetBeforeReloadingGameScene(int planetDefId)
    {
        // only store the timeGameClosed before switching to a new planet so that we don't lose awayCoins or hire amounts
        mActiveGameSave.timeGameClosed = DateTime.UtcNow;
        mPrevDateTime = DateTime.UtcNow;

        SetActivePlanet(planetDefId);
    }

    public void SetActivePlanet(int planetDefId)
    {
        mActiveGameSave.activePlanetDefId = planetDefId;
        mActivePlanetDef = Singleton<DefDataManager>.Instance.GetPlanetDef(planetDefId);
        mActivePlanetData = mActivePlanetDef.planetData;
    }

    public SaveSlotInfo GetSaveSlotInfo()
    {
        var gameSave = mGameSaveManager.gameSave;

        return new SaveSlotInfo(gameSave.statsData.ReadValueInt(GameStatType.PLAY_TIME), gameSave.money);
    }

    public LocLanguageType currentLanguage
    {
        get { return (LocLanguageType)mGameSaveManager.accountData.currentLanguage; }
    }

    public void SetLanguage(LocLanguageType languageType)
    {
        mGameSaveManager.accountData.currentLanguage = (int)languageType;

        // only store the timeGameClosed before switching to a new language so that we don't lose awayCoins or hire amounts
        mActiveGameSave.timeGameClosed = DateTime.UtcNow;
        mPrevDateTime = DateTime.UtcNow;
        SaveData();

        InitLocalization();
        Singleton<SceneManagerFentatra>.Instance.ChangeScene(SceneType.ClickGame, false);
    }

    public bool allBossesCompletedAtLeastOnce
    {
        get
        {
            for (var i = 0;i < mActiveGameSave.bossData.Count; ++i)
            {
                if (mActiveGameSave.bossData[i].numTimesCompleted == 0)
                {
                    // this boss hasn't been completed yet
                    return false;
                }
            }

            return true;
        }
    }
}
