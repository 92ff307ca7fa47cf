/*
 * Tracks one ad reward, whose def is looked up by defId in DefDataManager on every access. Watched
 * ads count toward the def's requirement, and the ads still missing can be skipped by paying
 * diamonds.
 */
using System;


[Serializable]
public class DataAdReward
{
    public int defId;
    public int numAdsWatched;
    public bool claimed;
    public bool unlocked;

    public void Init( int defId, bool isUnlocked )
    {
        this.defId = defId;
        numAdsWatched = 0;
        claimed = false;
        unlocked = isUnlocked;
    }

    public bool availableToClaim
    {
        get { return ( numAdsWatched >= adRewardDef.numAdsRequired ); }
    }
    public int diamondSkipCost
    {
        get
        {
            DefAdReward def = adRewardDef;
            // Example: 5 ads required, 2 watched and 3 diamonds per ad gives (5 - 2) * 3 = 9
            // diamonds.
            return ( def.numAdsRequired - numAdsWatched ) * def.diamondCostPerAd;
        }
    }

    public DefAdReward adRewardDef { get { return Singleton<DefDataManager>.Instance.GetAdRewardDef( defId ); } }
}
