/*
 * Keeps the saved state of one boss fight. The time left is worked out from the stored UTC start
 * time rather than from a running counter, so the timer keeps running while the game is closed.
 */
using System;


[Serializable]
public class DataBoss
{
    public int				defId;
    public bool				isActive;
    public bool				isBossTimeOver;
    public DateTime			timeStarted;
    public float			timeRemainingS;
    public int				numTimesCompleted;

    public void Init( int defId )
    {
        this.defId = defId;
        isActive = false;
        isBossTimeOver = false;
        timeStarted = DateTime.UtcNow;
        timeRemainingS = 0;
        numTimesCompleted = 0;
    }

    public void UpdateBossTimeRemaining()
    {
        DefBoss def = bossDef;
        float bossDuration = def.DurationInSeconds();
        TimeSpan timeSpan = DateTime.UtcNow.Subtract( timeStarted );
        float spanS = ( float )timeSpan.TotalSeconds;
        float modT = 0;
        // A negative span means the clock now reads earlier than timeStarted. In that case the
        // timer restarts from now with the full duration.
        if( spanS < 0 )
        {
            Session.Log( "DataBoss.UpdateBossTimeRemaining - Player set their clock back by {0:c}, setting boss time remaining to normal boss time", timeSpan );
            timeStarted = DateTime.UtcNow;
            modT = bossDuration;
        }
        else
        {
            // This is not clamped at zero: a 60 s duration with 75 s elapsed gives -15.
            modT = bossDuration - spanS;
        }
        timeRemainingS = modT;
    }

    public DefBoss bossDef { get { return Singleton<DefDataManager>.Instance.GetBossDef( defId ); } }
}
