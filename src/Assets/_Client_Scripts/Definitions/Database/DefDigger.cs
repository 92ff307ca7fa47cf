/*
 * Digger definition that computes damage per second and level-up cost from its base values, and
 * groups its upgrade definitions. CacheValues must run after DefDataManager has loaded the upgrade
 * defs; it builds a list of this digger's upgrades and a lookup keyed by unlock level. The upgrade
 * queries and unlock counts read those caches, and the unlock counts also read player data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class DefDigger : DefBase {

	public int defId { get; private set; }
	public double baseDps { get; private set; }
	public double baseCost { get; private set; }
	public double dpsMultiplier { get; private set; }
	public double costMultiplier { get; private set; }
	public bool startsUnlocked { get; private set; }

	/// <summary>
	/// Not serialized and null until CacheValues runs, so the upgrade lookups below fail if they
	/// are called earlier.
	/// </summary>
	[NonSerialized] private Dictionary<int, DefDiggerUpgrade> mDiggerUpgradeDefsByUnlockLevel;
	[NonSerialized] private List<DefDiggerUpgrade> mDiggerUpgradeDefs;

	public override void CacheValues () {
		CacheDiggerUpgradeDefs();
	}

	private void CacheDiggerUpgradeDefs () {
		mDiggerUpgradeDefsByUnlockLevel = new Dictionary<int, DefDiggerUpgrade>();
		mDiggerUpgradeDefs = new List<DefDiggerUpgrade>();

		foreach (DefDiggerUpgrade def in DefDataManager.Instance.GetDiggerUpgradeDefs()) {
			if (def.diggerDefId == defId) {
				// Dictionary.Add throws if two upgrades of this digger share an unlockLevel, so
				// unlock levels must be unique per digger.
				mDiggerUpgradeDefsByUnlockLevel.Add(def.unlockLevel, def);
				mDiggerUpgradeDefs.Add(def);
			}
		}
	}

	public List<DefDiggerUpgrade> diggerUpgradeDefs {
		get { return mDiggerUpgradeDefs; }
	}

	public string name {
		get { return L.Get("DiggerName_{0}", defId); }
	}

	public string description {
		get { return L.Get("DiggerDesc_{0}", defId); }
	}

	public string iconName {
		get { return "digger_icon_" + defId.ToString("00"); }
	}

	public double totalDpsAtLevel (int level) {
		if (Constants.USE_LINEAR_DAMAGE_CALCULATIONS) {
			return baseDps * level;
		}
		// Sum of a geometric series: baseDps 10, dpsMultiplier 2 and level 3 give 10 * (8 - 1) / 1
		// = 70, the same as 10 + 20 + 40.
		return baseDps * ((Math.Pow(dpsMultiplier, level) - 1) / (dpsMultiplier - 1));
	}

	public double costForLevel (int level) {
		// Level 1 costs exactly baseCost (rounded); baseCost 50, costMultiplier 1.1 and level 3
		// give 60.5, rounded to even as 60.
		return Math.Round(baseCost * Math.Pow(costMultiplier, level - 1));
	}

	public bool UpgradeUnlockedAtLevel (int diggerLevel) {
		return mDiggerUpgradeDefsByUnlockLevel.ContainsKey(diggerLevel);
	}

	public DefDiggerUpgrade DiggerUpgradeDefUnlockedAtLevel (int diggerLevel) {
		// Throws KeyNotFoundException when no upgrade unlocks at that level, so check
		// UpgradeUnlockedAtLevel first.
		return mDiggerUpgradeDefsByUnlockLevel[diggerLevel];
	}

	public int numUnlockedDiggerUpgrades {
		get {
			int numUnlocked = 0;

			DefDiggerUpgrade def;

			for (int i = 0; i < mDiggerUpgradeDefs.Count; i++) {
				def = mDiggerUpgradeDefs[i];

				if (def.diggerUpgradeData.isUnlocked) {
					numUnlocked++;
				}
			}

			return numUnlocked;
		}
	}

	public bool allUpgradesUnlocked {
		get {
			// A digger with no upgrades counts as having all of them unlocked, since 0 >= 0.
			return numUnlockedDiggerUpgrades >= mDiggerUpgradeDefs.Count;
		}
	}

	public DataDigger diggerData {
		get { return PlayerDataManager.Instance.GetDiggerData(defId); }
	}
}
