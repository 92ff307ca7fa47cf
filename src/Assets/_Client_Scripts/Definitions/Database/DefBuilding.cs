/*
 * Turns one building's comma-separated effect, diamond cost, skip cost and hours strings into
 * per-level tables, and serves level lookups and localized descriptions from them. CacheValues
 * parses each string into its own list and only then combines them into BuildingLevelInfo entries,
 * which carry a running total of the effect. Entry 0 is an all-zero row for an unbuilt building.
 * As a result the list index equals the building level, and maxLevel is the number of parsed
 * effect values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;



/// <summary>
/// One level's figures. totalEffectIncludingThisLevel is the sum of effectThisLevelOnly over levels
/// 1 up to this one.
/// </summary>
public class BuildingLevelInfo {
	public double effectThisLevelOnly;
	public int costDiamonds;
	public int maxSkipCostDiamonds;
	public float hours;
	public double totalEffectIncludingThisLevel;

    /// <summary>
    /// The skipCostDiamonds argument is stored as maxSkipCostDiamonds.
    /// </summary>
    public BuildingLevelInfo (double effectThisLevelOnly, int costDiamonds, int skipCostDiamonds, float hours, double totalEffectIncludingThisLevel) {
		this.effectThisLevelOnly = effectThisLevelOnly;
		this.costDiamonds = costDiamonds;
		this.maxSkipCostDiamonds = skipCostDiamonds;
		this.hours = hours;
		this.totalEffectIncludingThisLevel = totalEffectIncludingThisLevel;
	}
}

[Serializable]
public class DefBuilding : DefBase {

	public int defId { get; private set; }
	public int playerStatTypeDefId { get; private set; }
	public string effectValues { get; private set; }
	public string diamondCostValues { get; private set; }
	public string diamondSkipCostValues { get; private set; }
	public string hoursValues { get; private set; }
    
    [NonSerialized] private List<BuildingLevelInfo> mBuildingLevelInfo;
    [NonSerialized] private List<double> mEffectValues;
    [NonSerialized] private List<int> mDiamondCostValues;
    [NonSerialized] private List<int> mDiamondSkipCostValues;
    [NonSerialized] private List<float> mHourValues;

	public override void CacheValues () {
		CacheEffectValues();
		CacheDiamondCostValues();
		CacheDiamondSkipCostValues();
		CacheHourValues();
		// Runs last because it reads all four parsed lists.
		CacheBuildingLevelInfo();
	}

    // Must be called after all arrays have been parsed
	private void CacheBuildingLevelInfo () {
        mBuildingLevelInfo = new List<BuildingLevelInfo>();
        // The level 0 row has no effect, cost or time, so GetBuildingLevelInfo(0) is valid and
        // real levels start at 1.
        mBuildingLevelInfo.Add(new BuildingLevelInfo(0, 0, 0, 0f, 0));

        double totalEffectSoFar = 0;

        // The effect list drives the loop, so the cost, skip cost and hour lists need at least as
        // many values or their indexers throw. For example, effects "5,5,10" give totals of 5, 10
        // and 20 at levels 1 to 3, and maxLevel 3.
        for (int i = 0; i < mEffectValues.Count; i++) {
            totalEffectSoFar += mEffectValues[i];

            mBuildingLevelInfo.Add(new BuildingLevelInfo(
                    mEffectValues[i], 
                    mDiamondCostValues[i],
                    mDiamondSkipCostValues[i], 
                    mHourValues[i],
                    totalEffectSoFar
                ));
        }
	}

    public BuildingLevelInfo GetBuildingLevelInfo (int level) {
        // No bounds check: a level outside 0..maxLevel throws ArgumentOutOfRangeException.
        return mBuildingLevelInfo[level];
    }

	private void CacheEffectValues () {
        mEffectValues = new List<double>();

		// Anything but digits, '$', comma and period becomes a space, and the result is split on
		// commas. An empty piece throws FormatException.
		string tempString = Regex.Replace(effectValues, "[^\\d\\$,\\$.]"," ");
		string[] stringValues = tempString.Split(',');

        double doubleVal = 0;

		for (int i = 0; i < stringValues.Length; i++) {
			string val = stringValues[i];

			// Values above float range stay double. Pieces with a period go through float
			// precision. Integers above int range stay double, and the rest go through int.
			if (double.Parse(val, CultureInfo.InvariantCulture) > float.MaxValue) {
                doubleVal = double.Parse(val, CultureInfo.InvariantCulture);
			} else if (val.Contains(".")) {
                doubleVal = float.Parse(val, CultureInfo.InvariantCulture);
			} else if (double.Parse(val, CultureInfo.InvariantCulture) > int.MaxValue) {
                doubleVal = double.Parse(val, CultureInfo.InvariantCulture);
			} else {
                doubleVal = int.Parse(val);
			}

			mEffectValues.Add(doubleVal);
		}
	}

	private void CacheDiamondCostValues () {
        mDiamondCostValues = new List<int>();

		string tempString = Regex.Replace(diamondCostValues, "[^\\d\\$,\\$.]"," ");
		string[] stringValues = tempString.Split(',');

        int intVal = 0;

		for (int i = 0; i < stringValues.Length; i++) {
			string val = stringValues[i];

            // int.Parse rejects a fractional piece such as "2.5" with FormatException, so the cost
            // strings have to hold whole numbers.
            intVal = int.Parse(val);

			mDiamondCostValues.Add(intVal);
		}
	}

	private void CacheDiamondSkipCostValues () {
        mDiamondSkipCostValues = new List<int>();

		string tempString = Regex.Replace(diamondSkipCostValues, "[^\\d\\$,\\$.]"," ");
		string[] stringValues = tempString.Split(',');

        int intVal = 0;

		for (int i = 0; i < stringValues.Length; i++) {
			string val = stringValues[i];

            intVal = int.Parse(val);

			mDiamondSkipCostValues.Add(intVal);
		}
	}

	private void CacheHourValues () {
        mHourValues = new List<float>();

		string tempString = Regex.Replace(hoursValues, "[^\\d\\$,\\$.]"," ");
		string[] stringValues = tempString.Split(',');

        float floatVal = 0;

		for (int i = 0; i < stringValues.Length; i++) {
			string val = stringValues[i];

            // Fractions are allowed here, e.g. "1.5" hours. Invariant culture makes the period the
            // decimal separator.
            floatVal = float.Parse(val, CultureInfo.InvariantCulture);

			mHourValues.Add(floatVal);
		}
	}

	// Properties
    public int maxLevel {
        // Minus one for the zero row at index 0.
        get { return mBuildingLevelInfo.Count - 1; }
    }

	public string name {
		get { return L.Get("BuildingName_{0}", defId); }
	}

	public string GetDescription (int level) {
		// Shows the cumulative effect up to this level with at most two decimals: 12.345 becomes
		// 12.35, and 20 stays 20.
		return L.Get("PlayerStatDescBuilding_{0}", playerStatTypeDefId).Replace("[value]", GetBuildingLevelInfo(level).totalEffectIncludingThisLevel.ToString("0.##"));
	}

    public string GetEffectDescriptionFromNormalPlayerStat (int level) {
        // Same cumulative value as GetDescription, but under the general player-stat text key
        // instead of the building one.
        return L.Get("PlayerStatDesc_{0}", playerStatTypeDefId).Replace("[value]", GetBuildingLevelInfo(level).totalEffectIncludingThisLevel.ToString("0.##"));
    }

	public string maxLevelDescription {
		get { return GetDescription(maxLevel); }
	}

	public string iconName {
		get { return "building_icon_" + defId.ToString("00"); }
	}

	public int CostDiamondsForLevel (int level) {
        return GetBuildingLevelInfo(level).costDiamonds;
	}

	public double EffectForLevel (int level) {
        return GetBuildingLevelInfo(level).effectThisLevelOnly;
	}

	public float HoursForLevel (int level) {
        return GetBuildingLevelInfo(level).hours;
	}

	public float SecondsForLevel (int level) {
        // Converts hours to seconds: 1.5 hours gives 5400.
        return (GetBuildingLevelInfo(level).hours * 60 * 60);
	}

	public int MaxSkipCostDiamondsForLevel (int level) {
        return GetBuildingLevelInfo(level).maxSkipCostDiamonds;
	}

	public DataBuilding buildingData {
		get { return PlayerDataManager.Instance.GetBuildingData(defId); }
	}
}
