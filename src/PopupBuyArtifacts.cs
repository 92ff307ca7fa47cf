/*
 * Sells artifacts for fossils from a small offer of locked artifacts, and lets the player reroll
 * that offer for diamonds or, on a cooldown, for watching a rewarded ad. SetData counts owned
 * artifacts and derives the fossil cost, builds the offer with SelectArtifactsToOfferForSale, then
 * starts the ad cooldown and calls RefreshUi. The offer is kept in each artifact's
 * artifactStoreOrder: -1 means not on offer, and any other value is its slot. Reopening the popup
 * therefore shows the same set until a purchase or reroll resets those values to -1. Buying
 * unlocks the selected artifact, spends fossils, raises OnArtifactPurchased and closes the popup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PopupBuyArtifacts : PopupBase {
	
	#region Inspector Variables ·······················
	public tk2dUIItem rerollDiamondsButton;
	public UpDownDisabledButton rerollDiamondsButtonUpDownDisabledButton;
	public TextMeshPro rerollDiamondsCostLabel;
	public tk2dUIItem rerollFreeWithAdButton;
	public UpDownDisabledButton rerollFreeWithAdsButtonUpDownDisabledButton;
	public TextMeshPro rerollFreeWithAdButtonLabel;
	
	public tk2dUIItem buyButton;
	public UpDownDisabledButton buyButtonUpDownDisabledButton;
	public TextMeshPro fossilCostLabel;
	
	public tk2dUIItem closeButton;
	public TextMeshPro descriptionLabel;
	public TextMeshPro artifactsOwnedLabel;
	public TextMeshPro playerFossilsLabel;
	public TextMeshPro playerDiamondsLabel;
	public TextMeshPro selectArtifactsPanelHeadingLabel;

	public List<BuyArtifactItem> buyArtifactItemsList;
	public BuyArtifactSelectedItem buyArtifactSelectedItem;
	public tk2dSlicedSprite selectedArtifactDetailsBgSprite;
	#endregion
	
	#region Member Variables ···························
	/// <summary>
	/// Raised from PurchaseSelectedArtifact with the bought artifact's defId, after its data is
	/// already marked unlocked.
	/// </summary>
	public delegate void ArtifactPurchased(int artifactDefId);
	public static event ArtifactPurchased OnArtifactPurchased;

	/// <summary>
	/// Cost is round(1.8^owned * 3), then rounded to a multiple of 5 once above 5: owned 0 gives 3,
	/// owned 1 gives 5, owned 2 gives 9.72 -&gt; 10, owned 3 gives 17.496 -&gt; 17 -&gt; 15, owned
	/// 4 gives 31 -&gt; 30.
	/// </summary>
	private const double FOSSIL_COST_INCREASE_EXPONENT_BASE = 1.8;
	private const double FOSSIL_COST_MULTIPLIER = 3;
	private const int REROLL_DIAMONDS_COST = 5;

	private int mNumArtifacts;
	private int mNumArtifactsOwned;
	private double mArtifactPurchaseCost;
	/// <summary>
	/// Filled by RerollArtifacts with the still-locked artifacts that were on offer, so the next
	/// pick prefers others; cleared at each reroll, so only the last offer is remembered.
	/// </summary>
	private List<DataArtifact> mArtifactDataPreviouslyOffered = new List<DataArtifact>();
	private DefArtifact mSelectedArtifactDef;
	/// <summary>
	/// Offered artifacts sorted by artifactStoreOrder, with index 0 selected by default; stays null
	/// until SelectArtifactsToOfferForSale first runs.
	/// </summary>
	private List<DefArtifact> mArtifactDefsForSale;

	/// <summary>
	/// Accumulates frame time so the ad countdown in Update only runs about once per second.
	/// </summary>
	private float mCurTimeS;
	/// <summary>
	/// Seconds left before the ad reroll unlocks; zero or less means it is available.
	/// </summary>
	private float mTimeUntilShowRerollArtifactAdOfferS;
	#endregion
	
	#region MonoBehaviour Functions ·····················
	/// <summary>
	/// These are static events that outlive the popup, so each += here has a matching -= in
	/// OnDisable.
	/// </summary>
	private void OnEnable()
	{
		closeButton.OnClick += HandleCloseClicked;
		rerollDiamondsButton.OnClick += HandleRerollDiamondsClicked;
		rerollFreeWithAdButton.OnClick += HandleRerollFreeWithAdClicked;
		buyButton.OnClick += HandleBuyClicked;

		PlayerDataManager.OnFossilsModified += HandleFossilsModified;
		PlayerDataManager.OnDiamondsModified += HandleDiamondsModified;
		Player.OnHeroDamageMultiplierModified += HandleHeroDamageMultiplierModified;
		BuyArtifactItem.OnArtifactSelected += HandleArtifactSelected;
	}
	
	private void OnDisable()
	{
		closeButton.OnClick -= HandleCloseClicked;
		rerollDiamondsButton.OnClick -= HandleRerollDiamondsClicked;
		rerollFreeWithAdButton.OnClick -= HandleRerollFreeWithAdClicked;
		buyButton.OnClick -= HandleBuyClicked;
		
		PlayerDataManager.OnFossilsModified -= HandleFossilsModified;
		PlayerDataManager.OnDiamondsModified -= HandleDiamondsModified;
		Player.OnHeroDamageMultiplierModified -= HandleHeroDamageMultiplierModified;
		BuyArtifactItem.OnArtifactSelected -= HandleArtifactSelected;
	}
	
	/// <summary>
	/// Update's countdown only sees frame time, so on resume the remaining cooldown is recomputed
	/// from the stored watch time.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (!pause) {
			UpdateRerollArtifactsAdOfferTime();
		}
	}
	
	private void Update()
	{
		// Escape closes the popup only when no modal dialog or callout is on top.
		if ((Input.GetKeyDown(KeyCode.Escape)) && (!ModalDialogManager.Instance.dialogIsShowing) && (!CalloutManager.Instance.calloutIsShowing))
		{
			HandleCloseClicked();
		}

		// With no reroll buttons shown, the ad countdown is not needed.
		if (!showReroll) {
			return;
		}

		mCurTimeS += Time.deltaTime;
		
		// Call functions only every second, we don't need to update them every frame
		if (mCurTimeS >= 1)
		{
			// Subtracts the whole accumulated time (one second or a bit more); once the value
			// crosses zero the full button update enables it, and after that the countdown stops
			// touching the UI.
			if (mTimeUntilShowRerollArtifactAdOfferS > 0) {
				mTimeUntilShowRerollArtifactAdOfferS -= mCurTimeS;
				if (mTimeUntilShowRerollArtifactAdOfferS <= 0) {
					UpdateAdOfferButtonUi();
				} else {
					UpdateAdOfferButtonLabel();
				}
			}
			
			mCurTimeS = 0;
		}
	}
	override protected void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion

	/// <summary>
	/// Dismisses first, then may ask for a review, but only once the player owns at least one
	/// artifact.
	/// </summary>
	private void HandleCloseClicked() {
		PopupManager.Instance.DismissPopup();

		CheckAndShowReviewPrompt();
	}
	
	private void CheckAndShowReviewPrompt() {
		if (mNumArtifactsOwned > 0) {
			Helpers.CheckAndShowReviewPrompt(LeaveReviewYesCB);
		}
	}
	
	private void LeaveReviewYesCB() {
		ModalDialogManager.Instance.CloseDialog();
		Constants.OpenUrlRateGame();
	}

	/// <summary>
	/// Closes both the dialog and this popup before stacking the diamond store.
	/// </summary>
	private void ShowDiamondStorePopupCB() {
		ModalDialogManager.Instance.CloseDialog();
		PopupManager.Instance.DismissPopup();

		PopupDataDiamondStore popupData = new PopupDataDiamondStore(UiTransitionType.None);
		PopupManager.Instance.ShowPopupOnStack<PopupDiamondStore>(popupData);
	}

	#region Listeners ··································
	/// <summary>
	/// Affordability is checked before confirming; the diamonds are only spent in
	/// RerollArtifactsYesClickedCB.
	/// </summary>
	private void HandleRerollDiamondsClicked() {
		if (PlayerDataManager.Instance.curDiamonds < REROLL_DIAMONDS_COST) {
			// Player can't afford it, take them to diamond store
			DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("DialogNotEnoughDiamondsTitle"), L.Get("DialogNotEnoughDiamonds"), null, ShowDiamondStorePopupCB, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
			ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Not enough diamonds", dialogData);

			SoundEffect.Play("purchase_not_enough_money");
			
			return;
		}

		SoundEffect.Play("button_click");
		DialogDataYesNoCurrency data = new DialogDataYesNoCurrency(ItemDropType.DIAMOND, REROLL_DIAMONDS_COST, L.Get("ArtifactRerollConfirmation"), RerollArtifactsNoClickedCB, RerollArtifactsYesClickedCB, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNoCurrency>("Confirming artifact reroll", data);
	}

	private void RerollArtifactsNoClickedCB() {

	}

	/// <summary>
	/// Rerolls before spending and saves last, so the saved data holds both the new offer and the
	/// lower diamond count.
	/// </summary>
	private void RerollArtifactsYesClickedCB() {
		RerollArtifacts();
		PlayerDataManager.Instance.SpendDiamonds(REROLL_DIAMONDS_COST);
		RefreshUi();

		PlayerDataManager.Instance.SaveData();
	}

	/// <summary>
	/// The watch-ad dialog reports through WatchAdDialogClosedCB whether the ad was fully watched.
	/// </summary>
	private void HandleRerollFreeWithAdClicked() {
		if (AdMediationManagerBase.manager.isAdAvailable) {
			DialogDataYesNoWatchAd dialogData = new DialogDataYesNoWatchAd(L.Get("ArtifactRerollFreeWithAdHeading"), L.Get("ArtifactRerollFreeWithAdConfirmation"), RewardedAdReason.ArtifactsReroll, WatchAdDialogClosedCB, UiTransitionType.Grow);
			ModalDialogManager.Instance.ShowDialog<DialogYesNoWatchAd>("Confirm artifact reroll for watching ad", dialogData);
		} else {
			DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("NoAdAvailableDesc"), UiTransitionType.Grow);
			ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>("Artifact ad re-roll no ad available", dialogData);
		}
	}

	/// <summary>
	/// A reroll is granted only for a watched ad, and it restarts the full cooldown.
	/// </summary>
	private void WatchAdDialogClosedCB(bool adWatched) {
		if (adWatched) {
			RerollArtifacts();
			ResetAdTimeOffer();
			RefreshUi();
		}
	}

	/// <summary>
	/// RerollArtifacts is only reachable while showReroll holds, so more artifacts are locked than
	/// there are slots and the new offer is never empty.
	/// </summary>
	private void RerollArtifacts() {
		mArtifactDataPreviouslyOffered.Clear();

		foreach(DefArtifact defArtifact in mArtifactDefsForSale) {
			// Remembers offered artifacts that are still locked, so the next selection puts them
			// behind never-offered ones.
			if ((defArtifact.artifactData.artifactStoreOrder != -1) && (!defArtifact.artifactData.unlocked)) {
				mArtifactDataPreviouslyOffered.Add(defArtifact.artifactData);
			}

			// Clearing every offered slot makes SelectArtifactsToOfferForSale find zero already
			// offered and pick a full new set.
			defArtifact.artifactData.artifactStoreOrder = -1;
		}

		SelectArtifactsToOfferForSale();

		mSelectedArtifactDef = mArtifactDefsForSale[0];
		buyArtifactSelectedItem.SetArtifactDef(mSelectedArtifactDef);

		for (int i = 0; i < mArtifactDefsForSale.Count; i++) {
			buyArtifactItemsList[i].SetArtifactDef(mArtifactDefsForSale[i]);
			buyArtifactItemsList[i].UpdateSelected(mSelectedArtifactDef);
		}
	}

	private void HandleBuyClicked() {
		// Asks for confirmation when the cost is over 1% of current fossils: cost 30 with 1000
		// fossils gives 0.03, so confirm; with 5000 fossils it gives 0.006, so buy at once. Zero
		// fossils gives infinity, which also confirms.
		if (mArtifactPurchaseCost / PlayerDataManager.Instance.curFossils > 0.01) {
			SoundEffect.Play("button_click");
			DialogDataYesNoCurrency data = new DialogDataYesNoCurrency(ItemDropType.ACTIVE_FOSSIL, mArtifactPurchaseCost, L.Get("ArtifactLevelUpConfirmation"), BuyArtifactNoClickedCB, BuyArtifactYesClickedCB, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
			ModalDialogManager.Instance.ShowDialog<DialogYesNoCurrency>("Confirming artifact purchase", data);
		} else {
			SoundEffect.Play("purchase");
			BuyArtifactYesClickedCB();
		}
	}

	private void BuyArtifactNoClickedCB() {

	}

	private void BuyArtifactYesClickedCB() {
		// Fossils are spent before UpdateNumArtifactsOwned, because that call recomputes
		// mArtifactPurchaseCost for the new owned count.
		PurchaseSelectedArtifact();
		PlayerDataManager.Instance.ModifyStat(GameStatType.ARTIFACTS_PURCHASED, 1);
		PlayerDataManager.Instance.SpendFossils(mArtifactPurchaseCost);

		UpdateNumArtifactsOwned();
		
		// The delayed prompt is hosted on ClickGame.Instance rather than this popup, which is
		// dismissed on the next line.
		MonoExtensions.CallActionDelayed(ClickGame.Instance, ()=>
		                                 {
			CheckAndShowReviewPrompt();
		});
		
		PopupManager.Instance.DismissPopup();
	}

	/// <summary>
	/// Starts the full cooldown, stores the watch time for later sessions, and disables the ad
	/// button.
	/// </summary>
	public void ResetAdTimeOffer() {
		mTimeUntilShowRerollArtifactAdOfferS = Constants.MIN_SECONDS_BETWEEN_ARTIFACT_REROLL_AD_OFFERS;
		
		PlayerDataManager.Instance.UpdateTimeArtifactRerollAdWatched();
		UpdateAdOfferButtonUi();
	}
	
	private void PurchaseSelectedArtifact() {
		DefArtifact defArtifact = mSelectedArtifactDef;
		
		DataArtifact data = defArtifact.artifactData;
		data.unlocked = true;
		data.level = 1;
		// Unlock order is 1-based: the first artifact bought gets 1.
		data.unlockOrder = mNumArtifactsOwned + 1;
		data.artifactStoreOrder = -1;

		foreach(DefArtifact artifactDefForSale in mArtifactDefsForSale) {
			// Without this, we can never get new artifacts when revisiting the store after
			// one is unlocked
			artifactDefForSale.artifactData.artifactStoreOrder = -1;
		}
		
		// Raise event
		if (OnArtifactPurchased != null) {
			OnArtifactPurchased(defArtifact.defId);
		}
	}
		
	/// <summary>
	/// Fossils, diamonds and the damage multiplier all feed labels or the buy button's enabled
	/// state, so each change triggers a full RefreshUi.
	/// </summary>
	private void HandleFossilsModified() {
		RefreshUi();
	}
	
	private void HandleDiamondsModified(int totalDiamonds, int deltaDiamonds) {
		RefreshUi();
	}
	
	private void HandleHeroDamageMultiplierModified() {
		RefreshUi();
	}
	
	private void HandleArtifactSelected(DefArtifact artifactDef) {
		// Reselecting the current artifact does nothing; otherwise each slot updates its highlight
		// against the new selection.
		if (mSelectedArtifactDef != artifactDef) {
			mSelectedArtifactDef = artifactDef;
			buyArtifactSelectedItem.SetArtifactDef(mSelectedArtifactDef);

			for (int i = 0; i < mArtifactDefsForSale.Count; i++) {
				buyArtifactItemsList[i].UpdateSelected(artifactDef);
			}
		}
	}
	#endregion
	
	public override void SetData( IGuiData thePopupData )
	{
		base.SetData(thePopupData);

		// The counts must be fresh before the offer, showReroll and the cost are evaluated.
		UpdateNumArtifactsOwned();

		// When every artifact is owned no offer is built, mArtifactDefsForSale stays null, and
		// RefreshUi hides the offer.
		if (mNumArtifactsOwned < mNumArtifacts) {
			SelectArtifactsToOfferForSale();

			mSelectedArtifactDef = mArtifactDefsForSale[0];
			buyArtifactSelectedItem.SetArtifactDef(mSelectedArtifactDef);

			// Slots beyond the offer are hidden; for example, with 2 locked artifacts and 3 slots
			// the third slot is switched off.
			for (int i = 0; i < buyArtifactItemsList.Count; i++) {
				if (i < mArtifactDefsForSale.Count) {
					buyArtifactItemsList[i].SetArtifactDef(mArtifactDefsForSale[i]);
					buyArtifactItemsList[i].UpdateSelected(mSelectedArtifactDef);
				} else {
					buyArtifactItemsList[i].gameObject.SetActive(false);
				}
			}
		}

		// The detail background and description label are resized only when the reroll buttons are
		// visible.
		if (showReroll) {
			selectedArtifactDetailsBgSprite.dimensions = new Vector2(255, selectedArtifactDetailsBgSprite.dimensions.y);

			RectTransform itemText = buyArtifactSelectedItem.descLabel.GetComponent<RectTransform>();
			itemText.sizeDelta = new Vector2(246, itemText.sizeDelta.y);
		}

		// Sets the cooldown from the saved watch time before RefreshUi, so the ad button starts in
		// the right state.
		UpdateRerollArtifactsAdOfferTime();
		RefreshUi();
	}

	#region Helper Functions ···························
	/// <summary>
	/// System.Math.Round rounds midpoints to even by default, so a cost of 12.5 units of five
	/// rounds to 12 (60) and 17.5 rounds to 18 (90).
	/// </summary>
	private double GetArtifactPurchaseCost(int numArtifactsOwned) {
		double cost = System.Math.Round(System.Math.Pow(FOSSIL_COST_INCREASE_EXPONENT_BASE, numArtifactsOwned) * FOSSIL_COST_MULTIPLIER);
		double newCost = cost;
		
		if (newCost > 5) {
			newCost = 5 * (int)System.Math.Round(cost / 5);
		}

		return newCost;
	}

	/// <summary>
	/// Counts unlocked artifacts across all definitions, then refreshes the owned label and the
	/// purchase cost.
	/// </summary>
	private void UpdateNumArtifactsOwned() {
		mNumArtifacts = DefDataManager.Instance.GetArtifactDefs().Count;
		mNumArtifactsOwned = 0;
		foreach(DefArtifact defArtifact in DefDataManager.Instance.GetArtifactDefs()) {
			if (defArtifact.artifactData.unlocked) {
				mNumArtifactsOwned++;
			}
		}
		
		artifactsOwnedLabel.text = L.Get("ArtifactsOwned").Replace("[value]", mNumArtifactsOwned.ToString()).Replace("[total]", mNumArtifacts.ToString());
		mArtifactPurchaseCost = GetArtifactPurchaseCost(mNumArtifactsOwned);
	}

	private void SelectArtifactsToOfferForSale() {
		List<DataArtifact> dataArtifactsForSale = new List<DataArtifact>();

		int numArtifactsOwned = mNumArtifactsOwned;
		// Offer size is the smaller of the slot count and the locked count.
		int numStoreSpacesLeft = mNumArtifacts - numArtifactsOwned;
		int numArtifactsToOffer = buyArtifactItemsList.Count;
		if (numStoreSpacesLeft < numArtifactsToOffer) {
			numArtifactsToOffer = numStoreSpacesLeft;
		}

		// Artifacts already holding a store order are kept, so the same offer survives reopening
		// the popup.
		int numArtifactsAlreadyOffered = 0;
		foreach(DefArtifact defArtifact in DefDataManager.Instance.GetArtifactDefs()) {
			if (defArtifact.artifactData.artifactStoreOrder != -1) {
				numArtifactsAlreadyOffered++;
				dataArtifactsForSale.Add(defArtifact.artifactData);
			}
		}

		if (numArtifactsAlreadyOffered < numArtifactsToOffer) {
			// We need to offer some new artifacts
			
			List<DefArtifact> availableArtifactDefsNotOfferedYet = new List<DefArtifact>();  // available are ones not yet unlocked, and never previously offered or purchased
			List<DefArtifact> artifactsOfferedAlreadyAndNowAvailable = new List<DefArtifact>();  // available are ones not yet unlocked and previously offered or purchased

			foreach(DefArtifact defArtifact in DefDataManager.Instance.GetArtifactDefs()) {
				// Candidates are locked artifacts not currently on offer, split by whether the
				// last reroll showed them.
				if ((defArtifact.artifactData.unlocked == false) && (defArtifact.artifactData.artifactStoreOrder == -1)) {
					// Available artifact
					
					if (mArtifactDataPreviouslyOffered.Contains(defArtifact.artifactData) == false) {
						// Previously never offered
						
						availableArtifactDefsNotOfferedYet.Add(defArtifact);
					} else {
						// Previously offered, keep it as a fallback to fill out the offer
						
						artifactsOfferedAlreadyAndNowAvailable.Add(defArtifact);
					}
				}
			}

			// Shuffle the list of available artifacts that never have been offered before
			Helpers.ShuffleFisherYates(availableArtifactDefsNotOfferedYet);

			if (availableArtifactDefsNotOfferedYet.Count < numArtifactsToOffer) {
				// There's not enough never before offered artifacts in the list, so shuffle the old ones too so that
				// we fill out the rest of it with random ones
				Helpers.ShuffleFisherYates(artifactsOfferedAlreadyAndNowAvailable);

				// Previously offered artifacts only fill the shortfall, and the loop stops early
				// when they run out.
				int amountToAdd = numArtifactsToOffer - availableArtifactDefsNotOfferedYet.Count;
				for (int i = 0; i < amountToAdd; i++) {
					if (i < artifactsOfferedAlreadyAndNowAvailable.Count) {
						availableArtifactDefsNotOfferedYet.Add(artifactsOfferedAlreadyAndNowAvailable[i]);
					} else {
						// We have added all possibly available artifacts
						break;
					}
				}
			}

			int j = 0;
			// New artifacts take slot numbers after the kept ones; for example, with 1 kept and 3
			// to offer, the new ones get orders 1 and 2.
			for (int i = numArtifactsAlreadyOffered; i < numArtifactsToOffer; i++) {
				DefArtifact defArtifact = availableArtifactDefsNotOfferedYet[j];
				defArtifact.artifactData.artifactStoreOrder = i;
				dataArtifactsForSale.Add(defArtifact.artifactData);

				j++;
			}
		}

		// Set the artifacts to display
		if (mArtifactDefsForSale == null) {
			mArtifactDefsForSale = new List<DefArtifact>();
		} else {
			mArtifactDefsForSale.Clear();
		}

		// Sorting by store order keeps each artifact in the same display slot across visits.
		dataArtifactsForSale.Sort(SortByStoreOrder);
		for (int i = 0; i < dataArtifactsForSale.Count; i++) {
			mArtifactDefsForSale.Add(dataArtifactsForSale[i].artifactDef);
		}
	}

	/// <summary>
	/// Ascending comparer on artifactStoreOrder; equal orders compare as 0.
	/// </summary>
	private int SortByStoreOrder(DataArtifact object1, DataArtifact object2) {
		if (object1.artifactStoreOrder < object2.artifactStoreOrder) {
			return -1;
		}
		if (object1.artifactStoreOrder > object2.artifactStoreOrder) {
			return 1;
		}
		return 0;
	}
	#endregion
	
	#region UI Functions ································
	private void RefreshUi()
	{
		descriptionLabel.text = L.Get("BuyArtifactsDetailsDesc").Replace("[value]", ClickGame.Instance.player.totalFossilDamageBonusPercent.ToString("0.##"));
		
		playerFossilsLabel.text = PlayerDataManager.Instance.curFossils.SpecialFormat();
		playerDiamondsLabel.text = PlayerDataManager.Instance.curDiamonds.ToString();

		// With every artifact owned, the offer, selection, buy and both reroll buttons are all
		// hidden.
		if (mNumArtifactsOwned >= mNumArtifacts) {
			selectArtifactsPanelHeadingLabel.text = L.Get("SelectArtifactDetailsHeadingAllOwned");
			for (int i = 0; i < buyArtifactItemsList.Count; i++) {
				buyArtifactItemsList[i].gameObject.SetActive(false);
			}
			
			buyArtifactSelectedItem.gameObject.SetActive(false);
			buyButton.gameObject.SetActive(false);
			rerollDiamondsButton.gameObject.SetActive(false);
			rerollFreeWithAdButton.gameObject.SetActive(false);
			
		} else {
			selectArtifactsPanelHeadingLabel.text = L.Get("SelectArtifactDetailsHeading");
			// The buy button is disabled while current fossils are below the cost.
			buyButtonUpDownDisabledButton.disabled = PlayerDataManager.Instance.curFossils < mArtifactPurchaseCost;
			fossilCostLabel.text = mArtifactPurchaseCost.SpecialFormat();
			
			if (showReroll) {
				rerollDiamondsCostLabel.text = REROLL_DIAMONDS_COST.ToString();
				rerollDiamondsButtonUpDownDisabledButton.disabled = false;
			} else {
				rerollDiamondsButton.gameObject.SetActive(false);
				rerollFreeWithAdButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// True only when locked artifacts outnumber slots, so a reroll can show something new; with 20
	/// artifacts and 3 slots it holds up to 16 owned (4 locked) but not at 17.
	/// </summary>
	private bool showReroll {
		get {
			return mNumArtifactsOwned < mNumArtifacts - buyArtifactItemsList.Count;
		}
	}
	
	#region Ad Offer ······································
	/// <summary>
	/// The remaining time is cut to whole seconds for display.
	/// </summary>
	private void UpdateAdOfferButtonLabel() {
		if (showRerollArtifactsAdOffer) {
			rerollFreeWithAdButtonLabel.text = L.Get("ButtonRerollWatchAd");
		} else {
			rerollFreeWithAdButtonLabel.text = L.Get("ButtonWatchAdTimeRemainingTwoLines").Replace("[time]", Helpers.FormatTimeHoursMinutesAndSeconds((int)mTimeUntilShowRerollArtifactAdOfferS, false));
		}
	}
	
	/// <summary>
	/// Remaining time is the minimum gap minus the time since the stored UTC watch time; it can go
	/// negative, which means the ad is available.
	/// </summary>
	private void UpdateRerollArtifactsAdOfferTime() {
		System.TimeSpan timeSinceAdWatchedSpan = System.DateTime.UtcNow.Subtract(PlayerDataManager.Instance.timeArtifactRerollAdWatched);
		float timeSinceAdWatched = (float)timeSinceAdWatchedSpan.TotalSeconds;
		if (timeSinceAdWatched < 0) {
			//Player must have changed their device clock
			Session.Log("PopupBuyArtifacts.UpdateRerollArtifactsAdOfferTime - Player set their clock back by {0:c}, setting reroll time remaining to max reroll time", timeSinceAdWatchedSpan);

			// Restamping the watch time makes a clock set back restart a full cooldown instead of
			// leaving it negative.
			PlayerDataManager.Instance.UpdateTimeArtifactRerollAdWatched();
			mTimeUntilShowRerollArtifactAdOfferS = Constants.MIN_SECONDS_BETWEEN_ARTIFACT_REROLL_AD_OFFERS;
		} else {
			mTimeUntilShowRerollArtifactAdOfferS = Constants.MIN_SECONDS_BETWEEN_ARTIFACT_REROLL_AD_OFFERS - timeSinceAdWatched;
		}
		
		UpdateAdOfferButtonUi();
	}

	/// <summary>
	/// The label is set before the enabled state; both read showRerollArtifactsAdOffer.
	/// </summary>
	private void UpdateAdOfferButtonUi() {
		UpdateAdOfferButtonLabel();
		rerollFreeWithAdsButtonUpDownDisabledButton.disabled = !showRerollArtifactsAdOffer;
	}

	private bool showRerollArtifactsAdOffer {
		get {
			return mTimeUntilShowRerollArtifactAdOfferS <= 0;
		}
	}
	#endregion
	#endregion
}
