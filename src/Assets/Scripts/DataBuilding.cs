using System;
using UnityEngine;


[Serializable]
public class DataBuilding
{
	public int				defId;
	public int				level;
	public bool				isBeingBuilt;
	public DateTime			timeStarted;
	public float			buildTimeRemainingS;

    public void Init( int defId )
    {
        this.defId = defId;
        level = 0;
        isBeingBuilt = false;
        timeStarted = DateTime.UtcNow;
        buildTimeRemainingS = 0;
    }

	public bool soldOut { get { return ( level >= buildingDef.maxLevel ); } }
	public string levelUpDescription
	{
		get
		{
			return buildingDef.GetDescription( level + 1 );
		}
	}

	public int levelUpCostDiamonds
	{
		get
		{
			return buildingDef.CostDiamondsForLevel( level + 1 );
		}
	}

	public float levelUpHours
	{
		get
		{
			return buildingDef.HoursForLevel( level + 1 );
		}
	}

	public double totalEffect { get { return buildingDef.GetBuildingLevelInfo( level ).totalEffectIncludingThisLevel; } }

	// Update the amount of building time remaining depending upon the time elapsed since the last save/load time and adjust the state of machine appropriately
	public void UpdateBuildTimeRemaining()
	{
		DefBuilding bDef = buildingDef;
		float buildDurationS = bDef.SecondsForLevel( level + 1 );
		TimeSpan timeSpan = DateTime.UtcNow.Subtract( timeStarted );
		float spanS = ( float )timeSpan.TotalSeconds;
		float modT = 0.0f;
		if( spanS < 0.0f )
		{
			// the player set their clock back to earlier than the last recorded save time.
			Session.Log( "DataBuilding.UpdateBuildTimeRemaining - Player set their clock back by {0:c}, setting build time remaining to normal building time", timeSpan );
			timeStarted = DateTime.UtcNow;
			modT = bDef.SecondsForLevel( level + 1 );
		}
		else
		{
			modT = bDef.SecondsForLevel( level + 1 ) - spanS;
		}
		buildTimeRemainingS = modT;
	}

	public DefBuilding buildingDef { get { return Singleton<DefDataManager>.Instance.GetBuildingDef( defId ); } }
}
