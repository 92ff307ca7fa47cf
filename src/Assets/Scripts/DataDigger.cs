/*
 * Saved level and unlock state of one digger, with damage and cost read from its def. Prestige
 * sets the level to 0 and restores the def's starting unlock state.
 */
using System;


[Serializable]
public class DataDigger
{
	public int defId;
	public bool isUnlocked;
	public int level;

	public void Init( int defId, bool isUnlocked )
	{
		this.defId = defId;
		this.isUnlocked = isUnlocked;
		level = 0;
	}

	public void Prestige()
	{
		isUnlocked = diggerDef.startsUnlocked;
		level = 0;
	}

	public double currentDpsNoMultipliers { get { return ( diggerDef.totalDpsAtLevel( level ) ); } }
    public double upgradeCost { get { return diggerDef.costForLevel( level + 1 ); } }
	/// <summary>
	/// True when defId is at or past the last index of the digger def list. nextDiggerUnlocked
	/// checks this first, so it never looks up defId + 1 past the end.
	/// </summary>
	public bool isFinalDigger { get { return ( defId >= Singleton<DefDataManager>.Instance.GetDiggerDefs().Count - 1 ); } }
	public bool nextDiggerUnlocked { get { if( isFinalDigger ) { return true; } var nextDef = Singleton<DefDataManager>.Instance.GetDiggerDef( defId + 1 ); return nextDef.diggerData.isUnlocked; } }
	
	public DefDigger diggerDef { get { return Singleton<DefDataManager>.Instance.GetDiggerDef( defId ); } }
}
