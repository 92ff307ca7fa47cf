/*
 * Hero definition that computes click damage and level cost from its base values. Damage uses
 * either a linear or a geometric formula, depending on a global constant.
 */
using UnityEngine;
using System;


[Serializable]
public class DefHero : DefBase {

	public int defId { get; private set; }
	public double baseCost { get; private set; }
	public double costMultiplier { get; private set; }
	public double baseDamage { get; private set; }
	public double damageMultiplier { get; private set; }
	public double damagePerLevel { get; private set; }
	public bool startsUnlocked { get; private set; }
	public int startLevel { get; private set; }

	// Properties

	public string name {
		get { return L.Get("HeroName_{0}", defId); }
	}

	public string description {
		get { return L.Get("HeroDesc_{0}", defId); }
	}

	public string iconName {
		get { return "hero_icon_" + defId.ToString("00"); }
	}
		
	public double totalClickDamageAtLevel (int level, bool roundDamage = true) {
		if (Constants.USE_LINEAR_DAMAGE_CALCULATIONS) {
			// The linear path ignores baseDamage and damageMultiplier, and it never rounds.
			return level * damagePerLevel;
		}

        // Geometric series: baseDamage 5, damageMultiplier 1.5 and level 2 give 5 * 1.25 / 0.5 =
        // 12.5, which rounds to even as 12.
        double val = baseDamage * ((Math.Pow(damageMultiplier, level) - 1) / (damageMultiplier - 1));

		if (roundDamage) {
			return Math.Round(val);
		} else {
			return val;
		}
	}

	public double costForLevel (int level) {
		// Level 1 costs baseCost; each further level multiplies the cost by costMultiplier before
		// rounding.
		return Math.Round(baseCost * Math.Pow(costMultiplier, level - 1));
	}

	public DataHero heroData {
		get { return PlayerDataManager.Instance.GetHeroData(defId); }
	}
}
