/*
 * Holds one achievement's data-table row and turns its comma-separated required and reward strings
 * into per-level number lists. CacheValues has to run before any level lookup, description or
 * maxLevel query. The level index is zero-based into both lists. The player's current level is
 * read from PlayerDataManager on each access, so description and requiredValue follow the player's
 * progress. Descriptions come from localized quest-type text, with the [value] placeholder filled
 * in with the required amount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;

[Serializable]
public class DefAchievement : DefBase {

	public int defId { get; private set; }
	public int gameStatTypeDefId { get; private set; }
	public string reqValues { get; private set; }
	public int levelForGameCenter { get; private set; }
	public string rewardValues { get; private set; }
	public int playerStatTypeDefId { get; private set; }
	public int achievementPoints { get; private set; }
	public string internalGameCenterId { get; private set; }
	public string internalGooglePlayId { get; private set; }
	public bool internalInGameCenter { get; private set; }
	public bool internalInGooglePlay { get; private set; }
	public bool internalInSteam { get; private set; }

	/// <summary>
	/// These lists are filled by CacheValues and stay null until then, so indexing them before
	/// caching throws.
	/// </summary>
	[NonSerialized] private List<double> mRequiredValues;
	[NonSerialized] private List<double> mRewardValues;
	[NonSerialized] private int mMaxLevel;

	public override void CacheValues () {
		CacheRequiredValues();
		CacheRewardValues();

		// A count mismatch is only logged and caching goes on. maxLevel is taken from the required
		// list alone.
		if (mRequiredValues.Count != mRewardValues.Count) {
			Debug.LogError("DefAchievement for achievement {0} has {1} required values/levels and {2} reward values -> the values must match!", defId, mRequiredValues.Count, mRewardValues.Count);
		}

		mMaxLevel = mRequiredValues.Count;
	}

	private void CacheRequiredValues () {
		mRequiredValues = new List<double>();

		// Every character other than a digit, '$', comma or period becomes a space, so "[1, 10,
		// 100]" turns into " 1, 10, 100 ". Splitting on commas then gives " 1", " 10" and " 100 ",
		// and the parsers accept their surrounding spaces. An empty piece, such as one after a
		// trailing comma, makes the parse throw FormatException.
		string tempString = Regex.Replace(reqValues, "[^\\d\\$,\\$.]"," ");
		string[] stringValues = tempString.Split(',');

		double doubleVal = 0;

		for (int i = 0; i < stringValues.Length; i++) {
			string val = stringValues[i];

			// The type is picked per piece. Above float range the piece stays double. A piece with
			// a period goes through float, so "0.1" is stored with float precision. An integer
			// beyond int range stays double, e.g. "3000000000". The rest go through int, e.g. "7"
			// gives 7.
			if (double.Parse(val, CultureInfo.InvariantCulture) > float.MaxValue) {
                doubleVal = double.Parse(val, CultureInfo.InvariantCulture);
			} else if (val.Contains(".")) {
                doubleVal = float.Parse(val, CultureInfo.InvariantCulture);
			} else if (double.Parse(val, CultureInfo.InvariantCulture) > int.MaxValue) {
                doubleVal = double.Parse(val, CultureInfo.InvariantCulture);
			} else {
                doubleVal = int.Parse(val);
			}

			mRequiredValues.Add(doubleVal);
		}
	}

	private void CacheRewardValues () {
		mRewardValues = new List<double>();

		// Same cleaning, splitting and per-piece parsing as CacheRequiredValues, applied to the
		// reward string.
		string tempString = Regex.Replace(rewardValues, "[^\\d\\$,\\$.]"," ");
		string[] stringValues = tempString.Split(',');

		double doubleVal = 0;

		for (int i = 0; i < stringValues.Length; i++) {
			string val = stringValues[i];

			if (double.Parse(val, CultureInfo.InvariantCulture) > float.MaxValue) {
                doubleVal = double.Parse(val, CultureInfo.InvariantCulture);
			} else if (val.Contains(".")) {
                doubleVal = float.Parse(val, CultureInfo.InvariantCulture);
			} else if (double.Parse(val, CultureInfo.InvariantCulture) > int.MaxValue) {
                doubleVal = double.Parse(val, CultureInfo.InvariantCulture);
			} else {
                doubleVal = int.Parse(val);
			}

			mRewardValues.Add(doubleVal);
		}
	}

	// Properties

	public string name {
		get { return L.Get("AchievementName_{0}", defId); }
	}

	public string gamecenterDescription {
		get {
			string description = string.Empty;

			// An amount of exactly 1 selects the singular text key; any other amount selects the
			// plural one.
			if (requiredValueForGameCenter == 1) {
				description = L.Get(string.Format("QuestTypeDescSingle_{0}", gameStatTypeDefId));
			} else {
				description = L.Get(string.Format("QuestTypeDesc_{0}", gameStatTypeDefId));
			}

			description = description.Replace("[value]", requiredValueForGameCenter.SpecialFormat());

			return description;
		}
	}

	public string description {
		get { return GetDescription(achievementData.level); }
	}

	public string GetDescription (int level) {
		double val = GetRequiredValue(level);

		string description = string.Empty;

		if (val == 1) {
			description = L.Get(string.Format("QuestTypeDescSingle_{0}", gameStatTypeDefId));
		} else {
			description = L.Get(string.Format("QuestTypeDesc_{0}", gameStatTypeDefId));
		}

		description = description.Replace("[value]", val.SpecialFormat());

		return description;
	}

	public string iconName {
		// Pads to at least two digits: defId 7 gives achievement_icon_07, and 123 stays 123.
		get { return "achievement_icon_" + defId.ToString("00"); }
	}

	public double GetRequiredValue (int level) {
		// The range check only logs. An out-of-range level still reaches the indexer, which throws
		// ArgumentOutOfRangeException.
		if (level < 0 || level >= maxLevel) {
			Debug.LogError("DefAchievement.GetRequiredValue for level {0} but the maxLevel is {1}, valid values are [{2}, {1}]", level, maxLevel, 0);
		}

		return mRequiredValues[level];
	}

	public double requiredValue {
		get { return mRequiredValues[achievementData.level]; }
	}

	public double requiredValueForGameCenter {
        // levelForGameCenter counts from one, so a value of 3 reads mRequiredValues[2] and a value
        // of 0 would index -1 and throw.
        get { return mRequiredValues[levelForGameCenter - 1]; }
	}

	public double GetRewardValue (int level) {
		// Only the upper bound is checked, and only logged. A negative level fails at the indexer.
		if (level >= maxLevel) {
			Debug.LogError("DefAchievement.GetRewardValue for level {0} but the maxLevel is {1}", level, maxLevel);
		}

		return mRewardValues[level];
	}

    public double GetTotalRewardValueAtLevel(int level) {
        double val = 0;

        // Sums the rewards at indices 0 to level-1, e.g. level 3 gives r0+r1+r2. Level 0 gives 0,
        // and a level above the list length throws.
        for (int i = 0; i < level; i++) {
            val += mRewardValues[i];
        }

        return val;
    }

	public int maxLevel {
		get { return mMaxLevel; }
	}

	public bool trackedInGameCenter {
		get { return internalInGooglePlay; }
	}

	public string gameCenterId {
		get { return internalGooglePlayId; }
	}

	public DataAchievement achievementData {
		// Looked up again on each access; nothing is kept here.
		get { return PlayerDataManager.Instance.GetAchievementData(defId); }
	}
}
