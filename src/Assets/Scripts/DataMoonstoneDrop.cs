using System;
using UnityEngine;


[Serializable]
public class DataMoonstoneDrop
{
	public const float 		TOTAL_TIME_PERIOD_SECONDS = 5 * 60;		// this was formerly managed by two different values "tMoonstoneDroppingPeriod" & "tMoonstoneAwardMultiplierPeriod"
	public const int		TARGET_MOONSTONE_DROPS_PER_TIME_PERIOD = 7;	// formerly called "boostBasePercRequired"

	public DateTime							timeStarted;
	public float							timeRemainingS;
	public int								numDirtLayersDroppedMoonstones;		// once this has reached "BOOST_BASE_PERC_REQUIRED"/"TARGET_MOONSTONE_DROPS_PER_TIME_PERIOD" -- (i.e. 7) -- the boost is applied to how many moonstones are dropped in comparison to the base found in the DefMoonstoneDrop in DefDataManager

	public void Init()
	{
		timeStarted = DateTime.UtcNow;
		timeRemainingS = 0f;
		numDirtLayersDroppedMoonstones = 0;
	}

	public void UpdateTimeRemaining()
	{
		TimeSpan timeSpan = DateTime.UtcNow.Subtract( timeStarted );

		float tSpan = 0.0f;
		float	timeD = 0.0f;

		tSpan = ( float )timeSpan.TotalSeconds;
		if( tSpan < 0.0f )
		{
			// the player set their clock back to earlier than the last recorded save time.
			Session.Log( "DataMoonstone.UpdateTimeRemaining - Player set their clock back by {0:c}, setting period time remaining to normal period time", timeSpan );
			timeStarted = DateTime.UtcNow;
			timeD = TOTAL_TIME_PERIOD_SECONDS;
			this.SetNumDirtLayersDroppedMoonstonesToMax();
		} else {
			timeD = TOTAL_TIME_PERIOD_SECONDS - tSpan;
		}
		this.timeRemainingS = timeD;
		if( timeD <= 0.0f )
		{
			this.ResetMoonstonesDropData();
		}
	}
	
	// this function is used to set the number of moonstones dropped to the boostBasePercRequired value whenever the player sets their clock back more than the total period to take this back to the end of the time period
	public void SetNumDirtLayersDroppedMoonstonesToMax()
	{
		numDirtLayersDroppedMoonstones = TARGET_MOONSTONE_DROPS_PER_TIME_PERIOD;
	}
	
	public void ResetMoonstonesDropData()
	{
		timeRemainingS = TOTAL_TIME_PERIOD_SECONDS;
		timeStarted = DateTime.UtcNow;
		numDirtLayersDroppedMoonstones = 0;
	}
}
