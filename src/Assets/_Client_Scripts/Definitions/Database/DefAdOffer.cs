/*
 * Ad offer definition whose values are read-only; description fills [amount] with at most two
 * decimals and [duration] with whole seconds, and adOfferData fetches the player's state for this
 * defId.
 */
using UnityEngine;
using System;


[Serializable]
public class DefAdOffer : DefBase {

	public int defId { get; private set; }
	public int playerStatTypeDefId { get; private set; }
	public double amount { get; private set; }
	public int durationSeconds { get; private set; }
	public string spriteName { get; private set; }

	// Properties

	public string description {
		get { return L.Get("AdOfferDesc_{0}", playerStatTypeDefId).Replace("[amount]", amount.ToString("0.##")).Replace("[duration]", durationSeconds.ToString()); }
	}

	public DataAdOffer adOfferData {
		get { return PlayerDataManager.Instance.GetAdOfferData(defId); }
	}
}
