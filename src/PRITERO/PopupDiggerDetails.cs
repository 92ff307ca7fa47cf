/*
 * Full-screen popup for one digger. It fills the name, level, damage and description labels, hands
 * the digger def to the upgrades list, and borrows an animated character from the spine manager,
 * reparenting it under this popup. SetData must run first, because it sets the def and data fields
 * that every handler and OnDestroy read. The damage and money labels are redrawn from events
 * subscribed in OnEnable. Closing dismisses the popup and raises a static event with the digger's
 * def id, and OnDestroy returns the borrowed character by that id.
 */
using System;
using UnityEngine;

public class PopupDiggerDetails : PopupBase
{
	public tk2dSlicedSprite listBgSprite;
	public TMPro.TextMeshPro moneyLabel;
	public TMPro.TextMeshPro diggerNameLabel;
	public TMPro.TextMeshPro diggerLevelLabel;
	public TMPro.TextMeshPro diggerDpsLabel;
	public TMPro.TextMeshPro diggerDescriptionLabel;
	public tk2dUIItem closeButton;
	public DiggerUpgradesScrollingList scrollingList;
	public tk2dUILayout uiLayout;
	public GameObject diggerSpinePosition;
	
	#region Delegates
	/// <summary>
	/// Receives the def id of the digger whose details were being shown.
	/// </summary>
	public delegate void DiggerDetailsPopupClosed(int diggerDefId);
	public static event DiggerDetailsPopupClosed OnDiggerDetailsPopupClosed;
	#endregion
	
	private DefDigger mDiggerDef;
	private DataDigger mDiggerData;

    private DiggerForDetailsPopup mDiggerSpineCharacter;
	
	#region Monobehaviour
	private void OnEnable()
	{
		closeButton.OnClick += HandleCloseClicked;
		
		Player.OnDpsModified += HandleDpsModified;
		Player.OnDiggerDamageMultiplierModified += HandleDiggerDamageMultiplierModified;
		PlayerDataManager.OnMoneyModified += HandleMoneyModified;
	}

	private void OnDisable()
	{
		closeButton.OnClick -= HandleCloseClicked;
		
		Player.OnDpsModified -= HandleDpsModified;
		Player.OnDiggerDamageMultiplierModified -= HandleDiggerDamageMultiplierModified;
		PlayerDataManager.OnMoneyModified -= HandleMoneyModified;
	}
	#endregion
	
	#region Event handlers
	private void HandleCloseClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();

		// The dismiss call comes before the event is raised, so listeners run after the popup
		// manager has been told to remove this popup.
		if(OnDiggerDetailsPopupClosed != null)
		{
			OnDiggerDetailsPopupClosed(mDiggerDef.defId);
		}
	}
	
	/// <summary>
	/// Shown damage is base DPS times the per-digger multiplier times the global digger multiplier,
	/// rounded, e.g. 120 × 1.5 × 2 = 360. The same formula appears in the multiplier handler and in
	/// SetData, so any change must be made in all three places.
	/// </summary>
	private void HandleDpsModified()
	{
		Player player = Singleton<ClickGame>.Instance.player;
		diggerDpsLabel.text = L.Get("DiggerDamage").Replace("[num]", Math.Round(mDiggerData.currentDpsNoMultipliers * player.DpsMultiplierForDigger(mDiggerDef.defId) * player.totalDiggerDamageMultiplier).SpecialFormat());
	}
	
	private void HandleDiggerDamageMultiplierModified()
	{
		Player player = Singleton<ClickGame>.Instance.player;
		diggerDpsLabel.text = L.Get("DiggerDamage").Replace("[num]", Math.Round(mDiggerData.currentDpsNoMultipliers * player.DpsMultiplierForDigger(mDiggerDef.defId) * player.totalDiggerDamageMultiplier).SpecialFormat());
	}
	
	/// <summary>
	/// Uses the total passed with the event instead of rereading player data; the delta is ignored.
	/// </summary>
	private void HandleMoneyModified(double totalMoney, double deltaMoney)
	{
		moneyLabel.text = totalMoney.SpecialFormat();
	}
	#endregion
	
	public override void SetData(IGuiData thePopupData)
	{
		float preferredFullScreenTopAndBottomPadding = 5f;
		float popupHeight = CalculateFullScreenPopupHeightToUse();
		uiLayout.SetBounds(new Vector3(preferredFullScreenTopAndBottomPadding, preferredFullScreenTopAndBottomPadding, 0f), new Vector3(352f, popupHeight + preferredFullScreenTopAndBottomPadding));

		base.SetData(thePopupData);
		
		// The popup data is expected to be a PopupDataDiggerDetails; the def and data fields taken
		// from it feed every label handler.
		PopupDataDiggerDetails data = thePopupData as PopupDataDiggerDetails;
		
		mDiggerDef = data.diggerDef;
		mDiggerData = mDiggerDef.diggerData;

		Player player = Singleton<ClickGame>.Instance.player;
		
		diggerNameLabel.text = mDiggerDef.name;
		diggerLevelLabel.text = L.Get("DiggerLevel").Replace("[num]", mDiggerData.level.ToString());
		diggerDpsLabel.text = L.Get("DiggerDamage").Replace("[num]", Math.Round(mDiggerData.currentDpsNoMultipliers * player.DpsMultiplierForDigger(mDiggerDef.defId) * player.totalDiggerDamageMultiplier).SpecialFormat());
		diggerDescriptionLabel.text = mDiggerDef.description;
		
		scrollingList.SetDiggerDef(mDiggerDef);
		scrollingList.SetVisibleAreaLength(listBgSprite.GetHeight() - scrollingList.itemGapVertical);
		
		// The borrowed character is placed at the anchor object's world X and Y plus its own
		// offsets, then given Z 0. For example, anchor (10, -40) with offsets (2, 5) puts it at
		// (12, -35).
		mDiggerSpineCharacter = Singleton<DiggerDetailsSpineManager>.Instance.GetDigger(mDiggerDef.defId);
		mDiggerSpineCharacter.transform.SetParent(transform);
		mDiggerSpineCharacter.transform.SetPositionXY(mDiggerSpineCharacter.offsetX + diggerSpinePosition.transform.GetPositionX(), mDiggerSpineCharacter.offsetY + diggerSpinePosition.transform.GetPositionY());
		mDiggerSpineCharacter.transform.SetPositionZ(0f);

		moneyLabel.text = Singleton<PlayerDataManager>.Instance.curMoney.SpecialFormat();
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
        // Instance is only touched when the singleton exists, so destruction does not reach for a
        // manager that is gone.
        if (Singleton<DiggerDetailsSpineManager>.exists)
        {
            Singleton<DiggerDetailsSpineManager>.Instance.ReturnDigger(mDiggerDef.defId);
        }
        
        base.OnDestroy();
	}
}
