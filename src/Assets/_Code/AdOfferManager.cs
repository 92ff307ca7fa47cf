using System;
using UnityEngine;

// Times the special ad offers: after a while the HUD shows the ad offer button; watching the offer's ad gives
// its multiplier (DefAdOffer) for its duration, kept in DataAdOffer across sessions
public class AdOfferManager : MonoBehaviour
{
	private const float SECONDS_BETWEEN_UPDATES = 1f;

	private PlayerDataManager mPlayerDataManager;
	private DefAdOffer mActiveAdOfferDef;
	private DataAdOffer mActiveAdOfferData;
	private bool mOfferButtonShowing;
	private float mTimeUntilShowAdOfferS;
	private float mCurTimeS;

	private void Start()
	{
		mPlayerDataManager = Singleton<PlayerDataManager>.Instance;

		Singleton<ClickGame>.Instance.gameHud.HideAdOfferMultiplierUi();

		// The player applies active ad offer effects when initialized, so pick up the one still running (or end it if its time ran out)
		foreach (DefAdOffer adOfferDef in Singleton<DefDataManager>.Instance.GetAdOfferDefs())
		{
			DataAdOffer adOfferData = adOfferDef.adOfferData;
			if (adOfferData.effectIsActive)
			{
				mActiveAdOfferDef = adOfferDef;
				mActiveAdOfferData = adOfferData;

				adOfferData.UpdateEffectTimeRemaining();
				if (adOfferData.timeRemainingS <= 0)
				{
					EndAdOffer();
				}
				else
				{
					Singleton<ClickGame>.Instance.gameHud.ShowAdOfferMultiplierUi(adOfferDef);
					Singleton<ClickGame>.Instance.gameHud.UpdateAdOfferMultiplierTimeRemaining(adOfferData.timeRemainingS);
				}
				break;
			}
		}

		UpdateAdOfferTime();
	}

	private void Update()
	{
		mCurTimeS += Time.deltaTime;

		// Only tick every second, like the other ad offer timers
		if (mCurTimeS < SECONDS_BETWEEN_UPDATES)
		{
			return;
		}

		if (mActiveAdOfferData != null)
		{
			mActiveAdOfferData.timeRemainingS -= mCurTimeS;

			if (mActiveAdOfferData.timeRemainingS <= 0)
			{
				EndAdOffer();
			}
			else
			{
				Singleton<ClickGame>.Instance.gameHud.UpdateAdOfferMultiplierTimeRemaining(mActiveAdOfferData.timeRemainingS);
			}
		}
		else if (!mOfferButtonShowing)
		{
			mTimeUntilShowAdOfferS -= mCurTimeS;

			if (mTimeUntilShowAdOfferS <= 0 && AdMediationManagerBase.manager.isAdAvailable)
			{
				mOfferButtonShowing = true;

				Singleton<ClickGame>.Instance.gameHud.ShowAdOfferButton(true);
			}
		}

		mCurTimeS = 0;
	}

	private void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			if (mActiveAdOfferData != null)
			{
				mActiveAdOfferData.UpdateEffectTimeRemaining();
			}

			UpdateAdOfferTime();
		}
	}

	// The first offer comes a while after the game is installed, the next ones a while after the previous one
	private void UpdateAdOfferTime()
	{
		float secondsBetweenOffers = mPlayerDataManager.FlagIsSet(FlagType.FIRST_AD_OFFER_SHOWN) ? Constants.MIN_SECONDS_BETWEEN_SPECIAL_AD_OFFERS : Constants.SECONDS_BEFORE_FIRST_SPECIAL_AD_OFFER;

		TimeSpan timeSinceOffered = DateTime.UtcNow.Subtract(mPlayerDataManager.timeSpecialAdRewardOffered);
		float timeSinceOfferedS = (float)timeSinceOffered.TotalSeconds;
		if (timeSinceOfferedS < 0)
		{
			Session.Log("AdOfferManager.UpdateAdOfferTime - Player set their clock back by {0:c}, setting time until the next special ad offer to the full time", timeSinceOffered);
			mPlayerDataManager.UpdateTimeSpecialAdRewardOffered();
			mTimeUntilShowAdOfferS = secondsBetweenOffers;
		}
		else
		{
			mTimeUntilShowAdOfferS = secondsBetweenOffers - timeSinceOfferedS;
		}
	}

	private void ResetAdOfferTime()
	{
		mOfferButtonShowing = false;
		mTimeUntilShowAdOfferS = Constants.MIN_SECONDS_BETWEEN_SPECIAL_AD_OFFERS;

		mPlayerDataManager.UpdateTimeSpecialAdRewardOffered();
	}

	// The offer popup closed without the ad being watched: wait for the next offer
	public void AdOfferDeclined()
	{
		ResetAdOfferTime();
	}

	// The offer's ad was watched: its effect runs for the offer's duration
	public void StartAdOffer(DefAdOffer adOfferDef)
	{
		if (mActiveAdOfferData != null)
		{
			EndAdOffer();
		}

		DataAdOffer adOfferData = adOfferDef.adOfferData;
		adOfferData.effectIsActive = true;
		adOfferData.timeStarted = DateTime.UtcNow;
		adOfferData.timeRemainingS = adOfferDef.durationSeconds;

		mActiveAdOfferDef = adOfferDef;
		mActiveAdOfferData = adOfferData;

		Session.Log("Starting ad offer {0} (player stat {1}, amount {2}) for {3} seconds", adOfferDef.defId, adOfferDef.playerStatTypeDefId, adOfferDef.amount, adOfferDef.durationSeconds);

		ApplyAdOfferEffect(adOfferDef, 1);

		Singleton<ClickGame>.Instance.gameHud.ShowAdOfferMultiplierUi(adOfferDef);
		Singleton<ClickGame>.Instance.gameHud.UpdateAdOfferMultiplierTimeRemaining(adOfferData.timeRemainingS);

		ResetAdOfferTime();

		mPlayerDataManager.SaveData();
	}

	private void EndAdOffer()
	{
		Session.Log("Ad offer {0} finished", mActiveAdOfferDef.defId);

		mActiveAdOfferData.effectIsActive = false;
		mActiveAdOfferData.timeRemainingS = 0;

		ApplyAdOfferEffect(mActiveAdOfferDef, -1);

		mActiveAdOfferDef = null;
		mActiveAdOfferData = null;

		Singleton<ClickGame>.Instance.gameHud.HideAdOfferMultiplierUi();

		// The next offer comes a while after this one ended
		ResetAdOfferTime();
	}

	// Adds (sign 1) or removes (sign -1) the offer's effect, as Player.ApplyAdOffers does for offers active at start
	private void ApplyAdOfferEffect(DefAdOffer adOfferDef, int sign)
	{
		if (adOfferDef.playerStatTypeDefId == -1)
		{
			return;
		}

		Player player = Singleton<ClickGame>.Instance.player;

		switch ((PlayerStatType)adOfferDef.playerStatTypeDefId)
		{
			case PlayerStatType.DamageMultiplierAdOffers:
				player.ModifyDamageMultiplierAdOffers(sign * adOfferDef.amount / 100);
				break;
			case PlayerStatType.MoneyMultiplierAdOffers:
				player.ModifyMoneyMultiplierAdOffers(sign * adOfferDef.amount / 100);
				break;
			default:
				player.ModifyStat(adOfferDef.playerStatTypeDefId, sign * adOfferDef.amount);
				break;
		}
	}
}
