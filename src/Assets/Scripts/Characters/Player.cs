/*
 * Player keeps one PlayerStats store keyed by PlayerStatType and rebuilds it from saved progress
 * and game definitions. InitializeCharacter resets the store, caches digger lookups, then adds
 * each source's bonuses (heroes, digger upgrades, buildings, ad offers and rewards, artifacts,
 * achievements, packs, cash store items, bosses, lunar upgrades), dividing percent-valued effects
 * by 100 for the listed stat types, and finally recomputes the derived Dps, fossil and core-sample
 * stats. Read properties combine stored stats at call time: click damage multiplies ClickDamage by
 * the product of hero-side multipliers, and dps multiplies the summed digger Dps by the product of
 * digger-side multipliers. The public Modify methods change one stat and raise static events,
 * shared by every Player instance, so listeners can refresh.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Player {
	//---MEMBERS---//
	//STATS
	private PlayerStats mPlayerStats;
	/// <summary>
	/// Maps each digger defId to its own multiplier stat named DamageMultiplierDigger plus the id;
	/// it is filled once per InitializeCharacter, and lookups with an id not in it throw
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<int, PlayerStatType> mDiggerDamageMultiplierPlayerStatTypes;
	/// <summary>
	/// Holds each digger's data in the same order as GetDiggerDef(i), so RecalculateDps walks
	/// diggers in definition index order.
	/// </summary>
	private List<DataDigger> mDiggerData;
	/// <summary>
	/// Both managers are assigned only in InitializeCharacter, so every method that reads them or
	/// the caches needs that call first.
	/// </summary>
	private PlayerDataManager mPlayerDataManager;
	private DefDataManager mDefDataManager;

	//---FUNCTIONS---//
	//CONSTRUCTION
	public Player() {
		//////STATS
		//STATS
		//INITIAL VALUES
		mPlayerStats = new PlayerStats();
	}

	//INITIALIZATION
	public void InitializeCharacter(bool suppressOutput = false) {
		// These must be set before the cache and Apply steps below, which all read definitions
		// through mDefDataManager.
		mPlayerDataManager = Singleton<PlayerDataManager>.Instance;
		mDefDataManager = Singleton<DefDataManager>.Instance;

		//////STATS
		ResetStats();
		// Runs after the reset so every Apply step adds onto initial values once instead of
		// stacking on totals from an earlier initialization; the caches must exist before
		// RecalculateDps indexes them.
		CacheDiggerDamageMultiplierStatTypes();
		CacheDiggerData();

		//EXTERNAL
		ApplyHeroLevels(false);
		// All Apply steps add deltas with ModifyStat and raise no events; the suppressOutput
		// argument has no effect in the bodies shown.
		ApplyDiggerUpgrades(false);
		ApplyBuildings(false);
		ApplyAdOffers(false);
		ApplyAdRewards(false);
		ApplyArtifacts(false);
		ApplyAchievementBonuses(false);
		// Passing true makes each pack method write its stats directly without events or
		// recalculation, which the steps after the Apply calls cover.
		ApplyStarterPackBonuses(true);
		ApplyTurboTapperPackBonuses(true);
		ApplyProspectorPackBonuses(true);
		ApplyJurassicPackBonuses(true);
		ApplyRubyPackBonuses(true);
		ApplyNoAdsPackBonuses(true);
		ApplyLunarPackBonuses(true);
		ApplyInAppPurchaseBonuses(false);
		ApplyBossBonuses(false);
		ApplyLunarUpgrades(false);

		//RECALCULATE
		RecalculateDps();
		// Runs after all Apply steps so the per-fossil percents and per-core value are already
		// summed; the stored Dps does not include these multipliers, since they enter only at read
		// time, so running RecalculateDps first is fine.
		RecalculateFossilDamageMultiplier();
		RecalculateCoreSampleDamageMultiplier();
		// Raised here because the Apply steps changed ObsidianFossilsMultiplier through
		// ModifyStat, which never fires this event.
		if (OnObsidianFossilMultiplierModified != null) {
			OnObsidianFossilMultiplierModified();
		}
	}



	/// <summary>
	/// Adds the currentClickDamage of every hero with level above zero straight into ClickDamage,
	/// with no percent conversion.
	/// </summary>
	private void ApplyHeroLevels(bool suppressOutput = false) {
		foreach (DefHero defHero in mDefDataManager.GetHeroDefs()) {
			DataHero heroData = defHero.heroData;
			if (heroData.level > 0) {				

				double clickDamageToAdd = heroData.currentClickDamage;

				ModifyStat(PlayerStatType.ClickDamage, clickDamageToAdd);
			}
		}
	}
	/// <summary>
	/// For each purchased digger upgrade, adds its effectAmount to the stat its playerStatTypeDefId
	/// names.
	/// </summary>
	private void ApplyDiggerUpgrades(bool suppressOutput = false) {
		foreach (DefDiggerUpgrade diggerUpgradeDef in mDefDataManager.GetDiggerUpgradeDefs()) {
			DataDiggerUpgrade diggerUpgradeData = diggerUpgradeDef.diggerUpgradeData;
			if (diggerUpgradeData.isPurchased == true) {

				double effectAmount = diggerUpgradeDef.effectAmount;
				// Effects for these stat types are authored as percents and become fractions, e.g.
				// 25 is added as 0.25; any other type is added unchanged.
				switch ((PlayerStatType)diggerUpgradeDef.playerStatTypeDefId) {
				case PlayerStatType.DamageMultiplierHeroSleepingAllDiggers:
				case PlayerStatType.DamageMultiplierDiggerUpgradesAllDamage:
				case PlayerStatType.MoneyMultiplierDiggerUpgrades:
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
				case PlayerStatType.DamageMultiplierDiggerUpgradesClickDamage:
				case PlayerStatType.AwayMoneyMultiplier:
				case PlayerStatType.ObsidianFossilsMultiplier:
				case PlayerStatType.CriticalDamageMultiplier:
					effectAmount /= 100;
					break;
				}

				// The id is an int, so this uses the int overload of ModifyStat, which casts it to
				// PlayerStatType.
				ModifyStat(diggerUpgradeDef.playerStatTypeDefId, effectAmount);
			}
		}
	}
	/// <summary>
	/// Adds totalEffect once for each building with level above zero, so the amount already covers
	/// all of the building's levels.
	/// </summary>
	private void ApplyBuildings(bool suppressOutput = false) {
		foreach (DefBuilding buildingDef in mDefDataManager.GetBuildingDefs()) {
			DataBuilding buildingData = buildingDef.buildingData;
			if (buildingData.level > 0) {

				double effectAmount = buildingData.totalEffect;

				switch ((PlayerStatType)buildingDef.playerStatTypeDefId) {
				case PlayerStatType.DamageMultiplierBuildingsAllDiggers:
				case PlayerStatType.DamageMultiplierBuildingsClickDamage:
				case PlayerStatType.MoneyMultiplierBuildings:
					effectAmount /= 100;
					break;
				}

				ModifyStat(buildingDef.playerStatTypeDefId, effectAmount);
			}
		}
	}

	private void ApplyAdOffers(bool suppressOutput = false) {
		foreach (DefAdOffer adOfferDef in mDefDataManager.GetAdOfferDefs()) {
			DataAdOffer adOfferData = adOfferDef.adOfferData;
			// An id of -1 marks an offer with no stat to change; such offers, like inactive ones,
			// are skipped.
			if (adOfferData.effectIsActive == true && adOfferDef.playerStatTypeDefId != -1) {

				double effectAmount = adOfferDef.amount;

				switch ((PlayerStatType)adOfferDef.playerStatTypeDefId) {
				case PlayerStatType.DamageMultiplierAdOffers:
				case PlayerStatType.MoneyMultiplierAdOffers:
					effectAmount /= 100;
					break;
				}

				ModifyStat(adOfferDef.playerStatTypeDefId, effectAmount);
			}
		}
	}

	/// <summary>
	/// Adds each claimed ad reward's amount once, converting percent-valued multiplier types to
	/// fractions.
	/// </summary>
	private void ApplyAdRewards(bool suppressOutput = false) {
		foreach (DefAdReward adRewardDef in mDefDataManager.GetAdRewardDefs()) {
			DataAdReward adRewardData = adRewardDef.adRewardData;
			if (adRewardData.claimed == true) {

				double effectAmount = adRewardDef.amount;

				switch ((PlayerStatType)adRewardDef.playerStatTypeDefId) {
				case PlayerStatType.DamageMultiplierAdRewardsAllDiggers:
				case PlayerStatType.DamageMultiplierAdRewardsClickDamage:
				case PlayerStatType.MoneyMultiplierAdRewards:
				case PlayerStatType.DamageMultiplierAdRewards:
				case PlayerStatType.AwayMoneyMultiplier:
					effectAmount /= 100;
					break;
				// These reductions stay in percent because their read properties divide by 100
				// themselves.
				case PlayerStatType.HeroLevelUpCostReduction:
				case PlayerStatType.AllDiggersLevelUpCostReduction:
					break;
				}

				ModifyStat(adRewardDef.playerStatTypeDefId, effectAmount);
			}
		}
	}
	private void ApplyArtifacts(bool suppressOutput = false) {
		foreach (DefArtifact artifactDef in mDefDataManager.GetArtifactDefs()) {
			DataArtifact artifactData = artifactDef.artifactData;
			if (artifactData.unlocked == true) {

				// TotalEffectAtLevel gives the whole effect for the current level, so it is added
				// once rather than once per level.
				double effectAmount = artifactDef.TotalEffectAtLevel(artifactData.level);

				switch ((PlayerStatType)artifactDef.playerStatTypeDefId) {
				case PlayerStatType.AwayMoneyMultiplier:
				case PlayerStatType.ObsidianFossilsMultiplier:
				case PlayerStatType.MoneyMultiplierArtifacts:
				case PlayerStatType.CriticalChance:
				case PlayerStatType.CriticalDamageMultiplier:
				case PlayerStatType.DamageMultiplierArtifactsClickDamage:
				case PlayerStatType.DamageMultiplierArtifactsAllDiggers:
				case PlayerStatType.DamageMultiplierHeroSleepingAllDiggers:
					effectAmount /= 100;
					break;
				}

				ModifyStat(artifactDef.playerStatTypeDefId, effectAmount);
			}
		}
	}
	private void ApplyAchievementBonuses(bool suppressOutput = false) {
		foreach (DefAchievement achievementDef in mDefDataManager.GetAchievementDefs()) {
			DataAchievement achievementData = achievementDef.achievementData;
			// Adds one reward per reached level: level 3 adds GetRewardValue(0), (1) and (2), each
			// divided by 100 first for the two percent-valued types; level 0 adds nothing.
			for (int i = 0; i < achievementData.level; i++) {
				double effectAmount = achievementDef.GetRewardValue(i);

				switch ((PlayerStatType)achievementDef.playerStatTypeDefId) {
				case PlayerStatType.DamageMultiplierAchievements:
				case PlayerStatType.MoneyMultiplierAchievements:
					effectAmount /= 100;
					break;
				}

				ModifyStat(achievementDef.playerStatTypeDefId, effectAmount);
			}
		}
	}
	/// <summary>
	/// With initialInit true the bonus is written directly; with false it goes through the Modify
	/// wrapper, which also raises the money or hero damage event. Each call adds the bonus again,
	/// so its value depends on the store having been reset first.
	/// </summary>
	public void ApplyStarterPackBonuses(bool initialInit) {
		if (Singleton<PlayerDataManager>.Instance.starterPackPurchased) {
			//DAMAGE MULTIPLIER - CLICK
			if (initialInit) {
				// Adds 1 to a stat that is a factor in totalHeroDamageMultiplier.
				ModifyStat(PlayerStatType.DamageMultiplierStarterPackClickDamage, 1);
			} else {
				ModifyDamageMultiplierStarterPackClickDamage(1);
			}

			//MONEY MULTIPLIER
			if (initialInit) {
				ModifyStat(PlayerStatType.MoneyMultiplierStarterPack, 1);
			} else {
				ModifyMoneyMultiplierStarterPack(1);
			}
		}
	}

	/// <summary>
	/// Adds 1 to a damage multiplier that is a factor in both the hero and digger totals.
	/// </summary>
	public void ApplyTurboTapperPackBonuses(bool initialInit) {
		if (Singleton<PlayerDataManager>.Instance.turboTapperPackPurchased) {
			//DAMAGE MULTIPLIER
			if (initialInit) {
				ModifyStat(PlayerStatType.DamageMultiplierTurboTapperPack, 1);
			} else {
				ModifyDamageMultiplierTurboTapperPack(1);				
			}
		}
	}
	/// <summary>
	/// Adds 1 to the pack's money multiplier, then 60 to its cooldown decrease in both branches.
	/// </summary>
	public void ApplyProspectorPackBonuses(bool initialInit) {
		if (Singleton<PlayerDataManager>.Instance.prospectorPackPurchased) {
			//MONEY MULTIPLIER
			if (initialInit) {
				ModifyStat(PlayerStatType.MoneyMultiplierProspectorPack, 1);
			} else {
				ModifyMoneyMultiplierProspectorPack(1);
			}

			//ABILITY COOLDOWN REDUCTION
			ModifyStat(PlayerStatType.HeroSkillCooldownDecreaseProspectorPack, 60);
		}
	}
	public void ApplyJurassicPackBonuses(bool initialInit) {
		if (Singleton<PlayerDataManager>.Instance.jurassicPackPurchased) {

			//DAMAGE BONUS PER FOSSIL
			if (initialInit) {
				// The float literal is widened to double; 0.5 is added as an already-fractional
				// value, unlike the percent effects other sources divide by 100. The per-fossil 5
				// stays in percent and only reaches DamageMultiplierFossils when
				// RecalculateFossilDamageMultiplier runs.
				ModifyStat(PlayerStatType.ObsidianFossilsMultiplier, 0.5f);
				ModifyStat(PlayerStatType.DamageBonusPercentPerFossilJurassicPack, 5);
			} else {
				// These wrappers raise the obsidian event and recompute the fossil multiplier at
				// once, since no later recalculation step follows in this path.
				ModifyObsidianFossilsMultiplier(0.5f);
				ModifyDamageBonusPercentPerFossilJurassicPack(5);
			}
		}
	}
	/// <summary>
	/// Both branches add 1 directly and raise no event.
	/// </summary>
	public void ApplyRubyPackBonuses(bool initialInit) {
		if (Singleton<PlayerDataManager>.Instance.rubyPackPurchased) {
			//NUM RUBIES DROPPED
			if (initialInit) {
				ModifyStat(PlayerStatType.RubyDropNumRubies, 1);
			} else {
				ModifyStat(PlayerStatType.RubyDropNumRubies, 1);
			}
		}
	}
	/// <summary>
	/// Both branches add 1 directly and raise no event.
	/// </summary>
	public void ApplyNoAdsPackBonuses(bool initialInit) {
		if (Singleton<PlayerDataManager>.Instance.noAdsPackPurchased) {
			//NUM TAPS PER ACTUAL TAP
			if (initialInit) {
				ModifyStat(PlayerStatType.NumTapsPerActualTap, 1);
			} else {
				ModifyStat(PlayerStatType.NumTapsPerActualTap, 1);
			}
		}
	}
	/// <summary>
	/// Both branches add 1 directly and raise no event.
	/// </summary>
	public void ApplyLunarPackBonuses(bool initialInit) {
		if (Singleton<PlayerDataManager>.Instance.lunarPackPurchased) {
			//NUM MOONSTONES DROPPED
			if (initialInit) {
				ModifyStat(PlayerStatType.MoonstoneDropNumMoonstones, 1);
			} else {
				ModifyStat(PlayerStatType.MoonstoneDropNumMoonstones, 1);
			}
		}
	}
	private void ApplyInAppPurchaseBonuses(bool suppressOutput = false) {
		foreach (DefCashStoreItem cashStoreItemDef in mDefDataManager.GetCashStoreItemDefs()) {
			DataCashStoreItem cashStoreItemData = cashStoreItemDef.cashStoreItemData;
			// Only items marked as stat modifiers with at least one purchase count, and
			// effectAmount is added once whatever the purchase count, e.g. three purchases still
			// add it once.
			if (cashStoreItemDef.isPlayerStatMod == true && cashStoreItemData.numPurchased > 0) {
				double effectAmount = cashStoreItemDef.effectAmount;

				switch ((PlayerStatType)cashStoreItemDef.playerStatTypeDefId) {
				case PlayerStatType.DamageMultiplierInAppPurchases:
				case PlayerStatType.MoneyMultiplierInAppPurchases:
				case PlayerStatType.ObsidianFossilsMultiplier:
					effectAmount /= 100;
					break;
				}

				ModifyStat(cashStoreItemDef.playerStatTypeDefId, effectAmount);
			}
		}
	}

	/// <summary>
	/// Bosses completed at least once add statValue once to rewardPlayerStatTypeDefId, however many
	/// completions there are.
	/// </summary>
	private void ApplyBossBonuses(bool suppressOutput = false) {
		foreach (DefBoss bossDef in mDefDataManager.GetBossDefs()) {
			DataBoss bossData = bossDef.bossData;
			if (bossData.numTimesCompleted > 0) {
				double effectAmount = bossDef.statValue;

				switch ((PlayerStatType)bossDef.rewardPlayerStatTypeDefId) {
				case PlayerStatType.DamageMultiplierBossesAllDiggers:
				case PlayerStatType.DamageMultiplierBosses:
				case PlayerStatType.MoneyMultiplierBosses:
				case PlayerStatType.ObsidianFossilsMultiplier:
					effectAmount /= 100;
					break;
				case PlayerStatType.DamageBonusPercentPerFossilBosses:
					break;
				// Unlisted stat types are logged as errors but still fall through to ModifyStat
				// with the value unconverted.
				default:
					Debug.LogErrorFormat("Player.ApplyBossBonuses no case to handle player stat type {0} for boss {1}, IMPORTANT: also make sure to add handling in DefBoss.ApplyStatEffect!!!", bossDef.rewardPlayerStatTypeDefId, bossDef.defId);
					break;
				}

				ModifyStat(bossDef.rewardPlayerStatTypeDefId, effectAmount);
			}
		}
	}

	private void ApplyLunarUpgrades(bool suppressOutput = false) {
		foreach (DefLunarUpgrade lunarUpgradeDef in Singleton<DefDataManager>.Instance.GetLunarUpgradeDefs()) {
			DataLunarUpgrade lunarUpgradeData = lunarUpgradeDef.lunarUpgradeData;
			// Like achievements, adds GetRewardValue(i) for each reached level i below the current
			// level.
			for (int i = 0; i < lunarUpgradeData.level; i++) {
				double effectAmount = lunarUpgradeDef.GetRewardValue(i);

				switch ((PlayerStatType)lunarUpgradeDef.playerStatTypeDefId) {
				case PlayerStatType.ObsidianFossilsMultiplier:
				case PlayerStatType.DamageMultiplierLunarUpgrades:
				case PlayerStatType.MoneyMultiplierLunarUpgrades:
				case PlayerStatType.DamageMultiplierHeroSleepingAllDiggers:
					effectAmount /= 100;
					break;
				// These stay in percent because their read properties or per-fossil sums divide by
				// 100 later.
				case PlayerStatType.HeroLevelUpCostReduction:
				case PlayerStatType.AllDiggersLevelUpCostReduction:
				case PlayerStatType.ObsidianLayerHpReduction:
				case PlayerStatType.DamageBonusPercentPerFossilLunarUpgrades:
					break;
				}

				ModifyStat(lunarUpgradeDef.playerStatTypeDefId, effectAmount);
			}
		}
	}

	/// <summary>
	/// Builds each digger's stat from its defId by name, e.g. defId 3 gives
	/// DamageMultiplierDigger3; Enum.Parse throws if no such enum member exists, and Add throws on
	/// a repeated defId.
	/// </summary>
	private void CacheDiggerDamageMultiplierStatTypes() {
		mDiggerDamageMultiplierPlayerStatTypes = new Dictionary<int, PlayerStatType>();
		foreach (DefDigger diggerDef in mDefDataManager.GetDiggerDefs()) {
			PlayerStatType statType = (PlayerStatType)Enum.Parse(typeof(PlayerStatType), "DamageMultiplierDigger" + diggerDef.defId);
			mDiggerDamageMultiplierPlayerStatTypes.Add(diggerDef.defId, statType);
		}
	}
	/// <summary>
	/// Copies each digger definition's data reference in index order, starting fresh each
	/// initialization.
	/// </summary>
	private void CacheDiggerData() {
		mDiggerData = new List<DataDigger>();
		for (int i=0; i<mDefDataManager.GetDiggerDefs().Count; i++) {
			DefDigger diggerDef = mDefDataManager.GetDiggerDef(i);
			mDiggerData.Add(diggerDef.diggerData);
		}
	}

	//READ STATS
	public double ReadStat(int playerStatType) {
		// The int overloads cast without a range check, so any int is passed through to
		// PlayerStats as a PlayerStatType.
		return mPlayerStats.ReadValue((PlayerStatType)playerStatType);
	}
	public double ReadStat(PlayerStatType playerStatType) {
		return mPlayerStats.ReadValue(playerStatType);
	}
	//WRITE STATS
	public void WriteStat(int playerStatType, double value) {
		mPlayerStats.WriteValue((PlayerStatType)playerStatType, value);
	}
	public void WriteStat(PlayerStatType playerStatType, double value) {
		mPlayerStats.WriteValue(playerStatType, value);
	}
	//MODIFY STATS
	public void ModifyStat(int playerStatType, double delta) {
		// Read, add, write: the delta is added to the current stored value, so repeating a call
		// repeats the change.
		mPlayerStats.WriteValue((PlayerStatType)playerStatType, mPlayerStats.ReadValue((PlayerStatType)playerStatType) + delta);
	}
	public void ModifyStat(PlayerStatType playerStatType, double delta) {
		mPlayerStats.WriteValue(playerStatType, mPlayerStats.ReadValue(playerStatType) + delta);
	}
	/// <summary>
	/// The int overloads compute the same sum; a call such as ModifyStat(type, 1) binds here, while
	/// a call with 0.5f binds to the double overload.
	/// </summary>
	public void ModifyStat(int playerStatType, int delta) {
		mPlayerStats.WriteValue((PlayerStatType)playerStatType, mPlayerStats.ReadValue((PlayerStatType)playerStatType) + delta);
	}
	public void ModifyStat(PlayerStatType playerStatType, int delta) {
		mPlayerStats.WriteValue(playerStatType, mPlayerStats.ReadValue(playerStatType) + delta);
	}

	/// <summary>
	/// Restores every stat to its PlayerStats initial value, which the Apply steps then build on.
	/// </summary>
	private void ResetStats() {
		mPlayerStats.ResetToInitialValues();
	}

	//////////////////////////////////////////////
	//CLICK DAMAGE
	public double clickDamage {
		get {
			// Math.Round with no mode rounds halves to even, e.g. ClickDamage 10 times a total
			// multiplier of 1.25 gives 12.5, returned as 12.
			return Math.Round(ReadStat(PlayerStatType.ClickDamage) * totalHeroDamageMultiplier);
		}
	}
	public delegate void ClickDamageModified();
	/// <summary>
	/// Static, so handlers subscribed here hear changes from any Player instance and stay attached
	/// until removed.
	/// </summary>
	public static event ClickDamageModified OnClickDamageModified;
	/// <summary>
	/// Adds to the base click damage and raises the event; the hero multipliers are applied only
	/// when clickDamage is read.
	/// </summary>
	public void IncreaseClickDamage(double damageIncrease) {
		ModifyStat(PlayerStatType.ClickDamage, damageIncrease);
		if (OnClickDamageModified != null) {
			OnClickDamageModified();
		}
	}
	/// <summary>
	/// Overwrites the base click damage instead of adding to it.
	/// </summary>
	public void SetClickDamage(double damage) {
		WriteStat(PlayerStatType.ClickDamage, damage);
		if (OnClickDamageModified != null) {
			OnClickDamageModified();
		}
	}
	public double criticalClickDamage {
		get {
			// Scales the already-rounded click damage, e.g. 12 with a stored multiplier of 0.5
			// gives 12 times 1.5, which is 18.
			return Math.Round(clickDamage * (1 + ReadStat(PlayerStatType.CriticalDamageMultiplier)));
		}
	}

	//DPS
	public double dps {
		get {
			// The stored Dps already includes each digger's own multiplier; the global digger
			// multipliers are applied here at read time.
			return Math.Round(ReadStat(PlayerStatType.Dps) * totalDiggerDamageMultiplier);
		}
	}
	public bool dpsIsZero {
		get {
			// Since dps is rounded to whole numbers, this is true only when dps rounds to 0 or is
			// negative.
			return dps < 0.1f;
		}
	}
	public delegate void DpsModified();
	public static event DpsModified OnDpsModified;
	/// <summary>
	/// Rebuilds Dps from scratch each call and writes it, so calling it more than once does not
	/// stack.
	/// </summary>
	public void RecalculateDps() {
		double totalDps = 0;

		int numDiggers = mDiggerData.Count;
		for (int i=0; i<numDiggers; i++) {
			DataDigger diggerData = mDiggerData[i];
			// The loop stops at the first digger with level 0, so entries after it are not summed
			// even if their level is above zero.
			if (diggerData.level == 0) {
				break;
			}
			// E.g. a digger with 100 base dps and multiplier 1.5 plus one with 40 and multiplier 1
			// gives a stored Dps of 190.
			totalDps += diggerData.currentDpsNoMultipliers * DpsMultiplierForDigger(diggerData.defId);
		}
		WriteStat(PlayerStatType.Dps, totalDps);

		if (OnDpsModified != null) {
			OnDpsModified();
		}
	}
	public double DpsMultiplierForDigger(int diggerDefId) {
		// Throws KeyNotFoundException for a defId that was not cached in
		// CacheDiggerDamageMultiplierStatTypes.
		return ReadStat(mDiggerDamageMultiplierPlayerStatTypes[diggerDefId]);
	}

	//HERO SKILLS
	public double skillEffectMultiplier {
		get {
			return ReadStat(PlayerStatType.SkillEffectMultiplier);
		}
	}
	public delegate void SkillEffectMultiplierChanged(double valueBefore);
	public static event SkillEffectMultiplierChanged OnSkillEffectMultiplierChanged;
	/// <summary>
	/// The old value is read before the change and passed to listeners so they can work out the
	/// difference.
	/// </summary>
	public void ModifySkillEffectMultiplier(double amount) {
		double valueBefore = ReadStat(PlayerStatType.SkillEffectMultiplier);
		ModifyStat(PlayerStatType.SkillEffectMultiplier, amount);
		if (OnSkillEffectMultiplierChanged != null) {
			OnSkillEffectMultiplierChanged(valueBefore);
		}
	}
	public double heroLevelUpCostReduction {
		get {
			// Stored as a percent and returned as a cost factor, e.g. 20 gives 0.8; a stored value
			// above 100 gives a negative factor.
			return 1.0 - ReadStat(PlayerStatType.HeroLevelUpCostReduction)/100.0;
		}
	}
	public delegate void HeroLevelUpCostReductionModified();
	public static event HeroLevelUpCostReductionModified OnHeroLevelUpCostReductionModified;
	public void ModifyHeroLevelUpCostReduction(double amount) {
		ModifyStat(PlayerStatType.HeroLevelUpCostReduction, amount);
		if (OnHeroLevelUpCostReductionModified != null) {
			OnHeroLevelUpCostReductionModified();
		}
	}
	public double allDiggersLevelUpCostReduction {
		get {
			// Same percent-to-factor conversion as the hero reduction, e.g. 15 gives 0.85.
			return  1.0 - ReadStat(PlayerStatType.AllDiggersLevelUpCostReduction)/100.0;
		}
	}
	public delegate void DiggerLevelUpCostReductionModified();
	public static event DiggerLevelUpCostReductionModified OnAllDiggersLevelUpCostReductionModified;
	public void ModifyAllDiggersLevelUpCostReduction(double amount) {
		ModifyStat(PlayerStatType.AllDiggersLevelUpCostReduction, amount);
		if (OnAllDiggersLevelUpCostReductionModified != null) {
			OnAllDiggersLevelUpCostReductionModified();
		}
	}
	public double obsidianLayerHpReduction {
		get {
			// Same conversion, e.g. a stored 30 gives a hit point factor of 0.7.
			return 1.0 - ReadStat(PlayerStatType.ObsidianLayerHpReduction)/100.0;
		}
	}

	//AWAY MONEY
	public double awayMoneyMultiplier {
		get {
			// Returned as stored, with the fractions added by the Apply steps already in it.
			return ReadStat(PlayerStatType.AwayMoneyMultiplier);
		}
	}

	//OBSIDIAN FOSSIL 
	public double obsidianFossilsMultiplier {
		// Returned as stored; changes made through ModifyObsidianFossilsMultiplier raise the
		// obsidian event, plain ModifyStat calls do not.
		get {
			return ReadStat(PlayerStatType.ObsidianFossilsMultiplier);
		}
	}

	//DAMAGE MULTIPLIER
	public double damageMultiplierAchievements {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierAchievements);
		}
	}
	public double damageMultiplierSkills {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierSkills);
		}
	}
	public double damageMultiplierAdOffers {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierAdOffers);
		}
	}
	public double damageMultiplierHeroSleepingAllDiggers {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierHeroSleepingAllDiggers);
		}
	}
	public double damageMultiplierDiggerUpgradesAllDamage {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierDiggerUpgradesAllDamage);
		}
	}
	public double damageMultiplierDiggerUpgradesClickDamage {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierDiggerUpgradesClickDamage);
		}
	}
	public double damageMultiplierFossils {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierFossils);
		}
	}
	public double damageMultiplierBuildingsAllDiggers {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierBuildingsAllDiggers);
		}
	}
	public double damageMultiplierBuildingsClickDamage {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierBuildingsClickDamage);
		}
	}
	public double damageMultiplierAdRewardsAllDiggers {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierAdRewardsAllDiggers);
		}
	}
	public double damageMultiplierAdRewardsClickDamage {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierAdRewardsClickDamage);
		}
	}
	public double damageMultiplierAdRewards {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierAdRewards);
		}
	}
	public double damageMultiplierArtifactsClickDamage {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierArtifactsClickDamage);
		}
	}
	public double damageMultiplierArtifactsAllDiggers {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierArtifactsAllDiggers);
		}
	}
	public double damageMultiplierStarterPackClickDamage {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierStarterPackClickDamage);
		}
	}
	public double damageMultiplierCoreSamples {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierCoreSamples);
		}
	}
	public double damageMultiplierInAppPurchases {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierInAppPurchases);
		}
	}
	public double damageMultiplierTurboTapperPack {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierTurboTapperPack);
		}
	}
	public double damageMultiplierBossesAllDiggers {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierBossesAllDiggers);
		}
	}
	public double damageMultiplierBosses {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierBosses);
		}
	}
	public double damageMultiplierLunarUpgrades {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierLunarUpgrades);
		}
	}

	/// <summary>
	/// The Modify methods raise the hero event, the digger event, or both, according to which of
	/// totalHeroDamageMultiplier and totalDiggerDamageMultiplier the stat feeds.
	/// </summary>
	public delegate void HeroDamageMultiplierModified();
	public static event HeroDamageMultiplierModified OnHeroDamageMultiplierModified;
	public delegate void DiggerDamageMultiplierModified();
	public static event DiggerDamageMultiplierModified OnDiggerDamageMultiplierModified;

	public void ModifyDamageMultiplierAchievements(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierAchievements, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierSkills(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierSkills, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierAdOffers(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierAdOffers, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	/// <summary>
	/// Raises only the digger event because this factor appears only in
	/// totalDiggerDamageMultiplier, and there only while the hero is sleeping.
	/// </summary>
	public void ModifyDamageMultiplierHeroSleepingAllDiggers(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierHeroSleepingAllDiggers, amount);
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	/// <summary>
	/// Changes one digger's own multiplier; the stored Dps only reflects it after RecalculateDps
	/// runs, which this method does not call.
	/// </summary>
	public void ModifyDamageMultiplierDigger(int diggerDefId, double amount) {
		ModifyStat(mDiggerDamageMultiplierPlayerStatTypes[diggerDefId], amount);
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierDiggerUpgradesAllDamage(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierDiggerUpgradesAllDamage, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	/// <summary>
	/// Feeds only the hero total, so only the hero event is raised.
	/// </summary>
	public void ModifyDamageMultiplierDiggerUpgradesClickDamage(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierDiggerUpgradesClickDamage, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierLunarUpgrades(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierLunarUpgrades, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	/// <summary>
	/// Each per-fossil percent change recomputes the fossil multiplier at once, which raises both
	/// damage events.
	/// </summary>
	public void ModifyDamageBonusPercentPerFossilAchievements(double amount) {
		ModifyStat(PlayerStatType.DamageBonusPercentPerFossilAchievements, amount);
		RecalculateFossilDamageMultiplier();
	}
	public void ModifyDamageBonusPercentPerFossilBuildings(double amount) {
		ModifyStat(PlayerStatType.DamageBonusPercentPerFossilBuildings, amount);
		RecalculateFossilDamageMultiplier();
	}
	public void ModifyDamageBonusPercentPerFossilAdRewards(double amount) {
		ModifyStat(PlayerStatType.DamageBonusPercentPerFossilAdRewards, amount);
		RecalculateFossilDamageMultiplier();
	}
	public void ModifyDamageBonusPercentPerFossilArtifacts(double amount) {
		ModifyStat(PlayerStatType.DamageBonusPercentPerFossilArtifacts, amount);
		RecalculateFossilDamageMultiplier();
	}
	public void ModifyDamageBonusPercentPerFossilJurassicPack(double amount) {
		ModifyStat(PlayerStatType.DamageBonusPercentPerFossilJurassicPack, amount);
		RecalculateFossilDamageMultiplier();
	}
	public void ModifyDamageBonusPercentPerFossilBosses(double amount) {
		ModifyStat(PlayerStatType.DamageBonusPercentPerFossilBosses, amount);
		RecalculateFossilDamageMultiplier();
	}
	public void ModifyDamageBonusPercentPerFossilLunarUpgrades(double amount) {
		ModifyStat(PlayerStatType.DamageBonusPercentPerFossilLunarUpgrades, amount);
		RecalculateFossilDamageMultiplier();
	}
	public double damageBonusPercentPerFossilBase {
		get {
			return ReadStat(PlayerStatType.DamageBonusPercentPerFossilBase);
		}
	}
	public double damageBonusPercentPerFossilAchievements {
		get {
			return ReadStat(PlayerStatType.DamageBonusPercentPerFossilAchievements);
		}
	}
	public double damageBonusPercentPerFossilBuildings {
		get {
			return ReadStat(PlayerStatType.DamageBonusPercentPerFossilBuildings);
		}
	}
	public double damageBonusPercentPerFossilAdRewards {
		get {
			return ReadStat(PlayerStatType.DamageBonusPercentPerFossilAdRewards);
		}
	}
	public double damageBonusPercentPerFossilArtifacts {
		get {
			return ReadStat(PlayerStatType.DamageBonusPercentPerFossilArtifacts);
		}
	}
	public double damageBonusPercentPerFossilJurassicPack {
		get {
			return ReadStat(PlayerStatType.DamageBonusPercentPerFossilJurassicPack);
		}
	}
	public double damageBonusPercentPerFossilBosses {
		get {
			return ReadStat(PlayerStatType.DamageBonusPercentPerFossilBosses);
		}
	}
	public double damageBonusPercentPerFossilLunarUpgrades {
		get {
			return ReadStat(PlayerStatType.DamageBonusPercentPerFossilLunarUpgrades);
		}
	}
	public double totalFossilDamageBonusPercent {
		get {
			// All terms are percents per fossil and are summed, not multiplied.
			return damageBonusPercentPerFossilBase + 
				damageBonusPercentPerFossilAchievements + 
				damageBonusPercentPerFossilBuildings + 
				damageBonusPercentPerFossilAdRewards + 
				damageBonusPercentPerFossilArtifacts + 
				damageBonusPercentPerFossilJurassicPack + 
				damageBonusPercentPerFossilBosses + 
				damageBonusPercentPerFossilLunarUpgrades;
		}
	}
	/// <summary>
	/// Overwrites DamageMultiplierFossils rather than adding to it, e.g. a total of 10 percent is
	/// 0.1 per fossil, and 20 fossils give 1 + 20 × 0.1 = 3.0. It reads curFossils each call, so
	/// the stored value follows the fossil count only when this is called again.
	/// </summary>
	public void RecalculateFossilDamageMultiplier() {
		double damageBonusPerFossilPercent = totalFossilDamageBonusPercent / 100.0;
		double damageMultiplier = 1.0 + (mPlayerDataManager.curFossils * damageBonusPerFossilPercent);
		WriteStat(PlayerStatType.DamageMultiplierFossils, damageMultiplier);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}

	/// <summary>
	/// Feeds only the digger total, so only the digger event is raised.
	/// </summary>
	public void ModifyDamageMultiplierBuildingsAllDiggers(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierBuildingsAllDiggers, amount);
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	/// <summary>
	/// Feeds only the hero total, so only the hero event is raised.
	/// </summary>
	public void ModifyDamageMultiplierBuildingsClickDamage(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierBuildingsClickDamage, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierAdRewardsAllDiggers(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierAdRewardsAllDiggers, amount);
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierAdRewardsClickDamage(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierAdRewardsClickDamage, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierAdRewards(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierAdRewards, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierArtifactsClickDamage(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierArtifactsClickDamage, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierArtifactsAllDiggers(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierArtifactsAllDiggers, amount);
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierStarterPackClickDamage(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierStarterPackClickDamage, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
	}
	public double damageMultiplierPerCoreSample {
		get {
			return ReadStat(PlayerStatType.DamageMultiplierPerCoreSample);
		}
	}
	/// <summary>
	/// Raises the per-core percent to the power of the core sample count, e.g. a stored 110 gives
	/// 1.1, and 3 samples give 1.331; with 0 samples the result is 1.
	/// </summary>
	public void RecalculateCoreSampleDamageMultiplier() {
		double damageMultiplierPerCorePercent = damageMultiplierPerCoreSample / 100.0;
		// Written, not added, so repeating the call gives the same value for the same core count.
		double damageMultiplierCoreSamples = Math.Pow(damageMultiplierPerCorePercent, mPlayerDataManager.curCoreSamples);
		WriteStat(PlayerStatType.DamageMultiplierCoreSamples, damageMultiplierCoreSamples);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierInAppPurchases(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierInAppPurchases, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierTurboTapperPack(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierTurboTapperPack, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	/// <summary>
	/// Feeds only the digger total, so only the digger event is raised.
	/// </summary>
	public void ModifyDamageMultiplierBossesAllDiggers(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierBossesAllDiggers, amount);
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}
	public void ModifyDamageMultiplierBosses(double amount) {
		ModifyStat(PlayerStatType.DamageMultiplierBosses, amount);
		if (OnHeroDamageMultiplierModified != null) {
			OnHeroDamageMultiplierModified();
		}
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}

	/// <summary>
	/// Multiplies every click-side factor, so any factor stored as 0 makes the whole product 0;
	/// shared factors such as fossils and core samples also appear in the digger total.
	/// </summary>
	public double totalHeroDamageMultiplier {
		get {
			return damageMultiplierAchievements *
				damageMultiplierSkills *
				damageMultiplierAdOffers *
				damageMultiplierDiggerUpgradesClickDamage *
				damageMultiplierDiggerUpgradesAllDamage *
				damageMultiplierFossils *
				damageMultiplierBuildingsClickDamage *
				damageMultiplierAdRewardsClickDamage *
				damageMultiplierAdRewards *
				damageMultiplierArtifactsClickDamage *
				damageMultiplierStarterPackClickDamage *
				damageMultiplierCoreSamples *
				damageMultiplierInAppPurchases *
				damageMultiplierTurboTapperPack *
				damageMultiplierBosses *
				damageMultiplierLunarUpgrades;
		}
	}
	/// <summary>
	/// Uses the all-digger factors in place of the click-damage ones; the sleeping-hero factor is
	/// included only while ClickGame reports the hero sleeping, checked on every read.
	/// </summary>
	public double totalDiggerDamageMultiplier {
		get {
			double totalMultiplier = 
				damageMultiplierAchievements *
				damageMultiplierSkills *
				damageMultiplierAdOffers *
				damageMultiplierDiggerUpgradesAllDamage *
				damageMultiplierFossils *
				damageMultiplierBuildingsAllDiggers *
				damageMultiplierAdRewardsAllDiggers *
				damageMultiplierAdRewards *
				damageMultiplierArtifactsAllDiggers *
				damageMultiplierCoreSamples *
				damageMultiplierInAppPurchases *
				damageMultiplierTurboTapperPack *
				damageMultiplierBossesAllDiggers *
				damageMultiplierBosses *
				damageMultiplierLunarUpgrades;
			if (Singleton<ClickGame>.Instance.heroSleeping == true) {
				totalMultiplier *= damageMultiplierHeroSleepingAllDiggers;
			}
			return totalMultiplier;
		}
	}

	/// <summary>
	/// Raises the digger event without changing any stat, for callers whose change is not made
	/// through this class's Modify methods.
	/// </summary>
	public void TriggerDiggerDamageMultiplierModified() {
		if (OnDiggerDamageMultiplierModified != null) {
			OnDiggerDamageMultiplierModified();
		}
	}



	//MONEY MULTIPLIER
	public double moneyMultiplierAchievements {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierAchievements);
		}
	}
	public double moneyMultiplierSkills {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierSkills);
		}
	}
	public double moneyMultiplierAdOffers {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierAdOffers);
		}
	}
	public double moneyMultiplierDiggerUpgrades {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierDiggerUpgrades);
		}
	}
	public double moneyMultiplierBuildings {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierBuildings);
		}
	}
	public double moneyMultiplierAdRewards {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierAdRewards);
		}
	}
	public double moneyMultiplierArtifacts {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierArtifacts);
		}
	}
	public double moneyMultiplierStarterPack {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierStarterPack);
		}
	}
	public double moneyMultiplierInAppPurchases {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierInAppPurchases);
		}
	}
	public double moneyMultiplierProspectorPack {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierProspectorPack);
		}
	}
	public double moneyMultiplierBosses {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierBosses);
		}
	}
	public double moneyMultiplierLunarUpgrades {
		get {
			return ReadStat(PlayerStatType.MoneyMultiplierLunarUpgrades);
		}
	}

	/// <summary>
	/// Money multipliers do not enter either damage total, so their modifiers raise only this
	/// event.
	/// </summary>
	public delegate void MoneyMultiplierModified();
	public static event MoneyMultiplierModified OnMoneyMultiplierModified;

	public void ModifyMoneyMultiplierAchievements(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierAchievements, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierSkills(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierSkills, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierAdOffers(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierAdOffers, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierDiggerUpgrades(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierDiggerUpgrades, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierBuildings(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierBuildings, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierAdRewards(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierAdRewards, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierArtifacts(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierArtifacts, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierStarterPack(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierStarterPack, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierInAppPurchases(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierInAppPurchases, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierProspectorPack(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierProspectorPack, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierBosses(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierBosses, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}
	public void ModifyMoneyMultiplierLunarUpgrades(double amount) {
		ModifyStat(PlayerStatType.MoneyMultiplierLunarUpgrades, amount);
		if (OnMoneyMultiplierModified != null) {
			OnMoneyMultiplierModified();
		}
	}

	/// <summary>
	/// Multiplies all twelve money multipliers read above, so a factor stored as 0 makes the total
	/// 0.
	/// </summary>
	public double totalMoneyMultiplier {
		get {
			return moneyMultiplierAchievements *
				moneyMultiplierSkills *
				moneyMultiplierAdOffers *
				moneyMultiplierDiggerUpgrades *
				moneyMultiplierBuildings *
				moneyMultiplierAdRewards *
				moneyMultiplierArtifacts *
				moneyMultiplierStarterPack *
				moneyMultiplierInAppPurchases *
				moneyMultiplierProspectorPack *
				moneyMultiplierBosses *
				moneyMultiplierLunarUpgrades;
		}
	}



	//HERO SKILL COOLDOWN DECREASE
	public double heroSkillCooldownDecreaseBuildings {
		get {
			return ReadStat(PlayerStatType.HeroSkillCooldownDecreaseBuildings);
		}
	}
	public double heroSkillCooldownDecreaseAdRewards {
		get {
			return ReadStat(PlayerStatType.HeroSkillCooldownDecreaseAdRewards);
		}
	}
	public double heroSkillCooldownDecreaseArtifacts {
		get {
			return ReadStat(PlayerStatType.HeroSkillCooldownDecreaseArtifacts);
		}
	}
	public double heroSkillCooldownDecreaseProspectorPack {
		get {
			return ReadStat(PlayerStatType.HeroSkillCooldownDecreaseProspectorPack);
		}
	}
	/// <summary>
	/// Cooldown decreases from these four sources are added together, not multiplied, in the units
	/// they are stored in.
	/// </summary>
	public double totalHeroSkillCooldownDecrease {
		get {
			return heroSkillCooldownDecreaseBuildings +
				heroSkillCooldownDecreaseAdRewards +
				heroSkillCooldownDecreaseArtifacts +
				heroSkillCooldownDecreaseProspectorPack;
		}
	}

	public delegate void ObsidianFossilMultiplierModified();
	public static event ObsidianFossilMultiplierModified OnObsidianFossilMultiplierModified;
	/// <summary>
	/// Unlike a plain ModifyStat on this stat, this raises the obsidian event after the change.
	/// </summary>
	public void ModifyObsidianFossilsMultiplier(double amount) {
		ModifyStat(PlayerStatType.ObsidianFossilsMultiplier, amount);
		if (OnObsidianFossilMultiplierModified != null) {
			OnObsidianFossilMultiplierModified();
		}
	}
}
