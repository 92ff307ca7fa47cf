/*
 * Maps the game's internal leaderboard keys to the external leaderboard identifiers; callers pass
 * one of the five key constants below and get back the matching identifier string.
 */
using UnityEngine;

public static class GameCenterLeaderboardType
{
	public const string NUM_TIMES_PRESTIGED = "numtimesbigbang";
	public const string FURTHEST_PERCENT_PLANET_0 = "furthestpercentplanet0";
	public const string FURTHEST_PERCENT_PLANET_1 = "furthestpercentplanet1";	
	public const string NUM_DIRT_LAYERS_DESTROYED = "numdirtlayersdestroyed";
	public const string NUM_TAPS = "numtaps";

	/// <summary>
	/// Matching is exact and case-sensitive; any other key, including null, is logged as an error
	/// and yields an empty string.
	/// </summary>
	public static string GetLeaderboardTypeName( string leaderboardType )
	{
		switch ( leaderboardType )
		{
			case NUM_TIMES_PRESTIGED:
				return "YOUR_LEADERBOARD_ID_NUM_TIMES_PRESTIGED";
			case FURTHEST_PERCENT_PLANET_0:
				return "YOUR_LEADERBOARD_ID_FURTHEST_PERCENT_PLANET_0";
			case FURTHEST_PERCENT_PLANET_1:
				return "YOUR_LEADERBOARD_ID_FURTHEST_PERCENT_PLANET_1";
			case NUM_DIRT_LAYERS_DESTROYED:
				return "YOUR_LEADERBOARD_ID_NUM_DIRT_LAYERS_DESTROYED";
			case NUM_TAPS:
				return "YOUR_LEADERBOARD_ID_NUM_TAPS";
			default:
				Debug.LogError("GetLeaderboardTypeName - unhandled leaderboard type on Android: {0}", leaderboardType);
				return string.Empty;
		}
	}

}
