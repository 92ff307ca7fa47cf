/*
 * Lists one boost that costs diamonds. Initialize stores the boost definition and its reward,
 * fills the icon, name and cost, and calls RefreshUi. RefreshUi writes the description and enables
 * or disables the buy button from the player's current diamonds. A click first blocks two boosts
 * that would do nothing and shows the definition's cannot-use message. Any other click opens a
 * yes/no currency dialog whose yes callback applies the effect by defId, logs analytics when
 * enabled, spends the diamonds and dismisses the popup.
 */
using System;
using UnityEngine;

public class DiamondBoostListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	public tk2dSprite iconSprite;
	public tk2dUIItem purchaseButtonUiItem;
	public UpDownDisabledButton purchaseUpDownDisabledButton;
	public TMPro.TextMeshPro costLabel;
	public TMPro.TextMeshPro nameLabel;
	public TMPro.TextMeshPro descLabel;
	
	private DefDiamondBoost mDiamondBoostDef;
	/// <summary>
	/// Copied from the definition in Initialize. It is used for the description text and as the
	/// drop amount in the yes callback.
	/// </summary>
	private double mRewardAmount;
	
	private void OnEnable()
	{
		purchaseButtonUiItem.OnClick += HandlePurchaseButtonClicked;
	}

	private void OnDisable()
	{
		purchaseButtonUiItem.OnClick -= HandlePurchaseButtonClicked;
	}
	
	public void Initialize(DefDiamondBoost diamondBoostDef)
	{
		mDiamondBoostDef = diamondBoostDef;
		
		iconSprite.SetSprite(diamondBoostDef.iconName);
		nameLabel.text = mDiamondBoostDef.name;
		costLabel.text = mDiamondBoostDef.diamondCost.ToString();
		mRewardAmount = mDiamondBoostDef.rewardAmount;
		
		RefreshUi();
	}
	
	private void HandlePurchaseButtonClicked()
	{
		SoundEffect.Play("button_click");

		// Destroying a layer is refused once the active planet is complete; every defId not
		// matched by these two checks goes straight to confirmation.
		if (mDiamondBoostDef.defId == DefDiamondBoost.DIAMOND_BOOST_DEF_ID_DESTROY_CURRENT_LAYER && Singleton<PlayerDataManager>.Instance.activePlanetData.currentlyComplete)
		{
			DialogDataMessageOneButton data = new DialogDataMessageOneButton(mDiamondBoostDef.cannotUseMessage, UiTransitionType.Grow);
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Destroy layer diamond boost - planet complete", data);
		}
		else if (mDiamondBoostDef.defId == DefDiamondBoost.DIAMOND_BOOST_DEF_ID_RESET_COOLDOWNS && Singleton<ClickGame>.Instance.gameHud.heroSkillManager.numSkillsInCooldown <= 0)
		{
			DialogDataMessageOneButton data = new DialogDataMessageOneButton(mDiamondBoostDef.cannotUseMessage, UiTransitionType.Grow);
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Reset cooldowns diamond boost - no skills in cooldown", data);
		}
		else
		{
			// The no choice gets an empty action, so declining applies nothing and spends no
			// diamonds.
			DialogDataYesNoCurrency data = new DialogDataYesNoCurrency(ItemDropType.DIAMOND,
			                                                           mDiamondBoostDef.diamondCost,
			                                                           L.Get("DiamondBoostConfirmation"),
			                                                           new Action(() => { }),
			                                                           DiamondBoostYesClickedCB,
			                                                           L.Get("ButtonNo"),
			                                                           L.Get("ButtonYes"),
			                                                           UiTransitionType.Grow);
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogYesNoCurrency>("Confirming diamond boost purchase", data);
		}
	}
	
	private void DiamondBoostYesClickedCB()
	{
		// Each known defId maps to one effect; unknown ids only log an error here.
		switch (mDiamondBoostDef.defId)
		{
			case DefDiamondBoost.DIAMOND_BOOST_DEF_ID_INSTANT_BIG_BANG:
				Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.ACTIVE_FOSSIL, mRewardAmount);
				break;
				
			case DefDiamondBoost.DIAMOND_BOOST_DEF_ID_INSTANT_COINS:
				SoundEffect.Play("coin_reward");
				Singleton<ClickGame>.Instance.CreateItemDrops(ItemDropType.COIN, mRewardAmount, Constants.MAX_COIN_ITEM_DROPS_FOR_DIAMOND_BOOST_AND_AWAY_COINS);
				break;

			case DefDiamondBoost.DIAMOND_BOOST_DEF_ID_DESTROY_CURRENT_LAYER:
				Singleton<ClickGame>.Instance.InstantKillLayer();
				break;

			case DefDiamondBoost.DIAMOND_BOOST_DEF_ID_RESET_COOLDOWNS:
				HeroSkill.TriggerReduceSkillCooldowns(86400d);
				break;
				
			default:
				Debug.LogError("DiamondBoostListItem.DiamondBoostYesClickedCB - no case to handle applying effect for {0} -> {1}", mDiamondBoostDef.defId, mDiamondBoostDef.name);
				break;
		}

		if (Constants.LOG_ANALYTICS)
		{
			Singleton<AnalyticsManager>.Instance.LogDiamondBoostPurchaseComplete(mDiamondBoostDef);
		}

		// Diamonds are deducted only in this yes path, after the effect has been applied.
		Singleton<PlayerDataManager>.Instance.SpendDiamonds(mDiamondBoostDef.diamondCost);
		Singleton<PopupManager>.Instance.DismissPopup();
	}
	
	public void DiamondsModified(int totalDiamonds)
	{
		// The button is disabled only when the player cannot afford the boost, and an equal amount
		// is enough. With a cost of 50, holding 50 enables it and holding 49 disables it.
		purchaseUpDownDisabledButton.disabled = (totalDiamonds < mDiamondBoostDef.diamondCost);
	}

	public override float GetWidth()
	{
		// The sliced sprite's dimensions are scaled by this item's local scale. For example,
		// dimensions.x 200 at scale 0.5 gives a width of 100.
		return bgSprite.dimensions.x * transform.localScale.x;
	}
	
	public override float GetHeight()
	{
		return bgSprite.dimensions.y * transform.localScale.y;
	}
	
	public override void RefreshUi()
	{
		// Each "[value]" in the description is replaced with the formatted reward, so the text
		// shows the amount the boost gives.
		descLabel.text = mDiamondBoostDef.description.Replace("[value]", mRewardAmount.SpecialFormat());
		// The button's affordability is re-checked on every refresh, using the diamonds the player
		// holds now.
		DiamondsModified(Singleton<PlayerDataManager>.Instance.curDiamonds);
	}
}
