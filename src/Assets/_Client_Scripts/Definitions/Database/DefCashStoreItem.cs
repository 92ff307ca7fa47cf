/*
 * Real-money store item definition holding per-store product ids and flags for the kind of pack.
 * The description picks its placeholder by item kind, and the displayed price is supplied by
 * IapManager for this item.
 */
using UnityEngine;
using System;


[Serializable]
public class DefCashStoreItem : DefBase {

	public int defId { get; private set; }
	public string itemIdApple { get; private set; }
	public string itemIdGooglePlay { get; private set; }
	public bool isConsumable { get; private set; }
	public bool isDiamondPack { get; private set; }
	public bool isPlayerStatMod { get; private set; }
	public bool isTimeWarp { get; private set; }
	public int quantity { get; private set; }
	public float costMultiplier { get; private set; }
	public int playerStatTypeDefId { get; private set; }
	public double effectAmount { get; private set; }

	// Properties

	public string itemId {
		get { return itemIdGooglePlay; }
	}

	public string name {
		get { return L.Get("CashStoreItemName_{0}", defId); }
	}

	public string description {
		get {
			// A positive quantity wins over isPlayerStatMod, so an item with both only gets
			// [quantity] replaced.
			if (quantity > 0) {
				return L.Get("CashStoreItemDesc_{0}", defId).Replace("[quantity]", quantity.ToString());
			} else if (isPlayerStatMod) {
				// effectAmount is printed with the default ToString format, unlike the two-decimal
				// formatting used elsewhere.
				return L.Get("CashStoreItemDesc_{0}", defId).Replace("[effect_amount]", effectAmount.ToString());
			}

			// Items with neither a quantity nor a stat mod show the localized text unchanged.
			return L.Get("CashStoreItemDesc_{0}", defId);
		}
	}

	public string localizedPrice {
		get { return Singleton<IapManager>.Instance.GetLocalizedPriceString(this); }
	}

	public string iconName {
		get { return "diamond_pack_icon_" + defId.ToString("00"); }
	}

	public DataCashStoreItem cashStoreItemData {
		get { return PlayerDataManager.Instance.GetCashStoreItemData(defId); }
	}
}
