/*
 * Artifact definition that turns a level into a total stat effect and a fossil cost. Text, icon
 * names and player state are all derived from defId or playerStatTypeDefId on demand.
 */
using UnityEngine;
using System;


[Serializable]
public class DefArtifact : DefBase {

	public int defId { get; private set; }
	public int playerStatTypeDefId { get; private set; }
	public double amountPerLevel { get; private set; }
	public int maxLevel { get; private set; }
	public double baseFossilCost { get; private set; }
	public double costExponentBase { get; private set; }
	public bool showIncreaseAsPercent { get; private set; }

	// Properties

	public string name {
		get { return L.Get("ArtifactName_{0}", defId); }
	}

	public string description {
		// Uses the player's current artifact level, so artifactData must return a record;
		// descriptionForPurchase instead shows the effect at level 1.
		get { return L.Get("PlayerStatDesc_{0}", playerStatTypeDefId).Replace("[value]", TotalEffectAtLevel(artifactData.level).ToString("0.##")); }
	}

	public string descriptionForPurchase {
		get { return L.Get("PlayerStatDesc_{0}", playerStatTypeDefId).Replace("[value]", TotalEffectAtLevel(1).ToString("0.##")); }
	}

	public string iconName {
		get { return "artifact_icon_" + defId.ToString("00"); }
	}

	public string iconNameLarge {
		get { return "artifact_icon_large_" + defId.ToString("00"); }
	}

	public double TotalEffectAtLevel (int level) {
		// The effect grows linearly, so level 0 gives 0 and level 4 with amountPerLevel 2.5 gives
		// 10.
		return amountPerLevel * level;
	}

	public double FossilCostForLevel (int level) {
		// Cost grows geometrically from baseFossilCost at level 1; baseFossilCost 10,
		// costExponentBase 1.5 and level 3 give 22.5, which Math.Round's default to-even rounding
		// makes 22.
		return Math.Round(baseFossilCost * Math.Pow(costExponentBase, level - 1));
	}

	public bool hasMaxLevel {
		get { return maxLevel < 10000; }
	}

	public DataArtifact artifactData {
		get { return PlayerDataManager.Instance.GetArtifactData(defId); }
	}
}
