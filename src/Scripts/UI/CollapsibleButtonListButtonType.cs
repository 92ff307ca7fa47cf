/// <summary>
/// Identifies each button of a collapsible button list.
/// </summary>
public enum CollapsibleButtonListButtonType
{
	Settings,
	DiamondShop,
	AwardPendingCoins,
	AdOffer
}
