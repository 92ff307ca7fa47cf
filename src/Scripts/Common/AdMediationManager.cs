/*
 * Sets up and runs rewarded video ads through Unity Ads and pays out their rewards. A persistent
 * singleton builds the mobile ad manager in Awake, calls its Init at once, and passes enable and
 * disable on to it. Init must run before any play request, because it builds the list of network
 * priority groups that the request walks. The request plays the first ready network; if none is
 * ready, the request finishes right away with no reward. AdFinished then updates the ads-watched
 * stat, moves ad-reward progress forward, raises the static event, and calls the stored callback
 * once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class AdMediationManagerBase : PersistentSingleton<AdMediationManagerBase>
{
	protected IAdMediationManager mManager;

	/// <summary>
	/// Goes through the singleton instance, so it stays null until Awake has run.
	/// </summary>
	public static IAdMediationManager manager { get { return Singleton<AdMediationManagerBase>.Instance.mManager; } }

	public override void Awake()
	{
		base.Awake();
		// Unity calls Awake before OnEnable, so mManager already exists when OnEnable forwards to
		// it.
		Singleton<AdMediationManagerBase>.Instance.mManager = new AdMediationManagerMobile();
		Singleton<AdMediationManagerBase>.Instance.mManager.Init();
	}

	public void OnEnable()
	{
		mManager.OnEnable();
	}

	public void OnDisable()
	{
		mManager.OnDisable();
	}

	public void OnDestroy()
	{
	}
}

public class AdMediationManagerMobile : IAdMediationManager
{
	public delegate void RewardedVideoWatched();
	public static event RewardedVideoWatched OnRewardedVideoWatched;

	private string gameId = "YOUR_UNITY_ADS_GAME_ID";

	private string mUnityAdsZone = "rewardedVideo";

	private List<List<RewardedAdType>> mAdTypePriorities;
	/// <summary>
	/// Only one pending callback is kept, so a new request replaces one that has not fired yet.
	/// </summary>
	private Action<bool> mOnAdFinishedCallback;

	/// <summary>
	/// Reset at the start of each play, and set only by a Finished show result.
	/// </summary>
	private bool mGiveReward;

	public void OnEnable()
	{
	}

	public void OnDisable()
	{
	}

	public void Init()
	{
		// Unity Ads Initialization
		if (Advertisement.isSupported)
		{
			// Initialize Unity Ads.
			Advertisement.Initialize(gameId);
		}
		AssignAdTypePriorities();
	}

	private void AssignAdTypePriorities()
	{
		mAdTypePriorities = new List<List<RewardedAdType>>();
		mAdTypePriorities.Add(new List<RewardedAdType>{RewardedAdType.UnityAds});
	}

	public void PlayIncentivizedVideo(Action<bool> onAdFinishedCallback)
	{
		mOnAdFinishedCallback = onAdFinishedCallback;
		mGiveReward = false;

		foreach (List<RewardedAdType> priority in mAdTypePriorities)
		{
			if (priority.Count > 1)
			{
				// Shuffling a group that holds several networks picks among equal-priority
				// networks at random. Groups are walked in list order, so priority between groups
				// is kept.
				Helpers.ShuffleFisherYates(priority);
			}
		}
		for (int i = 0; i < mAdTypePriorities.Count; ++i)
		{
			for (int j = 0; j < mAdTypePriorities[i].Count; ++j)
			{
				RewardedAdType adType = mAdTypePriorities[i][j];
				switch (adType)
				{
					case RewardedAdType.UnityAds:
						if (Advertisement.IsReady(mUnityAdsZone))
						{
							PlayIncentivizedVideoUnityAds();
							return;
						}
						else
						{
							// Moves on to the next network in the same group.
							continue;
						}
					default:
						Debug.LogError("AdMediationManagerMobile.PlayIncentivizedVideo encountered unhandled ad type {0} TODO: ADS: add a case for this ad type!", adType);
						break;
				}
			}
		}

		// If ads aren't available then don't give the reward
		AdFinished(false);
	}

	/// <summary>
	/// Does not store a callback, and it does not finish the request when the ad is not ready.
	/// </summary>
	public void PlayIncentivizedVideo(RewardedAdType adType)
	{
		mGiveReward = false;

		switch (adType)
		{
			case RewardedAdType.UnityAds:
				PlayIncentivizedVideoUnityAds();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Does nothing if the zone is not ready. The callback overload checks readiness first, so its
	/// calls always reach Show.
	/// </summary>
	private void PlayIncentivizedVideoUnityAds()
	{
		if (Advertisement.IsReady(mUnityAdsZone))
		{
			Singleton<PlayerDataManager>.Instance.ResetPrevDateTime();
			MuteAudio();

			if (Constants.LOG_ANALYTICS)
			{
				Singleton<AnalyticsManager>.Instance.LogRewardedAdBegin(RewardedAdType.UnityAds);
			}

			ShowOptions options = new ShowOptions();
			options.resultCallback = UnityAdsHandleShowResult;
			Advertisement.Show(mUnityAdsZone, options);
		}
	}

	/// <summary>
	/// Skipped and Failed both leave mGiveReward false, so the callback gets false.
	/// </summary>
	private void UnityAdsHandleShowResult(ShowResult result)
	{
		switch(result)
		{
			case ShowResult.Finished:
				mGiveReward = true;
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
		}
		UnmuteAudio();
		AdFinished(mGiveReward);
	}

	public bool isAdAvailable
	{
		get
		{
			// Reports true whenever the no-ads pack is owned, even with no ad loaded.
			if (Singleton<PlayerDataManager>.Instance.noAdsPackPurchased)
			{
				return true;
			}
			if (Advertisement.IsReady(mUnityAdsZone))
			{
				return true;
			}
			return false;
		}
	}

    public void ManualTriggerAdWatched()
	{
		AdFinished(true);
	}

	/// <summary>
	/// Grants the reward without showing any ad.
	/// </summary>
	public void NoAdsPackFakeAdFinished(Action<bool> onAdFinishedCallback)
	{
		mOnAdFinishedCallback = onAdFinishedCallback;
		AdFinished(true);
	}

	private void AdFinished(bool giveReward)
	{
		if (giveReward)
		{
			if (Singleton<AppsFlyerManager>.exists)
			{
				Singleton<AppsFlyerManager>.Instance.TrackAdWatched("unity");
			}

			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.ADS_WATCHED, 1);
			int adsWatched = (int)Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.ADS_WATCHED);
			// Logs the funnel only on every tenth ad, for example at 10 and 20.
			if (adsWatched % 10 == 0)
			{
				if (Constants.LOG_ANALYTICS)
				{
					Singleton<AnalyticsManager>.Instance.LogAdsWatchedFunnel(adsWatched);
				}
			}

			// Hard-currency reward
			List<DefAdReward> adDefs = Singleton<DefDataManager>.Instance.GetAdRewardDefs();
			// Only the first entry that is unlocked and not yet claimable gains a watched ad,
			// because of the break. After the increment, availableToClaim is read again. If it has
			// just turned true and this is not the last entry, the first locked entry gets
			// unlocked.
			for (int i = 0; i < adDefs.Count; ++i)
			{
				DefAdReward adDef = adDefs[i];
				DataAdReward adData = adDef.adRewardData;

				if (adData.unlocked && !adData.availableToClaim)
				{
					++adData.numAdsWatched;
					// Unlock next ad reward if we just unlocked this one
					if (adData.availableToClaim && i < adDefs.Count - 1)
					{
						for (int j = 0; j < adDefs.Count; ++j)
						{
							DataAdReward nextAdData = Singleton<PlayerDataManager>.Instance.GetAdRewardData(j);
							if (!nextAdData.unlocked && !nextAdData.availableToClaim)
							{
								nextAdData.unlocked = true;
								break;
							}
						}
					}
					break;
				}
			}

			Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SHOW_AD_REWARD_LIST_ITEMS);

			if (OnRewardedVideoWatched != null)
			{
				OnRewardedVideoWatched();
			}
		}

		// The callback is cleared after it fires, so each request gets at most one answer.
		if (mOnAdFinishedCallback != null)
		{
			mOnAdFinishedCallback(giveReward);
			mOnAdFinishedCallback = null;
		}
	}

	private void MuteAudio()
	{
		// Pausing the listener stops all game audio while the ad plays.
		AudioListener.pause = true;
	}

	private void UnmuteAudio()
	{
		AudioListener.pause = false;
	}

	public void SetGdprCompliance()
	{
		MetaData gdprMetaData = new MetaData("gdpr");
		gdprMetaData.Set("consent", "true");
		Advertisement.SetMetaData(gdprMetaData);
		Session.Log("GDPR consent set");
	}
}
