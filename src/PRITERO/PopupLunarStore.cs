/*
 * Full-screen lunar store popup showing the moonstone balance, a scrolling upgrade list, a count
 * of upgrades purchased and a lunar pack purchase button. SetData sizes the layout and list and
 * shows either the pack button with its description or the alternate description, depending on
 * whether the pack was bought. It also sums every lunar upgrade's max level into the total that
 * RefreshUi displays. RefreshUi runs again whenever moonstones change, recounting purchased
 * levels. Buying the pack opens a modal dialog whose callback dismisses this popup once the
 * purchase flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupLunarStore : PopupBase 
{
	public tk2dSlicedSprite listBgSprite;
	public tk2dUIItem closeButton;
	public LunarStoreScrollingList scrollingList;
	public tk2dUILayout uiLayout;

	public TMPro.TextMeshPro moonstonesLabel;
	public TMPro.TextMeshPro descLabelWhenButtonShowing;
	public TMPro.TextMeshPro descLabelWhenButtonHidden;
	public TMPro.TextMeshPro upgradesPurchasedLabel;
	
	public tk2dUIItem buyLunarPackButton;
	
	#region Debug stuff
	public TMPro.TextMeshPro debugInfoLabel;
	#endregion
	
	/// <summary>
	/// Sum of maxLevel over all lunar upgrade defs, computed once in SetData and shown as the
	/// "[total]" value.
	/// </summary>
	private int mNumLunarUpgrades;
	
	#region Monobehaviour
	private void OnEnable()
	{
		closeButton.OnClick += HandleCloseClicked;
		buyLunarPackButton.OnClick += HandleBuyLunarPackClicked;

		PlayerDataManager.OnMoonstonesModified += HandleMoonstonesModified;
	}

	private void OnDisable()
	{
		closeButton.OnClick -= HandleCloseClicked;
		buyLunarPackButton.OnClick -= HandleBuyLunarPackClicked;

		PlayerDataManager.OnMoonstonesModified -= HandleMoonstonesModified;
	}
	#endregion
	
	#region Event handlers
	private void HandleCloseClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
	}
	
	private void HandleBuyLunarPackClicked()
	{
		// The dialog receives PurchaseFinishedCB so this popup can react when the purchase flow
		// finishes.
		DialogDataBuyLunarPack data = new DialogDataBuyLunarPack(Singleton<IapManager>.Instance.lunarPackCashStoreItemDef, UiTransitionType.Grow, PurchaseFinishedCB);
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogBuyLunarPack>("Buy Lunar Pack Dialog", data, true, 0.7f, 0f);
	}
	
	/// <summary>
	/// Dismisses only when the pack flag is now set; a purchase that did not set it leaves the
	/// store open.
	/// </summary>
	private void PurchaseFinishedCB()
	{
		if(Singleton<PlayerDataManager>.Instance.lunarPackPurchased)
		{
			Singleton<PopupManager>.Instance.DismissPopup();
		}
	}

	private void HandleMoonstonesModified(int totalMoonstones, int deltaMoonstones)
	{
		RefreshUi();
	}
	#endregion
	
	public override void SetData(IGuiData thePopupData)
	{
		float preferredFullScreenTopAndBottomPadding = 5f;
		float popupHeight = CalculateFullScreenPopupHeightToUse();
		uiLayout.SetBounds(new Vector3(preferredFullScreenTopAndBottomPadding, preferredFullScreenTopAndBottomPadding, 0f), new Vector3(352f, popupHeight + preferredFullScreenTopAndBottomPadding));

		base.SetData(thePopupData);
		
		scrollingList.SetVisibleAreaLength(listBgSprite.GetHeight() - scrollingList.itemGapVertical);
		
		// Exactly one of the two description labels is active, matching whether the buy button is
		// shown.
		if(Singleton<PlayerDataManager>.Instance.lunarPackPurchased)
		{
			buyLunarPackButton.gameObject.SetActive(false);
			descLabelWhenButtonHidden.gameObject.SetActive(true);
			descLabelWhenButtonShowing.gameObject.SetActive(false);
		}
		else
		{
			buyLunarPackButton.gameObject.SetActive(true);
			descLabelWhenButtonHidden.gameObject.SetActive(false);
			descLabelWhenButtonShowing.gameObject.SetActive(true);
		}
		
		// The debug label is always hidden here.
		debugInfoLabel.gameObject.SetActive(false);
		
		#region Count lunar upgrades
		mNumLunarUpgrades = 0;
		IList<DefLunarUpgrade> lunarUpgradeDefs = Singleton<DefDataManager>.Instance.GetLunarUpgradeDefs();
		foreach(DefLunarUpgrade theDef in lunarUpgradeDefs)
		{
			mNumLunarUpgrades += theDef.maxLevel;
		}
		#endregion
		
		RefreshUi();
	}
	
	private void RefreshUi()
	{
		moonstonesLabel.text = Singleton<PlayerDataManager>.Instance.curMoonstones.ToString();
		
		#region Determine number of lunar upgrades purchased
		// The purchased count is the sum of each upgrade's current level. With two upgrades of max
		// 5 and 3 at levels 2 and 3, the label reads 5 of 8. Unlike the cached total, it is
		// recounted on every refresh.
		int numLunarUpgradesPurchased = 0;
		IList<DefLunarUpgrade> lunarUpgradeDefs = Singleton<DefDataManager>.Instance.GetLunarUpgradeDefs();
		foreach(DefLunarUpgrade theDef in lunarUpgradeDefs)
		{
			numLunarUpgradesPurchased += theDef.lunarUpgradeData.level;
		}
		#endregion
		
		upgradesPurchasedLabel.text = L.Get("LunarShopUpgradesPurchased").Replace("[value]", numLunarUpgradesPurchased.ToString()).Replace("[total]", mNumLunarUpgrades.ToString());
	}
	
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing)
		{
			HandleCloseClicked();
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
