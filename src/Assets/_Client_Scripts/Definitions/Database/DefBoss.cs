using UnityEngine;
using System;


[Serializable]
public class DefBoss : DefBase {

	public int defId { get; private set; }
	public int hours { get; private set; }
	public float hoursMultiplierForTargetRubies { get; private set; }
	public int coinRewardHoursLose { get; private set; }
	public int diamondRewardWinFirstTime { get; private set; }
	public int diamondRewardWinRepeat { get; private set; }
	public int rewardPlayerStatTypeDefId { get; private set; }
	public double statValue { get; private set; }
	public int bossFinalScore { get; private set; }

	// Properties

	public string name {
		get { return L.Get("BossName_{0}", defId); }
	}

	public string statRewardDescription {
		get { return L.Get("PlayerStatDesc_{0}", rewardPlayerStatTypeDefId).Replace("[value]", statValue.ToString("0.##")); }
	}

	public string vsPortraitSpriteName {
		get { return "boss_portrait_" + defId.ToString("00"); }
	}

	public float DurationInSeconds () {
		return (hours * 60 * 60);
	}

	public double NumCoinsToReward (bool playerWon) {
		if (playerWon) {
			return 0;
		}

		// Link reward to total dps damage of the player just like you get money for digging but you get just the min dps 

		// get coins from hours passed
		int hours = coinRewardHoursLose;
		double fakeMinDpsCoins = Singleton<ClickGame>.Instance.CalculateCoinsEarnedFromTimePeriodWithMinDpsForBossRewards(hours * 60d * 60d);

		// Make sure the coin reward is never 0
		if (fakeMinDpsCoins < 100) {
			fakeMinDpsCoins = 100;
		}

		// Round up the coins to then increase by 1000
		fakeMinDpsCoins = Helpers.RoundUpToNearest(fakeMinDpsCoins, 1000);

		return fakeMinDpsCoins;
	}

	public int NumDiamondsToReward (bool playerWon) {
		if (playerWon) {
			if (bossData.numTimesCompleted == 0) {
				return diamondRewardWinFirstTime;
			} else {
				return diamondRewardWinRepeat;
			}
		}

		return 0;
	}

	public void ApplyStatEffect () {
		double statVal = statValue;

		switch ((PlayerStatType)rewardPlayerStatTypeDefId) {
			case PlayerStatType.DamageMultiplierBossesAllDiggers:
				// This is a percent bonus so convert number to percent
				statVal = statVal / 100f;
				Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierBossesAllDiggers(statVal);
				break;
			case PlayerStatType.DamageMultiplierBosses:
				// This is a percent bonus so convert number to percent
				statVal = statVal / 100f;
				Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierBosses(statVal);
				break;
			case PlayerStatType.MoneyMultiplierBosses:
				// This is a percent bonus so convert number to percent
				statVal = statVal / 100f;
				Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierBosses(statVal);
				break;
			case PlayerStatType.ObsidianFossilsMultiplier:
				// This is a percent bonus so convert number to percent
				statVal = statVal / 100f;
				Singleton<ClickGame>.Instance.player.ModifyObsidianFossilsMultiplier(statVal);
				break;
			case PlayerStatType.DamageBonusPercentPerFossilBosses:
				Singleton<ClickGame>.Instance.player.ModifyDamageBonusPercentPerFossilBosses(statVal);
				break;
			default:
				Debug.LogError("DefBoss.ApplyStatEffect no case to handle player stat type {0} for boss {1}, IMPORTANT: also make sure to add handling in Player.ApplyBossBonuses!!!", rewardPlayerStatTypeDefId, defId);
				break;
		}
	}

	public DataBoss bossData {
		get { return PlayerDataManager.Instance.GetBossData(defId); }
	}
}
