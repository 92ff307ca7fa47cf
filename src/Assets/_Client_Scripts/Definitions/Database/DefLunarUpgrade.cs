/*
 * One lunar upgrade's def row: SetProperty fills its private setters, then CacheValues must run
 * before maxLevel or the Get methods, turning the comma-separated reward and moonstone-cost
 * strings into per-level lists. Entry i of each list is the reward and cost of buying level i + 1,
 * so maxLevel is the reward count. Name and description come from localised strings keyed by defId
 * and playerStatTypeDefId, the description showing the reward total at the player's current level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;


[Serializable]
public class DefLunarUpgrade : DefBase {

	public int defId { get; private set; }
	public int playerStatTypeDefId { get; private set; }
	public string rewardValues { get; private set; }
	public string moonstoneCostValues { get; private set; }
	public bool showIncreaseAsPercent { get; private set; }

	[NonSerialized] private List<double> mRewardValues;
	[NonSerialized] private List<int> mMoonstoneCostValues;

	public override void CacheValues () {
		mRewardValues = new List<double>();

		// Anything but digits, '$', commas and dots becomes a space, so "[5, 2.5]" splits into "
		// 5" and " 2.5 ", which parse despite their spaces.
		string[] stringValues = Regex.Replace(rewardValues, "[^\\d\\$,\\$.]"," ").Split(',');

		for (int i = 0; i < stringValues.Length; i++) {
			mRewardValues.Add(double.Parse(stringValues[i], CultureInfo.InvariantCulture));
		}

		mMoonstoneCostValues = new List<int>();

		stringValues = Regex.Replace(moonstoneCostValues, "[^\\d\\$,\\$.]"," ").Split(',');

		for (int i = 0; i < stringValues.Length; i++) {
			mMoonstoneCostValues.Add(int.Parse(stringValues[i]));
		}

		if (mRewardValues.Count != mMoonstoneCostValues.Count) {
			Debug.LogError("DefLunarUpgrade for lunar upgrade {0} has {1} reward values and {2} moonstone cost values -> the values must match!", defId, mRewardValues.Count, mMoonstoneCostValues.Count);
		}
	}

	// Properties

	public string name {
		get { return L.Get("LunarUpgradeName_{0}", defId); }
	}

	public string description {
		get { return L.Get("PlayerStatDesc_{0}", playerStatTypeDefId).Replace("[value]", GetTotalRewardValueAtLevel(lunarUpgradeData.level).ToString("0.##")); }
	}

	public string iconName {
		get { return "lunar_upgrade_icon_" + defId.ToString("00"); }
	}

	public int maxLevel {
		get { return mRewardValues.Count; }
	}

	// The reward for buying the level after this one
	public double GetRewardValue (int level) {
		return mRewardValues[level];
	}

	public double GetTotalRewardValueAtLevel (int level) {
		double val = 0;

		// Rewards 5, 3, 1 at level 2 total 5 + 3 = 8.
		for (int i = 0; i < level; i++) {
			val += mRewardValues[i];
		}

		return val;
	}

	// The moonstone cost of buying the level after this one
	public int GetMoonstoneCost (int level) {
		return mMoonstoneCostValues[level];
	}

	public DataLunarUpgrade lunarUpgradeData {
		get { return PlayerDataManager.Instance.GetLunarUpgradeData(defId); }
	}
}
