/*
 * Builds the diamond store's scrolling list and keeps some of its rows current while the list is
 * enabled. AddInitialItems fills the list section by section (packs, special offers, free
 * diamonds, stat-mod power-ups, diamond boosts, time warps, diamond packs). For each row it
 * instantiates a prefab under this transform, initializes it and hands it to AddItem. Several
 * sections are included only when player flags, player data or Tapjoy availability allow them.
 * Stat-mod and boost rows are also kept in typed lists. Handlers for static PlayerDataManager and
 * ClickGame events use those lists to update rows, or dismiss the current popup after a pack
 * purchase. OnEnable subscribes to these events and OnDisable unsubscribes from them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondStoreScrollingList : BaseVerticalScrollingList
{
	public GameObject timeWarpListItemPrefab;
	public GameObject cashStorePlayerStatModListItemPrefab;
	public GameObject listHeaderListItemPrefab;
	public GameObject diamondBoostListItemPrefab;
	public GameObject buyStarterPackListItemPrefab;
	public GameObject buyNoAdsPackListItemPrefab;
	public GameObject buyRubyPackListItemPrefab;
	public GameObject buyLunarPackListItemPrefab;
	public GameObject buyTurboTapperPackListItemPrefab;
	public GameObject buyProspectorPackListItemPrefab;
	public GameObject buyJurassicPackListItemPrefab;
	public GameObject buyPackBundleListItemPrefab;
	public GameObject buyPowerUpBundleListItemPrefab;
	public GameObject freeDiamondsListItemPrefab;
	public GameObject tapjoyOfferwallListItemPrefab;

	/// <summary>
	/// Typed references to rows already handed to the base list, so rows can be reached without
	/// casting. Each list is filled only by its matching Add method.
	/// </summary>
	private List<DiamondPackListItem> mDiamondPackListItems = new List<DiamondPackListItem>();
	private List<TimeWarpListItem> mTimeWarpListItems = new List<TimeWarpListItem>();
	/// <summary>
	/// Read by HandleDiamondsModified and HandlePlanetCompleted. Rows appear here in the order
	/// AddDiamondBoostListItem created them.
	/// </summary>
	private List<DiamondBoostListItem> mDiamondBoostListItems = new List<DiamondBoostListItem>();
	/// <summary>
	/// Read by HandlePowerUpBundlePurchased, which switches every stat-mod row to its purchased
	/// state.
	/// </summary>
	private List<CashStorePlayerStatModListItem> mCashStorePlayerStatModListItems = new List<CashStorePlayerStatModListItem>();
	
	protected override void OnEnable()
	{
		// The base setup runs before the event subscriptions below.
		base.OnEnable ();

		// These are static events, so the subscriptions outlive this component. Every += here has
		// a matching -= in OnDisable, so a disabled list receives no callbacks and re-enabling it
		// does not register a handler twice.
		PlayerDataManager.OnStarterPackPurchased += HandleStarterPackPurchased;
		PlayerDataManager.OnTurboTapperPackPurchased += HandleTurboTapperPackPurchased;
		PlayerDataManager.OnProspectorPackPurchased += HandleProspectorPackPurchased;
		PlayerDataManager.OnJurassicPackPurchased += HandleJurassicPackPurchased;
		PlayerDataManager.OnPackBundlePurchased += HandlePackBundlePurchased;
		PlayerDataManager.OnPowerUpBundlePurchased += HandlePowerUpBundlePurchased;
		PlayerDataManager.OnNoAdsPackPurchased += HandleNoAdsPackPurchased;
		PlayerDataManager.OnDiamondsModified += HandleDiamondsModified;
		ClickGame.OnPlanetCompleted += HandlePlanetCompleted;
	}

	private void OnDisable()
	{
		PlayerDataManager.OnStarterPackPurchased -= HandleStarterPackPurchased;
		PlayerDataManager.OnTurboTapperPackPurchased -= HandleTurboTapperPackPurchased;
		PlayerDataManager.OnProspectorPackPurchased -= HandleProspectorPackPurchased;
		PlayerDataManager.OnJurassicPackPurchased -= HandleJurassicPackPurchased;
		PlayerDataManager.OnPackBundlePurchased -= HandlePackBundlePurchased;
		PlayerDataManager.OnPowerUpBundlePurchased -= HandlePowerUpBundlePurchased;
		PlayerDataManager.OnNoAdsPackPurchased -= HandleNoAdsPackPurchased;
		PlayerDataManager.OnDiamondsModified -= HandleDiamondsModified;
		ClickGame.OnPlanetCompleted -= HandlePlanetCompleted;
	}
	
	// Handler Methods //
	private void HandleStarterPackPurchased()
	{
		// This handler and the other pack-purchase handlers that call DismissPopup change no rows
		// in this list; they only close the current popup.
		Singleton<PopupManager>.Instance.DismissPopup ();
	}

	private void HandleTurboTapperPackPurchased()
	{
		Singleton<PopupManager>.Instance.DismissPopup ();
	}

	private void HandleProspectorPackPurchased()
	{
		Singleton<PopupManager>.Instance.DismissPopup ();
	}

	private void HandleJurassicPackPurchased()
	{
		Singleton<PopupManager>.Instance.DismissPopup ();
	}

	private void HandlePackBundlePurchased()
	{
		Singleton<PopupManager>.Instance.DismissPopup ();
	}

	private void HandlePowerUpBundlePurchased()
	{
		// Unlike the other purchase handlers, a power-up bundle purchase leaves the popup open and
		// updates the stat-mod rows instead.
		foreach (CashStorePlayerStatModListItem cashStorePlayerStatModListItem in mCashStorePlayerStatModListItems)
		{
			cashStorePlayerStatModListItem.ShowPurchasedUiComponents ();
		}
	}

	private void HandleNoAdsPackPurchased()
	{
		Singleton<PopupManager>.Instance.DismissPopup ();
	}
	
	/// <summary>
	/// Only the new total is passed on. For example, going from 40 to 55 diamonds calls
	/// DiamondsModified(55) on each boost row.
	/// </summary>
	private void HandleDiamondsModified(int totalDiamonds, int deltaDiamonds)
	{
		for (int i = 0; i <  mDiamondBoostListItems.Count; i++)
		{
			mDiamondBoostListItems[i].DiamondsModified (totalDiamonds);
		}
	}

	/// <summary>
	/// The planet definition is not needed here; each boost row just redraws itself from current
	/// state.
	/// </summary>
	private void HandlePlanetCompleted(DefPlanet planetDef)
	{
		for (int i = 0; i <  mDiamondBoostListItems.Count; i++)
		{
			mDiamondBoostListItems[i].RefreshUi ();
		}
	}

	// Add List Items //

	protected override void AddInitialItems ()
	{
		// Starter Pack
		if (Singleton<PlayerDataManager>.Instance.starterPackLimitedTimeRemainingS <= 0 || Singleton<PlayerDataManager>.Instance.starterPackPurchased)
			AddBuyStarterPackListItem ();

		// Rows are created in this sequence, section by section, with a header added before most
		// sections.
		AddBuyNoAdsPackListItem ();
		
		//Exclusive Packs
		if (Singleton<PlayerDataManager>.Instance.rubyPackPurchased)
			AddBuyRubyPackListItem ();
		
		if (Singleton<PlayerDataManager>.Instance.lunarPackPurchased)
			AddBuyLunarPackListItem ();

		// Special Offers
		AddHeaderListItem(L.Get ("SpecialOffersStoreHeaderName"));
		AddBuyTurboTapperPackListItem ();
		AddBuyProspectorPackListItem ();
		AddBuyJurassicPackListItem ();
		AddBuyPackBundleListItem ();

		// Free Diamonds
		if (!Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.FOLLOWED_ON_TWITTER) || !Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.LIKED_ON_FACEBOOK) || !Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.MORE_GAMES_CLICKED) || (!Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.TAPJOY_FREE_DIAMONDS_GIVEN) && Singleton<TapjoyManager>.Instance.tapjoyAvailable))
			AddHeaderListItem(L.Get ("FreeDiamondsStoreHeaderName"));
		
		// The Free Diamonds header above is added exactly when at least one of these four tests
		// passes, because its condition is their OR. A header therefore never appears without a
		// row below it. For example, if only LIKED_ON_FACEBOOK is unset, the list gets the header
		// plus one FACEBOOK row.
		if (!Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.FOLLOWED_ON_TWITTER))
			AddFreeDiamondsListItem (FreeDiamondsListItemType.TWITTER);
		
		if (!Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.LIKED_ON_FACEBOOK))
			AddFreeDiamondsListItem (FreeDiamondsListItemType.FACEBOOK);
		
		if (!Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.MORE_GAMES_CLICKED))
			AddFreeDiamondsListItem (FreeDiamondsListItemType.MORE_GAMES);
		
		// The offerwall free-diamonds row needs both an unset TAPJOY_FREE_DIAMONDS_GIVEN flag and
		// Tapjoy being available.
		if (!Singleton<PlayerDataManager>.Instance.FlagIsSet (FlagType.TAPJOY_FREE_DIAMONDS_GIVEN) && Singleton<TapjoyManager>.Instance.tapjoyAvailable)
			AddFreeDiamondsListItem (FreeDiamondsListItemType.TAPJOY_OFFERWALL);

		// Power Ups

		AddHeaderListItem(L.Get ("CashStorePlayerStatModsStoreHeaderName"));
		
		// GetCashStoreItemDefs is walked three times, filtering on isPlayerStatMod here, then
		// isTimeWarp and isDiamondPack. A def with several flags set shows up in each matching
		// section, and a def with none of them shows up nowhere.
		foreach (DefCashStoreItem cashStoreItemDef in Singleton<DefDataManager>.Instance.GetCashStoreItemDefs ())
		{
			if (cashStoreItemDef.isPlayerStatMod)
				AddCashStorePlayerStatModListItem (cashStoreItemDef);
		}

		// The bundle row follows the stat-mod rows, and buying it marks those rows purchased
		// through HandlePowerUpBundlePurchased.
		AddBuyPowerUpBundleListItem ();

		// Diamond Boosts
		AddHeaderListItem(L.Get ("DiamondBoostsStoreHeaderName"));
		
		// Boost defs with showInList false get no row, so they never reach mDiamondBoostListItems
		// or its handlers.
		foreach (DefDiamondBoost diamondBoostDef in Singleton<DefDataManager>.Instance.GetDiamondBoostDefs ())
		{
			if (diamondBoostDef.showInList)
				AddDiamondBoostListItem (diamondBoostDef);
		}

		// Time Warps
		AddHeaderListItem(L.Get ("CashStoreTimeWarpsStoreHeaderName"));
		
		foreach (DefCashStoreItem cashStoreItemDef in Singleton<DefDataManager>.Instance.GetCashStoreItemDefs ())
		{
			if (cashStoreItemDef.isTimeWarp)
				AddTimeWarpListItem (cashStoreItemDef);
		}
		
		// Diamond Packs
		AddHeaderListItem(L.Get ("CashStoreDiamondPacksStoreHeaderName"));
		
		// Without Tapjoy, the Diamond Packs section starts directly with the pack rows.
		if (Singleton<TapjoyManager>.Instance.tapjoyAvailable)
			AddTapjoyOfferwallListItem ();
		
		foreach (DefCashStoreItem cashStoreItemDef in Singleton<DefDataManager>.Instance.GetCashStoreItemDefs ())
		{
			if (cashStoreItemDef.isDiamondPack)
				AddDiamondPackListItem (cashStoreItemDef);
		}

		// If this is lower, we don't need to scroll, and this code will let us touch on top of the mask.
		if (contentLength < visibleAreaLength)
			DisableScrolling ();
	}

	/// <summary>
	/// Stat-mod, time warp and diamond pack rows get their scale reset to 1 after Initialize. The
	/// other row types keep whatever scale instantiation gave them.
	/// </summary>
	private void AddCashStorePlayerStatModListItem (DefCashStoreItem cashStoreItemDef)
	{
		CashStorePlayerStatModListItem item = Helpers.CreateInstance<CashStorePlayerStatModListItem>(cashStorePlayerStatModListItemPrefab, transform);
		item.Initialize (cashStoreItemDef);
		item.transform.SetScaleUniform (1f);
		AddItem (item);
		// Tracked so that HandlePowerUpBundlePurchased can reach this row later.
		mCashStorePlayerStatModListItems.Add (item);
	}

	private void AddBuyPowerUpBundleListItem()
	{
		BuyPowerUpBundleListItem item = Helpers.CreateInstance<BuyPowerUpBundleListItem>(buyPowerUpBundleListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	private void AddTimeWarpListItem(DefCashStoreItem cashStoreItemDef)
	{
		TimeWarpListItem item = Helpers.CreateInstance<TimeWarpListItem>(timeWarpListItemPrefab, transform);
		item.Initialize (cashStoreItemDef);
		item.transform.SetScaleUniform (1f);
		AddItem (item);
		// Added to mTimeWarpListItems in creation order.
		mTimeWarpListItems.Add (item);
	}

	private void AddDiamondPackListItem(DefCashStoreItem cashStoreItemDef)
	{
		// Uses listItemPrefab inherited from the base list rather than a prefab field declared in
		// this class.
		DiamondPackListItem item = Helpers.CreateInstance<DiamondPackListItem>(listItemPrefab, transform);
		item.Initialize (cashStoreItemDef);
		item.transform.SetScaleUniform (1f);
		AddItem (item);
		// Added to mDiamondPackListItems in creation order.
		mDiamondPackListItems.Add (item);
	}

	private void AddBuyStarterPackListItem()
	{
		BuyStarterPackListItem item = Helpers.CreateInstance<BuyStarterPackListItem>(buyStarterPackListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	private void AddBuyNoAdsPackListItem()
	{
		BuyNoAdsPackListItem item = Helpers.CreateInstance<BuyNoAdsPackListItem>(buyNoAdsPackListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	private void AddBuyRubyPackListItem()
	{
		BuyRubyPackListItem item = Helpers.CreateInstance<BuyRubyPackListItem>(buyRubyPackListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	private void AddBuyLunarPackListItem()
	{
		BuyLunarPackListItem item = Helpers.CreateInstance<BuyLunarPackListItem>(buyLunarPackListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	private void AddBuyTurboTapperPackListItem()
	{
		BuyTurboTapperPackListItem item = Helpers.CreateInstance<BuyTurboTapperPackListItem>(buyTurboTapperPackListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	private void AddBuyProspectorPackListItem()
	{
		BuyProspectorPackListItem item = Helpers.CreateInstance<BuyProspectorPackListItem>(buyProspectorPackListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	private void AddBuyJurassicPackListItem()
	{
		BuyJurassicPackListItem item = Helpers.CreateInstance<BuyJurassicPackListItem>(buyJurassicPackListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	private void AddBuyPackBundleListItem()
	{
		BuyPackBundleListItem item = Helpers.CreateInstance<BuyPackBundleListItem>(buyPackBundleListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}

	/// <summary>
	/// The caller passes an already-localized string from L.Get, so this method only places the
	/// text.
	/// </summary>
	private void AddHeaderListItem(string name)
	{
		ListHeaderListItem item = Helpers.CreateInstance<ListHeaderListItem>(listHeaderListItemPrefab, transform);
		item.Initialize (name);
		AddItem (item);
	}

	private void AddDiamondBoostListItem(DefDiamondBoost diamondBoostDef)
	{
		DiamondBoostListItem item = Helpers.CreateInstance<DiamondBoostListItem>(diamondBoostListItemPrefab, transform);
		item.Initialize (diamondBoostDef);
		AddItem (item);
		// Tracked so that the diamond-total and planet-completed handlers can update this row.
		mDiamondBoostListItems.Add (item);
	}

	/// <summary>
	/// A single prefab serves every free-diamonds kind, and the enum passed to Initialize decides
	/// what the row offers.
	/// </summary>
	private void AddFreeDiamondsListItem(FreeDiamondsListItemType freeDiamondsListItemType)
	{
		FreeDiamondsListItem item = Helpers.CreateInstance<FreeDiamondsListItem>(freeDiamondsListItemPrefab, transform);
		item.Initialize (freeDiamondsListItemType);
		AddItem (item);
	}

	private void AddTapjoyOfferwallListItem()
	{
		TapjoyOfferwallListItem item = Helpers.CreateInstance<TapjoyOfferwallListItem>(tapjoyOfferwallListItemPrefab, transform);
		item.Initialize ();
		AddItem (item);
	}
}
