/*
 * Unlocked and purchased flags for one digger upgrade. Both start false in Init and go back to
 * false on Prestige; the def is fetched by defId on demand.
 */
using System;


[Serializable]
public class DataDiggerUpgrade
{
    public int defId;
    public bool isUnlocked;
    public bool isPurchased;

	public void Init( int defId )
	{
		this.defId = defId;
		isUnlocked = false;
		isPurchased = false;
	}

	public void Prestige()
	{
		isUnlocked = false;
		isPurchased = false;
	}

	public DefDiggerUpgrade diggerUpgradeDef { get { return Singleton<DefDataManager>.Instance.GetDiggerUpgradeDef( defId ); } }
}
