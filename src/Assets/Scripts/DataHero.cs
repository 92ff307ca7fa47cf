/*
 * Level and unlock state of one hero. Init takes the start level from the caller, while Prestige
 * reads it from the hero's def and leaves isUnlocked as it is.
 */
using System;


[Serializable]
public class DataHero
{
	public int defId;
	public bool isUnlocked;
	public int level;

    public void Init( int defId, bool isUnlocked, int startLevel )
    {
        this.defId	= defId;
        this.isUnlocked = isUnlocked;
        this.level = startLevel;
    }

	public double currentClickDamage { get { return ( heroDef.totalClickDamageAtLevel( level, true ) ); } }
    public double upgradeCost { get { return heroDef.costForLevel( level + 1 ); } }

	public void Prestige()
	{
		level = heroDef.startLevel;
	}

    public DefHero heroDef { get { return Singleton<DefDataManager>.Instance.GetHeroDef( defId ); } }
}
