/*
 * Shows a confirmation popup for a prestige. SetData fills the fixed texts and the fossil totals,
 * and while the popup is enabled any fossil change refreshes those totals. Close, Escape and
 * confirm share mDisableInput, so only the first of them acts. Confirm logs the choice, dismisses
 * the popup and then starts ClickGame.Prestige.
 */
using UnityEngine;
using TMPro;

// Details of a prestige ("Big Bang"): the fossils it will award; confirming starts it, closing leaves everything as it is
public class PopupPrestigeDetails : PopupBase
{
	public tk2dUIItem closeButton;
	public tk2dUIItem prestigeButton;
	public TextMeshPro nameLabel;
	public TextMeshPro descLabel;
	public TextMeshPro pendingFossilsLabel;
	public TextMeshPro fossilsAfterPrestigeLabel;

	private bool mDisableInput;

	#region Monobehaviour
	private void OnEnable()
	{
		closeButton.OnClick += HandleCloseClicked;
		prestigeButton.OnClick += HandlePrestigeClicked;

		PlayerDataManager.OnFossilsModified += HandleFossilsModified;
	}

	private void OnDisable()
	{
		closeButton.OnClick -= HandleCloseClicked;
		prestigeButton.OnClick -= HandlePrestigeClicked;

		PlayerDataManager.OnFossilsModified -= HandleFossilsModified;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing)
		{
			HandleCloseClicked();
		}
	}
	#endregion

	#region Event handlers
	private void HandleCloseClicked()
	{
		if (mDisableInput)
		{
			return;
		}

		// The flag is never cleared in this class, so after the first close or confirm the popup
		// ignores all further input.
		mDisableInput = true;

		Singleton<PopupManager>.Instance.DismissPopup();
	}

	private void HandlePrestigeClicked()
	{
		if (mDisableInput)
		{
			return;
		}

		mDisableInput = true;

		SoundEffect.Play("button_click");

		// Reads the pending count before Prestige runs.
		Session.Log("Confirmed prestige with {0} pending fossils", Singleton<PlayerDataManager>.Instance.curPendingPrestigeFossils);

		if (Constants.LOG_ANALYTICS)
		{
			Singleton<AnalyticsManager>.Instance.LogPlayerPrestiged();
		}

		Singleton<PopupManager>.Instance.DismissPopup();

		Singleton<ClickGame>.Instance.Prestige();
	}

	private void HandleFossilsModified()
	{
		RefreshUi();
	}
	#endregion

	public override void SetData(IGuiData thePopupData)
	{
		base.SetData(thePopupData);

		nameLabel.text = L.Get("PrestigeName");
		descLabel.text = L.Get("PrestigeDesc");

		RefreshUi();
	}

	private void RefreshUi()
	{
		PlayerDataManager playerDataManager = Singleton<PlayerDataManager>.Instance;

		pendingFossilsLabel.text = playerDataManager.curPendingPrestigeFossils.SpecialFormat();
		// The total after prestige is owned plus pending: 10 owned and 5 pending show 15.
		fossilsAfterPrestigeLabel.text = (playerDataManager.curFossils + playerDataManager.curPendingPrestigeFossils).SpecialFormat();
	}
}
