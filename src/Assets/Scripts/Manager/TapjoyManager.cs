using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TapjoyUnity;
using UnityEngine;

public class TapjoyManager : PersistentSingleton<TapjoyManager>
{
	public delegate void OfferwallShownDelegate(bool shown);
	public delegate void OfferwallClosed();
	public static event OfferwallClosed OnOfferwallClosed;

	private TJPlacement mOfferwallPlacement;
	private bool mCheckingTapjoyBalance = false;

	private int mUserBalance;

	private bool mAttemptingToShowOfferwall = false;
	private OfferwallShownDelegate mOnOfferwallShown;


	//---------------------------------------
	private void OnEnable()
	{
		//hook up to basic connection callbacks
		Tapjoy.OnConnectSuccess += HandleConnectSuccess;
		Tapjoy.OnConnectFailure += HandleConnectFailure;

		//hooks TapjoyConnect callback events
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

		TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
		TJPlacement.OnVideoComplete += HandleVideoComplete;

		PlayerDataManager.OnApplicationResumed += HandleApplicationResumed;
	}


	//---------------------------------------
	private void OnDisable()
	{
		//unhook basic connection callbacks
		Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
		Tapjoy.OnConnectFailure -= HandleConnectFailure;

		//unhooks TapjoyConnect callback events
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;

		TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
		TJPlacement.OnVideoComplete -= HandleVideoComplete;

		PlayerDataManager.OnApplicationResumed -= HandleApplicationResumed;
	}


	private void Start()
	{
		//Set up when connected
		if(Tapjoy.IsConnected && mOfferwallPlacement == null)
		{
			Session.Log("TapjoyManager.Start, creating offerwall placement");
			Init();
		}//Attempt to connect if that didn't work
		else if(Tapjoy.IsConnected == false)
		{
			Session.Log("TapjoyManager.Start - Tapjoy not connected, attempting to connect now");
			Tapjoy.Connect("YOUR_TAPJOY_SDK_KEY");
		}
	}


	//---------------------------------------
	private void HandleConnectSuccess()
	{
		Session.Log("TapjoyManager.HandleConnectSuccess");
		Init();
	}


	//---------------------------------------
	private void HandleConnectFailure()
	{
	}


	//---------------------------------------
	private void Init()
	{
		//Setup the offerwall placement, for which we'll request content at app startup
		if(mOfferwallPlacement == null)
		{
			mOfferwallPlacement = TJPlacement.CreatePlacement("Offerwall");
			mOfferwallPlacement.RequestContent();
		}

		CheckTapjoyBalance();
	}


	//---------------------------------------
	private void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		mCheckingTapjoyBalance = false;

		//Spend through Tapjoy API and award the currency to the player
		//(the SpendCurrency callback will award the currency to the player when response is successful)
		if(balance > 0)
		{
			mUserBalance = balance;

			Session.Log("TapjoyManager.HandleGetCurrencyBalanceResponse, spending {0} on server", balance);
			Tapjoy.SpendCurrency(balance);
		}
	}



	//---------------------------------------
	private void HandleGetCurrencyBalanceResponseFailure(string errorMessage)
	{
		mCheckingTapjoyBalance = false;
	}


	//---------------------------------------
	private void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		//Derive spent amount from previous value and diff from new balance
		int amountToAward = mUserBalance - balance;
		mUserBalance = balance;
		if(amountToAward > 0)
		{
			Session.Log("TapjoyManager.HandleSpendCurrencyResponse awarding {0} diamonds to player", amountToAward);
			Singleton<PlayerDataManager>.Instance.AwardDiamonds(amountToAward);
		}
	}


	//---------------------------------------
	private void HandleSpendCurrencyResponseFailure(string errorMessage)
	{
	}


	//---------------------------------------
	//Check for Tapjoy balance whenever the offerwall is closed (+ an extra delay to allow for balance to come back)
	private void HandlePlacementContentDismiss(TJPlacement placement)
	{
		UnmuteAudio();
		DOVirtual.DelayedCall(3.5f, () => CheckTapjoyBalance());
		
		if(OnOfferwallClosed != null)
			OnOfferwallClosed();
	}

	
	//---------------------------------------
	private void HandleVideoComplete(TJPlacement placement)
	{
		(AdMediationManagerBase.manager as AdMediationManagerMobile).ManualTriggerAdWatched();
	}


	//---------------------------------------
	public bool tapjoyAvailable { get { return Tapjoy.IsConnected; } }


	//---------------------------------------
	public void HandleApplicationResumed(float elapsedTimeS, System.DateTime curDateTime)
	{
		CheckTapjoyBalance();
	}


	//---------------------------------------
	public void ShowOfferwall(OfferwallShownDelegate onOfferwallShownCB)
	{
		//Just bail if we're already trying to process an offerwall request
		if(mAttemptingToShowOfferwall)
			return;

		//Only try to show the offerwall when Tapjoy is connected
		if(Tapjoy.IsConnected)
		{
			//If we don't have a placement by now, then Tapjoy must not be connected, just stop
			if(mOfferwallPlacement == null)
			{
				if(onOfferwallShownCB != null)
					onOfferwallShownCB(false);
				return;
			}

			//Attempt to display the content
			mAttemptingToShowOfferwall = true;
			mOnOfferwallShown = onOfferwallShownCB;
			StartCoroutine("AttemptToShowOfferwall");
		}
		else
		{
			if(onOfferwallShownCB != null)
				onOfferwallShownCB(false);
		}
	}


	//---------------------------------------
	private IEnumerator AttemptToShowOfferwall()
	{
		//If we don't have content ready for the placement, request it
		if(mOfferwallPlacement.IsContentReady() == false)
			mOfferwallPlacement.RequestContent();

		//Try to show for about 1 second
		float timer = 0f;
		while(true)
		{
			//If the content is read, show it
			if(mOfferwallPlacement.IsContentReady())
			{
				MuteAudio();
				mOfferwallPlacement.ShowContent();
				mOfferwallPlacement.RequestContent();

				//Invoke callback letting parent know whether it was actually shown
				if(mOnOfferwallShown != null)
				{
					mOnOfferwallShown(true);
					mOnOfferwallShown = null;
				}
				mAttemptingToShowOfferwall = false;

				yield break;
			}
			//Otherwise wait a bit and try again
			else
			{
				yield return new WaitForSeconds(0.1f);
				timer += 0.1f;
				if(timer > 1f)
				{
					//Invoke callback letting parent know that the offerwall wasn't shown
					if(mOnOfferwallShown != null)
					{
						mOnOfferwallShown(false);
						mOnOfferwallShown = null;
					}
					mAttemptingToShowOfferwall = false;

					yield break;
				}
			}
		}
	}


	//---------------------------------------
	private void CheckTapjoyBalance()
	{
        if(mCheckingTapjoyBalance)
            return;
        mCheckingTapjoyBalance = true;

        Tapjoy.GetCurrencyBalance();
	}


	//---------------------------------------
	//Audio management (Tapjoy sample code)

	private void MuteAudio() {
		AudioListener.pause = true;
	}


	//---------------------------------------
	private void UnmuteAudio() {
		AudioListener.pause = false;
	}
}
