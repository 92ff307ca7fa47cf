/*
 * Wraps Unity IAP for the cash store: it registers a product for each cash store def, shows
 * localized prices, runs purchases and applies their rewards once the store confirms them. Start
 * calls InitializePurchasing, which caches the defs and placeholder prices and hands this listener
 * to UnityPurchasing.Initialize; OnInitialized then stores the controller and extensions, which
 * makes isAvailable true, and fills in real prices. A purchase goes AttemptPurchase, PurchaseItem,
 * BuyProductID, then the store, which answers through ProcessPurchase, OnPurchaseFailed or the
 * deferred callback. All these paths share the single pending callback mOnPurchaseItem, invoke it
 * at most once and then clear it, so a new purchase overwrites an older unanswered one.
 * mRestoringPurchases suppresses analytics, attribution tracking and saving while an Apple restore
 * replays transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

public class IapManager : PersistentSingleton<IapManager>, IStoreListener {
	/// <summary>
	/// On failure, failureReason is localized text for the user; ProcessPurchase also passes the
	/// general failure text when success is true, so callers should read it only when success is
	/// false.
	/// </summary>
	public delegate void PurchaseCompletedDelegate(string itemId, bool success, string failureReason = "");

	/// <summary>
	/// Placeholder price, kept until the store returns a localized price and also returned for ids
	/// not in the catalog.
	/// </summary>
	private const string UNKNOWN_PRICE = "...";
	private IStoreController mStoreController;
	private IExtensionProvider mStoreExtensionProvider;
	private IAppleExtensions mAppleExtensions;
	private PurchaseCompletedDelegate mOnPurchaseItem;
	/// <summary>
	/// Keyed by store product id; Add throws if two defs share an itemId.
	/// </summary>
	private Dictionary<string, DefCashStoreItem> mCashStoreItemDefsByItemId;
	private Dictionary<string, string> mCashStoreItemPricesByItemId;
	/// <summary>
	/// Named pack defs, set by substring match on itemId in InitializePurchasing; each stays null
	/// if no id contains its key, and a later matching def overwrites an earlier one.
	/// </summary>
	DefCashStoreItem mStarterPackDef;
	DefCashStoreItem mTurboTapperPackDef;
	DefCashStoreItem mProspectorPackDef;
	DefCashStoreItem mJurassicPackDef;
	DefCashStoreItem mPackBundleDef;
	DefCashStoreItem mPowerUpBundleDef;
	DefCashStoreItem mRubyPackDef;
	DefCashStoreItem mNoAdsPackDef;
	DefCashStoreItem mLunarPackDef;
	/// <summary>
	/// When false, AttemptPurchase shows a purchases-disabled dialog instead of buying.
	/// </summary>
	private bool mCanMakePayments = true;
	/// <summary>
	/// Set only while an Apple RestoreTransactions call is outstanding.
	/// </summary>
	private bool mRestoringPurchases = false;

	public override void Awake() {
		base.Awake();
	}

	void Start() {
		if (mStoreController == null) {
			InitializePurchasing();
		}

	}

	/// <summary>
	/// Once OnInitialized has run this returns at once; before that, every call rebuilds both
	/// dictionaries from scratch.
	/// </summary>
	public void InitializePurchasing() {
		if (isAvailable) {
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		mCashStoreItemDefsByItemId = new Dictionary<string, DefCashStoreItem>();
		mCashStoreItemPricesByItemId = new Dictionary<string, string>();
		foreach (DefCashStoreItem def in Singleton<DefDataManager>.Instance.GetCashStoreItemDefs()) {
			// The def's consumable flag picks the product type; non-consumables are the ones
			// ItemOwned can block.
			builder.AddProduct(def.itemId, (def.isConsumable?ProductType.Consumable:ProductType.NonConsumable));
			mCashStoreItemDefsByItemId.Add(def.itemId, def);
			mCashStoreItemPricesByItemId.Add(def.itemId, UNKNOWN_PRICE);
			// The checks run in order, so an id containing several keys is assigned only to the
			// first match, e.g. an id with both "rubypack" and "lunarpack" becomes the ruby pack.
			if (def.itemId.Contains("starterpack1")) {
				mStarterPackDef = def;
			}
			else if (def.itemId.Contains("turbotapperpack")) {
				mTurboTapperPackDef = def;
			}
			else if (def.itemId.Contains("prospectorpack")) {
				mProspectorPackDef = def;
			}
			else if (def.itemId.Contains("jurassicpack")) {
				mJurassicPackDef = def;
			}
			else if (def.itemId.Contains("packsbundle")) {
				mPackBundleDef = def;
			}
			else if (def.itemId.Contains("powerupsbundle")) {
				mPowerUpBundleDef = def;
			}
			else if (def.itemId.Contains("rubypack")) {
				mRubyPackDef = def;
			}
			else if (def.itemId.Contains("noadspack")) {
				mNoAdsPackDef = def;
			}
			else if (def.itemId.Contains("lunarpack")) {
				mLunarPackDef = def;
			}
		}

		// Initialization is asynchronous; the result arrives through OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	#region Properties
	public bool isAvailable {
		get {
			return mStoreController != null && mStoreExtensionProvider != null;
		}
	}

	#endregion

	/// <summary>
	/// An unavailable store shows the unknown-reason dialog, disabled payments show their own
	/// dialog, and otherwise a waiting dialog opens before PurchaseItem; that dialog is not closed
	/// here, so the caller's callback must handle it.
	/// </summary>
	public void AttemptPurchase(DefCashStoreItem cashStoreItemDef, PurchaseCompletedDelegate onPurchaseItem) {
		if (isAvailable) {
			if (!mCanMakePayments) {
				DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("IapPurchasesDisabled"), UiTransitionType.Grow);
				Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("In App Purchases unavailable", dialogData, true, 0.7f);
				return;
			}

			DialogDataWaitingForSomething waitingDialogData = new DialogDataWaitingForSomething(L.Get("IapPurchaseWaiting"));
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogWaitingForSomething>("Waiting for in-app purchase", waitingDialogData, true, 0.7f);
			PurchaseItem(cashStoreItemDef.itemId, onPurchaseItem);
		} else {
			DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("IapDisabledUnknown"), UiTransitionType.Grow);
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("In App Purchases unavailable", dialogData, true, 0.7f);
		}
	}

	public void PurchaseItem(string itemId, PurchaseCompletedDelegate onPurchaseItem) {
		// The callback is stored before any check so every failure path below can report through
		// it.
		mOnPurchaseItem = onPurchaseItem;
		if (!isAvailable) {
			if (mOnPurchaseItem != null) {
				mOnPurchaseItem(itemId, false, L.Get("PurchaseFailedGeneral"));
				mOnPurchaseItem = null;
			}
			return;
		}

		Session.Log("IapManager: IAP purchase attempted: " + itemId);

		// ItemOwned also returns true for ids missing from the catalog, so unknown ids fail here
		// without reaching the store.
		if (ItemOwned(itemId)) {
			Session.Log("IapManager: Item already owned: " + itemId);
			if (mOnPurchaseItem != null) {
				mOnPurchaseItem(itemId, false, L.Get("PurchaseFailedGeneral"));
				mOnPurchaseItem = null;
			}
		} else {
			BuyProductID(itemId);
		}
	}

	/// <summary>
	/// Examples: an id not in the catalog gives true; a consumable gives false; a non-consumable
	/// with numPurchased 1 gives true and with 0 gives false.
	/// </summary>
	private bool ItemOwned(string itemId) {
		if (!mCashStoreItemDefsByItemId.ContainsKey(itemId)) {
			return true;
		}

		DefCashStoreItem def = mCashStoreItemDefsByItemId[itemId];
		if (def.isConsumable) {
			return false;
		}

		return def.cashStoreItemData.numPurchased > 0;
	}

	public string GetLocalizedPriceString(DefCashStoreItem cashStoreItemDef) {
		if (mCashStoreItemPricesByItemId.ContainsKey(cashStoreItemDef.itemId)) {
			return mCashStoreItemPricesByItemId[cashStoreItemDef.itemId];
		} else {
			return UNKNOWN_PRICE;
		}
	}

	private void BuyProductID(string productId) {
		Product p = mStoreController.products.WithID(productId);
		// The controller must know the product and report it purchasable; otherwise the failure is
		// reported at once instead of waiting for a store event.
		if (p != null && p.availableToPurchase) {
			mStoreController.InitiatePurchase(p);
		} else {
			if (mOnPurchaseItem != null) {
				mOnPurchaseItem(productId, false, L.Get("PurchaseFailedGeneral"));
				mOnPurchaseItem = null;
			}
		}
  	}

	/// <summary>
	/// Only iPhone and macOS players run a restore; elsewhere the callback gets false at once.
	/// </summary>
	public void RestorePurchases(Action<bool> onRestorePurchases) {
		if (!isAvailable) {
			if (onRestorePurchases != null) {
				onRestorePurchases(false);
			}
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			mRestoringPurchases = true;
			// While the flag is set, restored transactions reach ProcessPurchase and are applied
			// without analytics or saving; the flag clears before the caller's callback runs.
			mAppleExtensions.RestoreTransactions((bool result) => {
				mRestoringPurchases = false;
				if (onRestorePurchases != null) {
					onRestorePurchases(result);
				}
			});
		}
		else {
			if (onRestorePurchases != null) {
				onRestorePurchases(false);
			}
		}
	}
	#region GameLoop

	private void OnApplicationPause(bool pause) {
		if (!pause) {
			CheckIfCanMakePurchases();
		}
	}

	void CheckIfCanMakePurchases() {
	}

	public bool canMakePayments {
		get {
			return mCanMakePayments;
		}
	}

	#endregion

	#region IStoreListener

	/// <summary>
	/// Assigning both the controller and the extension provider is what makes isAvailable true.
	/// Deferred purchases are routed to OnDeferredPurchaseCB.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		mStoreController = controller;
		mAppleExtensions = extensions.GetExtension<IAppleExtensions>();
		mAppleExtensions.RegisterPurchaseDeferredListener(OnDeferredPurchaseCB);
		mStoreExtensionProvider = extensions;
		CheckIfCanMakePurchases();
		// Only purchasable products whose ids are in the catalog get a real price; the rest keep
		// the placeholder.
		foreach (Product p in controller.products.all) {
			if (p.availableToPurchase) {
				if (mCashStoreItemPricesByItemId.ContainsKey(p.definition.id)) {
					mCashStoreItemPricesByItemId[p.definition.id] = p.metadata.localizedPriceString;
				}
			}
		}
	}

	/// <summary>
	/// The controller stays null, so isAvailable stays false and purchases show the unavailable
	/// dialog; only AppNotKnown logs anything.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
		switch (error) {
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				break;
			case InitializationFailureReason.NoProductsAvailable:
				break;
			default:
				break;
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		bool validPurchase = true;
		// The receipt is checked against the platform tangle data and this app's identifier; a
		// security exception from Validate marks the whole purchase invalid.
		CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
			Application.identifier);
		try {
			IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
			foreach (IPurchaseReceipt productReceipt in result) {
				bool validItem = false;
				// Every receipt entry needs a productID matching a catalog def; a null or unknown
				// id invalidates the purchase.
				if (productReceipt.productID != null) {
					foreach (DefCashStoreItem def in Singleton<DefDataManager>.Instance.GetCashStoreItemDefs()) {
						if (def.itemId.Equals(productReceipt.productID)) {
							validItem = true;
							break;
						}
					}
				}

				if (!validItem) {
					validPurchase = false;
				}
			}
		} catch (IAPSecurityException) {
			validPurchase = false;
		}

		if (validPurchase) {
			bool processed = false;

			// A valid receipt for a product id not in the dictionary leaves processed false, so
			// the caller is told it failed.
			if (mCashStoreItemDefsByItemId.ContainsKey(args.purchasedProduct.definition.id)) {
				DefCashStoreItem def = mCashStoreItemDefsByItemId[args.purchasedProduct.definition.id];
				// Diamond packs award def.quantity and count up, and time warps only count up; any
				// other consumable falls through with no change here.
				if (def.isDiamondPack) {
					Singleton<PlayerDataManager>.Instance.AwardDiamonds(def.quantity, true);
					def.cashStoreItemData.numPurchased += 1;
				} else if (def.isTimeWarp) {
					def.cashStoreItemData.numPurchased += 1;
				} else if (!def.isConsumable) {
					//Non-Consumables: Right now only one or done times so...
					if (def.defId == mStarterPackDef.defId) {
						Singleton<PlayerDataManager>.Instance.SetStarterPackPurchased(def);
					} else if (def.defId == mTurboTapperPackDef.defId) {
						Singleton<PlayerDataManager>.Instance.SetTurboTapperPackPurchased(def, false);
					} else if (def.defId == mProspectorPackDef.defId) {
						Singleton<PlayerDataManager>.Instance.SetProspectorPackPurchased(def, false);
					} else if (def.defId == mJurassicPackDef.defId) {
						Singleton<PlayerDataManager>.Instance.SetJurassicPackPurchased(def, false);
					} else if (def.defId == mPackBundleDef.defId) {
						Singleton<PlayerDataManager>.Instance.SetPackBundlePurchased(def);
					} else if (def.defId == mPowerUpBundleDef.defId) {
						// The bundle applies every stat-mod item and marks each one owned; because
						// ApplyCashStorePlayerStatModItemEffect skips items with numPurchased
						// above 0, stat mods bought before are not applied twice.
						foreach (DefCashStoreItem innerDef in Singleton<DefDataManager>.Instance.GetCashStoreItemDefs()) {
							if (innerDef.isPlayerStatMod) {
								ApplyCashStorePlayerStatModItemEffect(innerDef);
								innerDef.cashStoreItemData.numPurchased = 1;
							}
						}
						Singleton<PlayerDataManager>.Instance.SetPowerUpBundlePurchased(def);
					} else if (def.isPlayerStatMod) {
						// The effect is applied before numPurchased is set to 1 below, which
						// matters because the apply method returns early once the count is
						// positive.
						ApplyCashStorePlayerStatModItemEffect(def);
					} else if (def.defId == mRubyPackDef.defId) {
						Singleton<PlayerDataManager>.Instance.SetRubyPackPurchased(def);
					} else if (def.defId == mNoAdsPackDef.defId) {
						Singleton<PlayerDataManager>.Instance.SetNoAdsPackPurchased(def);
					} else if (def.defId == mLunarPackDef.defId) {
						Singleton<PlayerDataManager>.Instance.SetLunarPackPurchased(def);
					}
					def.cashStoreItemData.numPurchased = 1;
				}

				// Analytics and attribution are skipped during restores so replayed transactions
				// are not counted as new revenue.
				if (Constants.LOG_ANALYTICS && !mRestoringPurchases) {
					Singleton<AnalyticsManager>.Instance.LogInAppPurchase(def, args.purchasedProduct.definition.id, args.purchasedProduct.metadata.localizedPrice, args.purchasedProduct.metadata.isoCurrencyCode);
				}
				if (!mRestoringPurchases && Singleton<AppsFlyerManager>.exists) {
					Singleton<AppsFlyerManager>.Instance.TrackInAppPurchase(def, args.purchasedProduct.metadata.localizedPrice.ToString(), args.purchasedProduct.metadata.isoCurrencyCode);
				}

				processed = true;
			}

			bool purchaseCompletedDelegateInvoked = false;
			if (mOnPurchaseItem != null) {
				mOnPurchaseItem(args.purchasedProduct.definition.id, processed, L.Get("PurchaseFailedGeneral"));
				mOnPurchaseItem = null;
				purchaseCompletedDelegateInvoked = true;
			}

			// A local save follows any processed non-restore purchase; the cloud save also needs a
			// waiting callback, i.e. a purchase started in this session.
			if (processed && !mRestoringPurchases) {
				Singleton<PlayerDataManager>.Instance.SaveData(true);
			}
			if (processed && !mRestoringPurchases && purchaseCompletedDelegateInvoked) {
				//Save the game to the cloud
				Singleton<PlayFabManager>.Instance.SaveToCloud(true);
			}
		} else {
			if (mOnPurchaseItem != null) {
				mOnPurchaseItem(args.purchasedProduct.definition.id, false, L.Get("PurchaseFailedGeneral"));
				mOnPurchaseItem = null;
			}
		}

		// Complete is returned even for invalid receipts, so the store treats every delivered
		// transaction as finished.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// effectAmount is a percentage: 25 becomes 0.25 before being passed to the player. Nothing
	/// happens if the item already counts as purchased or no ClickGame exists.
	/// </summary>
	private void ApplyCashStorePlayerStatModItemEffect(DefCashStoreItem cashStoreItemDef) {
		if (cashStoreItemDef.cashStoreItemData.numPurchased > 0) {
			return;
		}

		if (!Singleton<ClickGame>.exists) {
			return;
		}

		double valueToApply = cashStoreItemDef.effectAmount;

		// playerStatTypeDefId is cast straight to PlayerStatType; values without a case only log
		// an error.
		switch ((PlayerStatType)cashStoreItemDef.playerStatTypeDefId) {
		case PlayerStatType.DamageMultiplierInAppPurchases:
			valueToApply /= 100.0;
			Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierInAppPurchases(valueToApply);
			break;
		case PlayerStatType.MoneyMultiplierInAppPurchases:
			valueToApply /= 100.0;
			Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierInAppPurchases(valueToApply);
			break;
		case PlayerStatType.ObsidianFossilsMultiplier:
			valueToApply /= 100.0;
			Singleton<ClickGame>.Instance.player.ModifyObsidianFossilsMultiplier(valueToApply);
			break;
		default:
			Debug.LogError("IapManager.ApplyCashStorePlayerStatModItemEffect no case to handle player stat type {0} for cash store item def ID {1}, IMPORTANT: also make sure to add handling in Player.ApplyInAppPurchaseBonuses!!!", cashStoreItemDef.playerStatTypeDefId, cashStoreItemDef.defId);
			break;
		}
	}

	/// <summary>
	/// Maps the store's reason to localized text; with no pending callback the failure is dropped.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		if (mOnPurchaseItem != null) {
			string reason = string.Empty;
			switch (failureReason) {
			case PurchaseFailureReason.PurchasingUnavailable:
				reason = L.Get("PurchaseFailedPurchasingUnavailable");
				break;
			case PurchaseFailureReason.UserCancelled:
				reason = L.Get("PurchaseFailedUserCancelled");
				break;
			case PurchaseFailureReason.PaymentDeclined:
				reason = L.Get("PurchaseFailedPaymentDeclined");
				break;
			default:
				reason = L.Get("PurchaseFailedGeneral");
				break;
			}
			mOnPurchaseItem(product.definition.id, false, reason);
			mOnPurchaseItem = null;
		}
	}

	/// <summary>
	/// A deferred purchase is reported to the waiting caller as a failure; a later completion
	/// arrives through ProcessPurchase with no callback pending.
	/// </summary>
	void OnDeferredPurchaseCB(Product item) {
		if (mOnPurchaseItem != null) {
			mOnPurchaseItem(item.definition.id, false, L.Get("PurchaseFailedGeneral"));
			mOnPurchaseItem = null;
		}
	}
	#endregion

	#region Helpers
	/// <summary>
	/// These return the defs found by InitializePurchasing; each is null before it runs or if no
	/// itemId matched.
	/// </summary>
	public DefCashStoreItem starterPackCashStoreItemDef {
		get {
			return mStarterPackDef;
		}
	}
	public DefCashStoreItem turboTapperPackCashStoreItemDef {
		get {
			return mTurboTapperPackDef;
		}
	}
	public DefCashStoreItem prospectorPackCashStoreItemDef {
		get {
			return mProspectorPackDef;
		}
	}
	public DefCashStoreItem jurassicPackCashStoreItemDef {
		get {
			return mJurassicPackDef;
		}
	}
	public DefCashStoreItem packBundleCashStoreItemDef {
		get {
			return mPackBundleDef;
		}
	}
	public DefCashStoreItem powerUpBundleCashStoreItemDef {
		get {
			return mPowerUpBundleDef;
		}
	}
	public DefCashStoreItem rubyPackCashStoreItemDef {
		get {
			return mRubyPackDef;
		}
	}
	public DefCashStoreItem noAdsPackCashStoreItemDef {
		get {
			return mNoAdsPackDef;
		}
	}
	public DefCashStoreItem lunarPackCashStoreItemDef {
		get {
			return mLunarPackDef;
		}
	}
	#endregion

	/// <summary>
	/// The close action is passed into the dialog data along with the reason text.
	/// </summary>
	public void ShowPurchaseFailedDialog(string failureReason, string dialogFriendlyName, Action onPurchaseFailedDialogClosed = null) {
		DialogDataMessageOneButton purchaseFailedDialog = new DialogDataMessageOneButton(failureReason, UiTransitionType.Grow, onPurchaseFailedDialogClosed);
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>(dialogFriendlyName, purchaseFailedDialog, true, 0.7f);
	}
}
