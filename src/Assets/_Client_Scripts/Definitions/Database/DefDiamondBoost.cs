/*
 * Describes a boost bought with diamonds, with the four known ids as constants. Its reward amount
 * and whether it appears in the list are worked out by switching on defId, and its localized texts
 * come from keys built from defId.
 */
using UnityEngine;
using System;


[Serializable]
public class DefDiamondBoost : DefBase {

    private const double INSTANT_COINS_MONEY_MULTIPLIER = 200;
    private const double MIN_FOSSILS_FOR_INSTANT_BIG_BANG = 10;

    public const int DIAMOND_BOOST_DEF_ID_INSTANT_BIG_BANG = 0;
    public const int DIAMOND_BOOST_DEF_ID_INSTANT_COINS = 1;
	public const int DIAMOND_BOOST_DEF_ID_DESTROY_CURRENT_LAYER = 2;
	public const int DIAMOND_BOOST_DEF_ID_RESET_COOLDOWNS = 3;

	public int defId { get; private set; }
	public int diamondCost { get; private set; }

	public string name {
		get { return L.Get("DiamondBoostName_{0}", defId); }
	}

	public string description {
		get { return L.Get("DiamondBoostDesc_{0}", defId); }
	}

	public string cannotUseMessage {
		get { return L.Get("DiamondBoostCannotUse_{0}", defId); }
	}

	public double rewardAmount {
		get {
            switch (defId) {
                // Gives at least 10 fossils, or the player's MAX_PENDING_FOSSILS stat if that is
                // higher: a stat of 4 gives 10, and a stat of 25 gives 25.
                case DIAMOND_BOOST_DEF_ID_INSTANT_BIG_BANG: return Math.Max(MIN_FOSSILS_FOR_INSTANT_BIG_BANG, PlayerDataManager.Instance.ReadStat(GameStatType.MAX_PENDING_FOSSILS));
                case DIAMOND_BOOST_DEF_ID_INSTANT_COINS:
                    DirtLayerLogic curLayerLogic = Singleton<ClickGame>.Instance.dirtLayerLogic;
                    // 200 times the current layer's raw money value, rounded: a raw value of 3.7
                    // gives 740. Math.Round sends halves to the nearest even number.
                    return Math.Round(INSTANT_COINS_MONEY_MULTIPLIER * curLayerLogic.moneyRawValueNoObsidianOrFinalLayerInAreaMultipliers);
                // These two boosts act without a numeric reward.
                case DIAMOND_BOOST_DEF_ID_DESTROY_CURRENT_LAYER: return 0;
                case DIAMOND_BOOST_DEF_ID_RESET_COOLDOWNS: return 0;
				// Unknown ids are logged and yield no reward.
				default: Debug.LogError("DefDiamondBoost.rewardAmount - no case to handle reward amount calculation for {0} -> {1}", defId, name); return 0;
            }
		}
	}

	public bool showInList {
		get {	
			switch (defId) {
                case DIAMOND_BOOST_DEF_ID_INSTANT_BIG_BANG: return true;
                // Of the four known boosts, instant coins is the only one kept out of the list.
                case DIAMOND_BOOST_DEF_ID_INSTANT_COINS: return false;
				case DIAMOND_BOOST_DEF_ID_DESTROY_CURRENT_LAYER: return true;
				case DIAMOND_BOOST_DEF_ID_RESET_COOLDOWNS: return true;
				default: Debug.LogError("DefDiamondBoost.showInList - no case to handle {0} -> {1}", defId, name); return false;
			}
		}
	}

	public string iconName {
		get { return "diamond_boost_icon_" + defId.ToString("00"); }
	}
}
