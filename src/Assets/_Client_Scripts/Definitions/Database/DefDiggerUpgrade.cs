/*
 * Digger upgrade definition tied to its digger by diggerDefId. Its cost is derived from that
 * digger's level cost at the unlock level, and its player state is fetched by defId.
 */
using UnityEngine;
using System;


[Serializable]
public class DefDiggerUpgrade : DefBase {

	public int defId { get; private set; }
	public int diggerDefId { get; private set; }
	public int playerStatTypeDefId { get; private set; }
	public double effectAmount { get; private set; }
	public double diggerLevelUpCostMultiplier { get; private set; }
	public int unlockLevel { get; private set; }

	// Properties

	public string name {
		get { return L.Get("DiggerUpgrade_{0}", defId); }
	}

	public string description {
		get { return L.Get("PlayerStatDesc_{0}", playerStatTypeDefId).Replace("[value]", effectAmount.ToString("0.##")); }
	}

	public string iconName {
		// The icon is chosen by stat type, not by defId, so upgrades with the same stat type share
		// an icon.
		get { return string.Format("digger_upgrade_icon_{0}", playerStatTypeDefId.ToString("00")); }
	}

	public double cost {
		get {
			DefDigger diggerDef = DefDataManager.Instance.GetDiggerDef(diggerDefId);
			double baseCost = diggerDef.costForLevel(unlockLevel);
			// If the digger costs 500 at unlockLevel and diggerLevelUpCostMultiplier is 4, the
			// upgrade costs 2000.
			return Math.Round(baseCost * diggerLevelUpCostMultiplier);
		}
	}

	public DataDiggerUpgrade diggerUpgradeData {
		get { return PlayerDataManager.Instance.GetDiggerUpgradeData(defId); }
	}
}
