using System;


[Serializable]
public class DataAchievement
{
	public int		achievementDefId;					// references the def for this achievement
	public double	lastValueWhenSyncedToGameCenter;	// we need to track this value since when we sync with GameCenter we keep a running certain stats the are valued statistics instead of just "true/false" events.  For example, we need to track the # of diamonds collected, and they definitely increase over a long period of time.  The long period of game play can't all happen in one session, so we need to track the last value synced (thi  s is in achievemnt "progress units" and not game unit (i.e. coins or diamonds)
	public int		lastPercentCompleteWhenSyncedToGameCenter;
	public int		level;
	public bool		completeInGameCenter;
	public bool		syncedInGameCenter;
	public bool		addedInUpdate;	// only set to true if this achievement was added for the user after the user already had the app downloaded at some point

    public void Init( int achievementDefId, bool isFinished, bool addedInUpdate = false )
    {
        this.achievementDefId = achievementDefId;
        lastValueWhenSyncedToGameCenter = 0;
        lastPercentCompleteWhenSyncedToGameCenter = 0;
        level = 0;
        completeInGameCenter = false;
        syncedInGameCenter = true;
        this.addedInUpdate = addedInUpdate;
    }

    // Easy wrapper for accessing the game stat that is tracking the data for this Achievement
    public double currentValue
	{
		get { return Singleton<PlayerDataManager>.Instance.ReadStat( (GameStatType)achievementDef.gameStatTypeDefId ); }
	}

	// this function must be called BEFORE the reference currentValue is advanced to the next achievement level on the AchievementManager, since the call to GetPercentComplete relies upon that value.  The value gets sent to  GameCenterManager which in turn sends it to the manager specific to this platform whom in turn funnels it into whatever achievement management style the platform is using.
	public void SyncWithGameCenter()
	{
		DefAchievement achievementDef = this.achievementDef;
		double currentValue = this.currentValue;

		int newPercentToQueue;
		if ( currentValue >= achievementDef.requiredValueForGameCenter )
		{
			newPercentToQueue = 100;
		} else {
			newPercentToQueue = UnityEngine.Mathf.FloorToInt( (float)( currentValue / achievementDef.requiredValueForGameCenter ) * 100 );
		}

		if ( newPercentToQueue >= 100 )
		{
			GameCenterManagerBase.manager.ReportAchievementComplete( achievementDef );
		} else {
			GameCenterManagerBase.manager.ReportAchievementProgress( this.achievementDef, newPercentToQueue );
		}
	}

	// returns (current # of gold earned in a level up) - lastValueWhenSyncedToGameCenter which is kept up to date when calling AchievementDataManager.EnqueueAchievementSync or initializing DataAchievement
	public double getDiff()
	{
		return ( currentValue - lastValueWhenSyncedToGameCenter );
	}
	public bool atMaxLevel { get { return ( level >= achievementDef.maxLevel ); } }
	public DefAchievement achievementDef
	{
		get
		{
			return Singleton<DefDataManager>.Instance.GetAchievementDef( achievementDefId );
		}
	}
}
