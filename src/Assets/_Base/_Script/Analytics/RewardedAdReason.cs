/// <summary>
/// Lists the rewards a rewarded ad can be watched for.
/// </summary>
public enum RewardedAdReason
{
	DoubleAwayCoins,
	ArtifactsReroll,
	ReduceResearchWaitTime
}
