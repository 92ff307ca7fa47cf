/*
 * Progress on one planet. Prestige resets the current layer, the completion flag and the random
 * seed, but keeps the unlock state, the completion count and the furthest percent reached.
 */
using System;


[Serializable]
public class DataPlanet
{
	public int defId;
	public bool isUnlocked;
	public bool currentlyComplete;
	public int numTimesCompleted;
	public int curLayerId;
	public int randomSeed;
	public int furthestPercentComplete;
	public bool showYourBest;

    public void Init( int defId, bool isUnlocked )
    {
        this.defId = defId;
        this.isUnlocked = isUnlocked;
        currentlyComplete = false;
        numTimesCompleted = 0;
        curLayerId = 0;
        // A fresh seed from Helpers.RandomIntFromRange is drawn here and again on every Prestige.
        randomSeed = Helpers.RandomIntFromRange( 0, int.MaxValue );
        furthestPercentComplete = 0;
        showYourBest = false;
    }

	public void Prestige()
	{
		curLayerId = 0;
		randomSeed = Helpers.RandomIntFromRange( 0, int.MaxValue );
		currentlyComplete = false;
	}

    public DefPlanet planetDef { get { return Singleton<DefDataManager>.Instance.GetPlanetDef( defId ); } }
}
