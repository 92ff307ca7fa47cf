/*
 * Full-screen popup that shows the player's diamond balance, a scrolling store list and, when the
 * service reports itself available, an offerwall button. SetData sizes the layout before the base
 * setup and the list after it, then fills the balance label. After that, the label stays current
 * through the diamonds-modified event subscribed in OnEnable. The close button and Escape both
 * dismiss the popup through the popup manager.
 */
using UnityEngine;

public class PopupDiamondStore : PopupBase
{
	public tk2dSlicedSprite listBgSprite;
	public tk2dUIItem closeButton;
	public DiamondStoreScrollingList scrollingList;
	public tk2dUILayout uiLayout;
	
	public TMPro.TextMeshPro diamondsLabel;
	
	#region Tapjoy
	public GameObject tapjoyParentGameObject;
	public tk2dUIItem tapjoyOfferwallButtonUiItem;
	#endregion
	
	#region Monobehaviour
	public PopupDiamondStore()
	{

	}

	/// <summary>
	/// Each subscription here is undone in OnDisable, so a disabled popup stops receiving the
	/// static diamonds event.
	/// </summary>
	private void OnEnable()
	{
		closeButton.OnClick += HandleCloseClicked;

		PlayerDataManager.OnDiamondsModified += HandleDiamondsModified;
		
		tapjoyOfferwallButtonUiItem.OnClick += HandleTapjoyOfferwallButtonClicked;
	}

	private void OnDisable()
	{
		closeButton.OnClick -= HandleCloseClicked;

		PlayerDataManager.OnDiamondsModified -= HandleDiamondsModified;
		
		tapjoyOfferwallButtonUiItem.OnClick -= HandleTapjoyOfferwallButtonClicked;
	}
	#endregion
	
	#region Event handlers
	private void HandleCloseClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
	}

	/// <summary>
	/// Both arguments are ignored; RefreshUi rereads the current total from the player data
	/// singleton.
	/// </summary>
	private void HandleDiamondsModified(int totalDiamonds, int deltaDiamonds)
	{
		RefreshUi();
	}
	
	private void HandleTapjoyOfferwallButtonClicked()
	{
		Singleton<TapjoyManager>.Instance.ShowOfferwall(OfferwallShownCB);
	}
	
	/// <summary>
	/// The offerwall call invokes this with whether it was shown; only the false case gives the
	/// player feedback.
	/// </summary>
	private void OfferwallShownCB(bool shown)
	{
		// This occurs when the tapjoy service is not available.
		if(!shown)
		{
			Helpers.ShowTapjoyNotAvailableDialog();
		}
	}
	#endregion
	
	public override void SetData(IGuiData thePopupData)
	{
		float preferredFullScreenTopAndBottomPadding = 5f;
		float popupHeight = CalculateFullScreenPopupHeightToUse();
		// Bounds run from (5, 5) to (352, height + 5), so a full-screen height of 470 gives a
		// layout box 352 wide reaching up to 475.
		uiLayout.SetBounds(new Vector3(preferredFullScreenTopAndBottomPadding, preferredFullScreenTopAndBottomPadding, 0f), new Vector3(352f, popupHeight + preferredFullScreenTopAndBottomPadding));

		base.SetData(thePopupData);
		
		// The list's visible length is the background height minus one vertical item gap, e.g. 400
		// - 10 = 390.
		scrollingList.SetVisibleAreaLength(listBgSprite.GetHeight() - scrollingList.itemGapVertical);
		
		if(Singleton<TapjoyManager>.Instance.tapjoyAvailable)
		{
			tapjoyParentGameObject.SetActive(true);
		}
		else
		{
			tapjoyParentGameObject.SetActive(false);
		}
		
		RefreshUi();
	}
	
	private void RefreshUi()
	{
		diamondsLabel.text = Singleton<PlayerDataManager>.Instance.curDiamonds.ToString();
	}
	
	private void Update()
	{
		// Escape acts like the close button only while no modal dialog or callout is showing, so
		// pressing it while one of those is open leaves this popup in place.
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
