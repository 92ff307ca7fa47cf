/*
 * Shows one ad offer, which SetData picks by the popup data's def ID, and passes the player's
 * choice to the click game's AdOfferManager. Declining, pressing Escape, or an ad that ends
 * without reward resets the offer timer. A rewarded ad starts the offer. The popup closes in each
 * of these cases. mDisableInput stops a second tap from logging or acting again once a choice is
 * under way.
 */
using UnityEngine;
using TMPro;

// Offers a multiplier for a limited time (DefAdOffer) in return for watching an ad
public class PopupSpecialAdOffer : PopupBase
{
	public tk2dUIItem noButton;
	public tk2dUIItem yesButton;
	public tk2dSprite iconSprite;
	public TextMeshPro descLabel;

	private DefAdOffer mAdOfferDef;
	private bool mDisableInput;

	#region Monobehaviour
	private void OnEnable()
	{
		noButton.OnClick += HandleNoClicked;
		yesButton.OnClick += HandleYesClicked;
	}

	private void OnDisable()
	{
		noButton.OnClick -= HandleNoClicked;
		yesButton.OnClick -= HandleYesClicked;
	}

	private void Update()
	{
		// Escape counts as No only when no modal dialog or callout is showing, so an Escape meant
		// for one of those does not decline the offer.
		if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing)
		{
			HandleNoClicked();
		}
	}
	#endregion

	#region Event handlers
	private void HandleNoClicked()
	{
		if (mDisableInput)
		{
			return;
		}

		mDisableInput = true;

		Session.Log("Clicked no for special ad offer {0}", mAdOfferDef.defId);

		if (Constants.LOG_ANALYTICS) Singleton<AnalyticsManager>.Instance.LogSpecialAdOffer(mAdOfferDef, false);

		Singleton<ClickGame>.Instance.adOfferManager.AdOfferDeclined();

		Singleton<PopupManager>.Instance.DismissPopup();
	}

	private void HandleYesClicked()
	{
		if (mDisableInput)
		{
			return;
		}

		// With no ad ready, the player gets an explanation and input stays enabled, so they can
		// try again or decline.
		if (!AdMediationManagerBase.manager.isAdAvailable)
		{
			DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("NoAdAvailableDesc"), UiTransitionType.Grow);
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Special ad offer no ad available", dialogData);
			return;
		}

		mDisableInput = true;

		Session.Log("Clicked yes for special ad offer {0}, showing ad", mAdOfferDef.defId);

		if (Constants.LOG_ANALYTICS) Singleton<AnalyticsManager>.Instance.LogSpecialAdOffer(mAdOfferDef, true);

		// Owners of the no-ads pack go through NoAdsPackFakeAdFinished instead of
		// PlayIncentivizedVideo, with the same callback, so the reward path is shared.
		if (Singleton<PlayerDataManager>.Instance.noAdsPackPurchased)
		{
			AdMediationManagerBase.manager.NoAdsPackFakeAdFinished(FinishedWatchingVideoCB);
		}
		else
		{
			AdMediationManagerBase.manager.PlayIncentivizedVideo(FinishedWatchingVideoCB);
		}
	}

	private void FinishedWatchingVideoCB(bool giveReward)
	{
		if (giveReward)
		{
			SoundEffect.Play("purchase");

			Singleton<ClickGame>.Instance.adOfferManager.StartAdOffer(mAdOfferDef);
		}
		else
		{
			Singleton<ClickGame>.Instance.adOfferManager.AdOfferDeclined();
		}

		Singleton<PopupManager>.Instance.DismissPopup();
	}
	#endregion

	public override void SetData(IGuiData thePopupData)
	{
		base.SetData(thePopupData);

		PopupDataSpecialAdOffer data = thePopupData as PopupDataSpecialAdOffer;

		mAdOfferDef = Singleton<DefDataManager>.Instance.GetAdOfferDef(data.defAdOfferId);

		iconSprite.SetSprite(mAdOfferDef.spriteName);
		descLabel.text = mAdOfferDef.description;
	}
}
