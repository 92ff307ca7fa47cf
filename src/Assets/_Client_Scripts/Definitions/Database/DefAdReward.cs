/*
 * Ad reward definition with read-only values; description and icon names are built on demand, and
 * adRewardData fetches the matching player state from PlayerDataManager by defId.
 */
using UnityEngine;
using System;


[Serializable]
public class DefAdReward : DefBase {

	public int defId { get; private set; }
	public int playerStatTypeDefId { get; private set; }
	public double amount { get; private set; }
	public int numAdsRequired { get; private set; }
	public int diamondCostPerAd { get; private set; }
	public bool startsUnlocked { get; private set; }

	// Properties

	public string description {
		// amount is formatted with at most two decimals, so 1.5 stays "1.5" and 2.0 becomes "2".
		get { return L.Get("PlayerStatDesc_{0}", playerStatTypeDefId).Replace("[value]", amount.ToString("0.##")); }
	}

	public string iconNameLocked {
		get { return "ad_reward_icon_locked"; }
	}

	public string iconNameAvailableToClaim {
		get { return "ad_reward_icon_earned"; }
	}

	public DataAdReward adRewardData {
		get { return PlayerDataManager.Instance.GetAdRewardData(defId); }
	}
}
