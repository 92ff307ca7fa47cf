/*
 * Saved state of one hero skill: whether it is unlocked and purchased, its level, and whether it
 * is running or cooling down, with both timestamps stored in UTC. Prestige puts every field back
 * to its starting state, taking the level from the def.
 */
using System;


[Serializable]
public class DataHeroSkill
{
	public int			defId;
	public bool			isUnlocked;
	public bool			isPurchased;
	public int			level;
	public DateTime		timeLastActivated;
	public DateTime		timeCooldownStarted;
	public bool			isActive;
	public bool			isInCooldown;

    public void Init( int defId, int startLevel )
    {
        this.defId	= defId;
        isUnlocked	= false;
        isPurchased = false;
        level =	startLevel;
        timeLastActivated = DateTime.UtcNow;
        timeCooldownStarted = DateTime.UtcNow;
        isActive = false;
        isInCooldown = false;
    }

	public double currentAmount { get { return heroSkillDef.totalAmountAtLevel( level ); } }
    /// <summary>
    /// Before purchase the cost is always the level 1 cost, whatever level holds. After purchase it
    /// is the cost of the next level; for example, level 3 asks for costForLevel(4).
    /// </summary>
    public double upgradeCost { get { if( isPurchased ) { return heroSkillDef.costForLevel( level + 1 ); } return heroSkillDef.costForLevel( 1 ); } }
	public bool soldOut { get { return ( level >= heroSkillDef.maxLevel ); } }
	public bool isReady { get { return ( !isActive && !isInCooldown ); } }

	public void Prestige()
	{
		isUnlocked			= false;
		isPurchased			= false;
		level				= heroSkillDef.startLevel;
		timeLastActivated	= DateTime.UtcNow;
		timeCooldownStarted	= DateTime.UtcNow;
		isActive			= false;
		isInCooldown		= false;
	}

    public DefHeroSkill heroSkillDef { get { return Singleton<DefDataManager>.Instance.GetHeroSkillDef( defId ); } }
}
