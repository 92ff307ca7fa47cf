/*
 * Keeps the saved state of one ad offer: its def id, whether its effect is active, and when it
 * started. UpdateEffectTimeRemaining works out the seconds left from the UTC clock and the def's
 * duration.
 */
using System;


[Serializable]
public class DataAdOffer
{
    #region Public Properties

    public int			defId;
    public bool			effectIsActive;
    public DateTime		timeStarted;
    public float		timeRemainingS;

    #endregion

    #region Public Methods

    public void Init( int defId )
    {
        this.defId = defId;
        effectIsActive = false;
        timeStarted = DateTime.UtcNow;
        timeRemainingS = 0;
    }

    public void UpdateEffectTimeRemaining()
    {
        DefAdOffer def = adOfferDef;
        float defDurationS = def.durationSeconds;
        TimeSpan timeSpan = DateTime.UtcNow.Subtract( timeStarted );
        float spanS = (float)timeSpan.TotalSeconds;
        if( spanS < 0 )
        {
            // the player set their clock back to earlier than the last recorded save time.
            const int secondsRemainingAfterClockSetBack = 10;
            Session.Log( "DataAdOffer.UpdateEffectTimeRemaining - Player set their clock back by {0:c}, setting ad offer time remaining to {1} seconds", timeSpan, secondsRemainingAfterClockSetBack );
            // Moves the start back so exactly 10 seconds remain. For example, with a 60 second
            // duration the start becomes now minus 50 seconds.
            timeStarted = DateTime.UtcNow.Subtract( new TimeSpan( 0, 0, def.durationSeconds - secondsRemainingAfterClockSetBack ) );
            timeRemainingS = secondsRemainingAfterClockSetBack;
        }
        else
        {
            // With a 300 second duration and 120.5 seconds elapsed, this gives 179.5. It goes
            // below zero once the duration has passed, since nothing clamps it.
            timeRemainingS = def.durationSeconds - spanS;
        }
    }

    #endregion

    #region Public Access

    /// <summary>
    /// Looked up again on every access, so defId must name an existing def.
    /// </summary>
    public DefAdOffer adOfferDef { get { return Singleton<DefDataManager>.Instance.GetAdOfferDef( defId ); } }

    #endregion
}
