/*
 * Level of one lunar upgrade, starting at 0. atMaxLevel compares it with the maxLevel of the def
 * that defId selects.
 */
using System;


[Serializable]
public class DataLunarUpgrade
{
	public int 				defId;
	public int 				level;

    public void Init( int defId )
	{
		this.defId = defId;
		level = 0;
    }

	public bool atMaxLevel { get { return ( level >= lunarUpgradeDef.maxLevel ); } }
	public DefLunarUpgrade lunarUpgradeDef { get { return Singleton<DefDataManager>.Instance.GetLunarUpgradeDef( defId ); } }
}
