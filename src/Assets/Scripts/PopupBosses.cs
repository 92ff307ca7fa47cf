/*
 * A popup for the current boss. It shows the player's rubies against the boss's final score, the
 * time left, and buttons to claim rewards, view the rewards summary, watch an ad for a better ruby
 * drop chance, or buy a ruby pack. SetData has to run first, because it stores the boss definition
 * and the click game's boss manager, and every refresh reads both. OnEnable attaches button
 * handlers and static event handlers and OnDisable detaches them. Ruby changes, boss finishes and
 * app resumes all lead back to RefreshUi, while Update redraws the timers about once a second.
 */
using UnityEngine;
using TMPro;

public class PopupBosses : PopupBase
{
	#region Delegates
	public delegate void BossesPopupClosed();
	/// <summary>
	/// Raised by HandleCloseClicked right after the popup is dismissed.
	/// </summary>
	public static event BossesPopupClosed OnBossesPopupClosed;

	public delegate void BossRewardsDialogClosed();
	/// <summary>
	/// Raised when the claim-rewards dialog calls back, just before the popup closes itself.
	/// </summary>
	public static event BossRewardsDialogClosed OnBossRewardsDialogClosed;
	#endregion

	public tk2dUIItem closeButton;
	public tk2dUIItem claimRewardsButton;
	public tk2dUIItem rewardsSummaryButton;
	public tk2dUIItem watchAdButton;
	public UpDownDisabledButton watchAdUpDownDisabledButton;
	public TextMeshPro watchAdButtonLabel;
	public tk2dUIItem buyRubyPackButton;

	public tk2dSprite bossPortraitSprite;
	public TextMeshPro bossNameLabel;
	public TextMeshPro playerRubiesLabel;
	public TextMeshPro bossRubiesLabel;
	public ProgressBarSimple rubiesProgressBarSimple;
	public TextMeshPro timeRemainingLabel;
	public TextMeshPro statRewardLabel;

	private DefBoss mBossDef;
	private BossManager mBossManager;
	private float mCurTimeS;
	/// <summary>
	/// Set when closing begins and never cleared in this class, so later close, claim and watch-ad
	/// clicks are ignored.
	/// </summary>
	private bool mDisableInput;

	#region Monobehaviour
	private void OnEnable()
	{
		closeButton.OnClick += HandleCloseClicked;
		claimRewardsButton.OnClick += HandleClaimRewardsClicked;
		rewardsSummaryButton.OnClick += HandleRewardsSummaryClicked;
		watchAdButton.OnClick += HandleWatchAdClicked;
		buyRubyPackButton.OnClick += HandleBuyRubyPackClicked;

		PlayerDataManager.OnRubiesModified += HandleRubiesModified;
		BossManager.OnBossFinished += HandleBossFinished;
		BossManager.OnApplicationResumed += HandleApplicationResumed;
	}

	/// <summary>
	/// The events are static, so without these removals a disabled popup would still refresh on
	/// ruby, boss and resume events.
	/// </summary>
	private void OnDisable()
	{
		closeButton.OnClick -= HandleCloseClicked;
		claimRewardsButton.OnClick -= HandleClaimRewardsClicked;
		rewardsSummaryButton.OnClick -= HandleRewardsSummaryClicked;
		watchAdButton.OnClick -= HandleWatchAdClicked;
		buyRubyPackButton.OnClick -= HandleBuyRubyPackClicked;

		PlayerDataManager.OnRubiesModified -= HandleRubiesModified;
		BossManager.OnBossFinished -= HandleBossFinished;
		BossManager.OnApplicationResumed -= HandleApplicationResumed;
	}

	private void Update()
	{
		// Escape only closes the popup when no modal dialog or callout is open, so pressing it
		// while one is showing leaves the popup in place.
		if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing)
		{
			HandleCloseClicked();
		}

		mCurTimeS += Time.deltaTime;

		// Only update the timers every second
		if (mCurTimeS >= 1)
		{
			RefreshTimeUi();

			// The timer is reset rather than reduced by one, so any excess is dropped: after a
			// frame that reaches 1.016 s, the count starts again at 0.
			mCurTimeS = 0;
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

		mDisableInput = true;

		Singleton<PopupManager>.Instance.DismissPopup();

		if (OnBossesPopupClosed != null)
		{
			OnBossesPopupClosed();
		}
	}

	private void HandleClaimRewardsClicked()
	{
		// Claiming only works once the boss manager reports that the rewards are ready.
		if (mDisableInput || !mBossManager.bossRewardsReadyToClaim)
		{
			return;
		}

		SoundEffect.Play("button_click");

		// The dialog receives ClaimBossRewardsClickedCB, so claiming raises
		// OnBossRewardsDialogClosed and then closes this popup too.
		DialogDataClaimBossRewards data = new DialogDataClaimBossRewards(mBossDef, mBossManager.playerWon, ClaimBossRewardsClickedCB, UiTransitionType.Grow);
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogClaimBossRewards>("Claim boss rewards", data, true, 0.7f);
	}

	private void ClaimBossRewardsClickedCB()
	{
		if (OnBossRewardsDialogClosed != null)
		{
			OnBossRewardsDialogClosed();
		}

		HandleCloseClicked();
	}

	private void HandleRewardsSummaryClicked()
	{
		SoundEffect.Play("button_click");

		DialogDataBossRewardsSummary data = new DialogDataBossRewardsSummary(UiTransitionType.Grow);
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogBossRewardsSummary>("Boss rewards summary", data, true, 0.7f);
	}

	private void HandleWatchAdClicked()
	{
		// The click is ignored while the ad offer is on cooldown, which is when the button is
		// shown as disabled.
		if (mDisableInput || !mBossManager.showIncreaseRubyDropChanceAdOffer)
		{
			return;
		}

		if (!AdMediationManagerBase.manager.isAdAvailable)
		{
			DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("NoAdAvailableDesc"), UiTransitionType.Grow);
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Boss ruby drop chance no ad available", dialogData);
			return;
		}

		Session.Log("Clicked watch ad to increase ruby drop chance for boss {0} ({1})", mBossDef.defId, mBossDef.name);

		// With the no-ads pack, a fake ad finishes at once and reaches the same callback as a real
		// video.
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
		// The offer timer is reset and the drop-chance effect applied only when the ad paid out.
		// The UI is refreshed either way so the button and countdown update.
		if (giveReward)
		{
			mBossManager.ResetAdTimeOffer();
			mBossManager.ApplyRubyDropIncreaseFromAdEffect();
		}

		RefreshUi();
	}

	private void HandleBuyRubyPackClicked()
	{
		// RefreshUi is passed as the dialog's callback so the popup updates after a purchase.
		DialogDataBuyRubyPack data = new DialogDataBuyRubyPack(Singleton<IapManager>.Instance.rubyPackCashStoreItemDef, UiTransitionType.Grow, RefreshUi);
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogBuyRubyPack>("Buy Ruby Pack Dialog", data, true, 0.7f, 0f);
	}

	private void HandleRubiesModified(int totalRubies, int deltaRubies)
	{
		RefreshUi();
	}

	private void HandleBossFinished(bool playerWon)
	{
		RefreshUi();
	}

	private void HandleApplicationResumed()
	{
		RefreshUi();
	}
	#endregion

	public override void SetData(IGuiData thePopupData)
	{
		base.SetData(thePopupData);

		// thePopupData has to be a PopupDataBosses, because the fields below are read from it
		// without a check.
		PopupDataBosses data = thePopupData as PopupDataBosses;

		mBossDef = data.bossDef;
		mBossManager = Singleton<ClickGame>.Instance.bossManager;

		bossNameLabel.text = mBossDef.name;
		bossPortraitSprite.SetSprite(mBossDef.vsPortraitSpriteName);
		statRewardLabel.text = mBossDef.statRewardDescription;

		RefreshUi();
	}

	private void RefreshUi()
	{
		int curRubies = Singleton<PlayerDataManager>.Instance.curRubies;

		playerRubiesLabel.text = curRubies.ToString();
		bossRubiesLabel.text = mBossDef.bossFinalScore.ToString();
		// The bar shows the player's share of the boss's final score, e.g. 30 rubies against 120
		// gives 0.25.
		rubiesProgressBarSimple.SetAmount((float)curRubies / mBossDef.bossFinalScore);

		bool rewardsReadyToClaim = mBossManager.bossRewardsReadyToClaim;

		// Exactly one of the claim button and the watch-ad button is shown. The ruby pack button
		// appears only before the rewards are ready, and only if the pack has not been bought.
		claimRewardsButton.gameObject.SetActive(rewardsReadyToClaim);
		watchAdButton.gameObject.SetActive(!rewardsReadyToClaim);
		buyRubyPackButton.gameObject.SetActive(!rewardsReadyToClaim && !Singleton<PlayerDataManager>.Instance.rubyPackPurchased);

		RefreshTimeUi();
	}

	private void RefreshTimeUi()
	{
		float timeRemainingS = mBossDef.bossData.timeRemainingS;
		// A negative time is shown as zero.
		if (timeRemainingS < 0)
		{
			timeRemainingS = 0;
		}

		timeRemainingLabel.text = Helpers.FormatTimeHoursMinutesAndSeconds((int)timeRemainingS);

		// When the offer is unavailable, the button looks disabled and its label shows the wait,
		// with [time] replaced by the time left until the offer returns.
		watchAdUpDownDisabledButton.disabled = !mBossManager.showIncreaseRubyDropChanceAdOffer;

		if (mBossManager.showIncreaseRubyDropChanceAdOffer)
		{
			watchAdButtonLabel.text = L.Get("ButtonWatchAd");
		}
		else
		{
			watchAdButtonLabel.text = L.Get("ButtonWatchAdTimeRemaining").Replace("[time]", Helpers.FormatTimeHoursMinutesAndSeconds((int)mBossManager.timeUntilShowRubyDropChanceIncreaseAdOfferS));
		}
	}
}
