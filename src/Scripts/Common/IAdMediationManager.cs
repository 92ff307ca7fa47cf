/*
 * Contract for the rewarded-video ad backend. The video calls report through a callback whether to
 * give the reward.
 */
using System;

public interface IAdMediationManager
{
	void Init();
	void OnEnable();
	void OnDisable();
	bool isAdAvailable { get; }
	void PlayIncentivizedVideo(Action<bool> onAdFinishedCallback);
	void NoAdsPackFakeAdFinished(Action<bool> onAdFinishedCallback);
	void SetGdprCompliance();
}
