/// <summary>
/// Four entry kinds, numbered 0 to 3 in declared order.
/// </summary>
public enum FreeDiamondsListItemType
{
	TWITTER,
	FACEBOOK,
	MORE_GAMES,
	TAPJOY_OFFERWALL
}
