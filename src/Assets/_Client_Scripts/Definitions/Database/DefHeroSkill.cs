using UnityEngine;
using System;


[Serializable]
public class DefHeroSkill : DefBase {

	public int defId { get; private set; }
	public int heroLevelUnlockedAt { get; private set; }
	public double costMultiplier { get; private set; }
	public double costIncreaseCurveConstant { get; private set; }
	public int durationSeconds { get; private set; }
	public int baseCooldownSeconds { get; private set; }
	public double effectValue { get; private set; }
	public double effectIncreasePerLevelInternal { get; private set; }
	public int maxLevel { get; private set; }
	public int startLevel { get; private set; }

	// Properties

	public string name {
		get { return L.Get("HeroSkillName_{0}", defId); }
	}

	public string description {
		get { return L.Get("HeroSkillDesc_{0}", defId).Replace("[value]", totalAmountAtLevel(heroSkillData.level).ToString()).Replace("[duration]", durationSeconds.ToString()); }
	}
		
	public string iconName {
		get { return "skill_icon_" + defId.ToString("00"); }
	}

	public string iconNameLocked {
		get { return "skill_icon_locked_" + defId.ToString("00"); }
	}

	public int cooldownSeconds {
		get {
			// HACK this can be called early in the initialization so we need to handle failure case gracefully
			if (!Singleton<ClickGame>.exists) {
				return baseCooldownSeconds;
			}

			return baseCooldownSeconds - (int)Singleton<ClickGame>.Instance.player.totalHeroSkillCooldownDecrease;
		}
	}

	public double effectIncreasePerLevel {
		get {
			// Don't scale the heropower skill
			if (defId == 4) {
				return effectIncreasePerLevelInternal;
			}

			return effectIncreasePerLevelInternal * Singleton<ClickGame>.Instance.player.skillEffectMultiplier;
		}
	}

	public double totalAmountAtLevel (int level) {
		// Don't scale the heropower skill
		if (defId == 4) {
			return effectValue + (effectIncreasePerLevelInternal * (level - 1));
		}

		return (effectValue + (effectIncreasePerLevelInternal * (level - 1))) * Singleton<ClickGame>.Instance.player.skillEffectMultiplier;
	}

    // An option to calculate the total amount at a new level than the one we already have. Used in the upgrades manager to calculate a skill amount gain
    public double totalAmountAtLevel(int level, double skillEffectMultiplier) {
        // Don't scale the heropower skill
        if (defId == 4) {
            return effectValue + (effectIncreasePerLevelInternal * (level - 1));
        }

        return (effectValue + (effectIncreasePerLevelInternal * (level - 1))) * skillEffectMultiplier;
    }

	public double costForLevel (int level) {
		DefHero heroDef = DefDataManager.Instance.GetHeroDef(0);
		return Helpers.CalculateHeroSkillCost(heroDef.costForLevel(heroLevelUnlockedAt), heroDef.baseCost, level - 1, heroLevelUnlockedAt, costMultiplier, costIncreaseCurveConstant);
	}

	public bool isInstantUse {
		get { return Mathf.Approximately(durationSeconds, 0f); }
	}

	public DataHeroSkill heroSkillData {
		get { return PlayerDataManager.Instance.GetHeroSkillData(defId); }
	}
}
