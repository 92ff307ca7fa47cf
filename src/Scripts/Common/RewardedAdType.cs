/// <summary>
/// Rewarded ad networks the game can use; only Unity Ads.
/// </summary>
public enum RewardedAdType
{
	UnityAds
}
