/*
 * A serializable container for the game's definition data, with one list per kind of definition:
 * player and game stats, stat categories, achievements, heroes and hero skills, diggers and their
 * upgrades, item drops, buildings, store items, diamond boosts, ad offers and rewards, artifacts,
 * planets and regions, bosses and lunar upgrades. It has no methods, so other code fills and reads
 * the lists.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DefData
{
	#region variables
	/// <summary>
	/// Every list is created empty along with the object, so a newly constructed DefData has no
	/// null lists.
	/// </summary>
	public List<DefPlayerStatType> playerStatTypeList = new List<DefPlayerStatType>();
	public List<DefStatCategory> statCategoryList = new List<DefStatCategory>();
	public List<DefAchievement> achievementList = new List<DefAchievement>();
	public List<DefGameStatType> gameStatTypeList = new List<DefGameStatType>();
	public List<DefHero> heroList = new List<DefHero>();
	public List<DefHeroSkill> heroSkillList = new List<DefHeroSkill>();
	public List<DefDigger> diggerList = new List<DefDigger>();
	public List<DefDiggerUpgrade> diggerUpgradeList = new List<DefDiggerUpgrade>();
	public List<DefItemDrop> itemDropList = new List<DefItemDrop>();
	public List<DefBuilding> buildingList = new List<DefBuilding>();
	public List<DefCashStoreItem> cashStoreItemList = new List<DefCashStoreItem>();
	public List<DefDiamondBoost> diamondBoostItemList = new List<DefDiamondBoost>();
	public List<DefAdOffer> adOfferList = new List<DefAdOffer>();
	public List<DefAdReward> adRewardList = new List<DefAdReward>();
	public List<DefArtifact> artifactList = new List<DefArtifact>();
	public List<DefPlanet> planetList = new List<DefPlanet>();
	public List<DefPlanetRegion> planetRegionList = new List<DefPlanetRegion>();
	public List<DefBoss> bossList = new List<DefBoss>();
	public List<DefLunarUpgrade> lunarUpgradeList = new List<DefLunarUpgrade>();
	#endregion
}
