/*
 * Levels the prospector, uses his fourth skill, lets him fall asleep and runs a Big Bang, all
 * through taps and screen text. StartWithMoney starts past the privacy popup with the given coins,
 * LevelUpTo taps level-up until the wanted level, and Text reads a label's TextMeshPro text.
 */
using TapTapDig.Host;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class ProspectorTests
	{
		const string DIRT = "dirtBlocksClickAreaUiItem";
		const string LEVEL_UP = "herosListPrefab(Clone)/contentContainer/listItemPrefab(Clone)/upgradeButtonUiItem";
		const string HERO = "dirtTopAreaPrefab(Clone)/hero";

		static void StartWithMoney(double money)
		{
			Game.StartPastPrivacyPopup();
			// Skipped for 0, so that game holds no coins at all.
			if (money > 0) Game.Data.AwardMoney(money);
			Game.Wait(1);
			Game.DismissTutorials();
		}

		static void LevelUpTo(int level)
		{
			// Tutorial callouts are closed after each tap, since they get in the way of the next
			// one.
			while (Game.Data.GetHeroData(0).level < level) { Game.Tap(LEVEL_UP); Game.DismissTutorials(); }
		}

		static string Text(string path) { return Commands.Find(path).GetComponent<TMPro.TextMeshPro>().text; }

		[Fact]
		public void LevellingTheProspectorSpendsMoneyAndRaisesTapDamage()
		{
			StartWithMoney(100);
			double damageBefore = Game.Player.clickDamage;

			Game.Tap(LEVEL_UP);

			// He starts at level 1; level 2 costs 5 of the 100.
			Assert.Equal(2, Game.Data.GetHeroData(0).level);
			Assert.Equal(95, Game.Data.curMoney);
			Assert.True(Game.Player.clickDamage > damageBefore);
			Assert.Equal(Game.Player.clickDamage.SpecialFormat() + " tap damage", Text("clickDamageLabel"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void TheLevelUpButtonTakesNoTapsWithoutTheMoney()
		{
			StartWithMoney(0);

			Game.Tap(LEVEL_UP);

			// With no money the tap changes neither level nor money.
			Assert.Equal(1, Game.Data.GetHeroData(0).level);
			Assert.Equal(0, Game.Data.curMoney);
		}

		[Fact]
		public void PowerDigDoublesTapDamageForItsDurationThenCoolsDown()
		{
			StartWithMoney(1e6);
			LevelUpTo(40);
			// "#4" picks the fourth item at this path; its data sits at index 3.
			Game.Tap("heroSkillListItemPrefab(Clone)/upgradeButtonUiItem#4");
			Game.DismissTutorials();
			Assert.True(Game.Data.GetHeroSkillData(3).isPurchased);
			double damage = Game.Player.clickDamage;

			Game.Tap("heroSkillPrefab(Clone)/uiItem#4");
			Game.Wait(1);

			Assert.Equal(damage * 2, Game.Player.clickDamage);
			Assert.Contains("tap damage", Text("clickDamageLabel"));
			Assert.Equal((damage * 2).SpecialFormat() + " tap damage", Text("clickDamageLabel"));
			// A second into its run, the remaining time still starts with "00:2".
			Assert.Contains("heroSkillPrefab(Clone)/activeTimeRemainingLabel: \"00:2", Game.Screen());

			// Thirty seconds outlast the skill, and the tap during the cooldown that follows
			// neither doubles damage nor counts as a use.
			Game.Wait(30);
			Game.Tap("heroSkillPrefab(Clone)/uiItem#4");

			Assert.Equal(damage, Game.Player.clickDamage);
			Assert.Contains("heroSkillPrefab(Clone)/cooldownLabel: \"14:", Game.Screen());
			Assert.Equal(1, Game.Data.ReadStatInt(GameStatType.PROSPECTOR_SKILLS_USED));

			// at its top level the skill shows no button label nor cost
			Game.Data.GetHeroSkillData(3).level = 24;
			Game.Tap("heroSkillListItemPrefab(Clone)/upgradeButtonUiItem#4");
			Assert.Equal(25, Game.Data.GetHeroSkillData(3).level);
			string skills = Game.Screen();
			Assert.DoesNotContain("Upgrade +", skills);
			// The maxed skill loses its cost label, leaving three.
			Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(skills, "heroSkillListItemPrefab.*costLabel").Count);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void HeFallsAsleepAfterThirtySecondsWithoutTapsAndTwoTapsWakeHim()
		{
			StartWithMoney(0);
			// After 25 seconds he is still idle; after four more, 29 in all, he sleeps.
			Game.Wait(25);
			Assert.Contains(HERO + ": animation \"idle\"", Game.Screen());

			Game.Wait(4);
			Assert.Contains(HERO + ": animation \"sleep\"", Game.Screen());
			Assert.Equal(1, Game.Data.ReadStatInt(GameStatType.NUM_TIMES_PROSPECTOR_FELL_ASLEEP));

			// The first tap does not wake him; the second does, and he digs again.
			Game.Tap(DIRT);
			Assert.True(Singleton<ClickGame>.Instance.heroSleeping);
			Game.Tap(DIRT);
			Assert.False(Singleton<ClickGame>.Instance.heroSleeping);
			Assert.Contains(HERO + ": animation \"dig\"", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void TheBigBangAwardsThePendingFossilsAndStartsOverAndClosingItChangesNothing()
		{
			StartWithMoney(100);
			LevelUpTo(3);
			Game.Tap(DIRT, 10);
			Game.Wait(3);
			Game.Data.AwardPendingPrestigeFossils(30);
			Game.Wait(1);
			Game.DismissTutorials();
			ClickGame game = Singleton<ClickGame>.Instance;
			double money = Game.Data.curMoney;
			int layer = Game.Data.activePlanetData.curLayerId;
			Assert.True(layer > 0);

			Game.Tap("prestigeButtonUiItem");
			Game.Wait(1);
			Assert.Equal("30", Text("PopupPrestigeDetails(Clone)/pendingFossilsLabel"));
			// Closing the popup leaves money, depth, pending and banked fossils as they were.
			Game.Tap("PopupPrestigeDetails(Clone)/closeButton");
			Game.Wait(2);
			Assert.False(Game.Shows("PopupPrestigeDetails(Clone)"));
			Assert.Equal(money, Game.Data.curMoney);
			Assert.Equal(layer, Game.Data.activePlanetData.curLayerId);
			Assert.Equal(30, Game.Data.curPendingPrestigeFossils);
			Assert.Equal(0, Game.Data.curFossils);

			Game.Tap("prestigeButtonUiItem");
			Game.Wait(1);
			Game.Tap("PopupPrestigeDetails(Clone)/prestigeButton");
			Game.Wait(10);

			// A new ClickGame instance shows that the Big Bang reloaded the scene. It also turned
			// the 30 pending fossils into fossils and reset money, depth and his level.
			Assert.NotSame(game, Singleton<ClickGame>.Instance);
			Assert.Equal(0, Game.Data.curMoney);
			Assert.Equal(0, Game.Data.activePlanetData.curLayerId);
			Assert.Equal(30, Game.Data.curFossils);
			Assert.Equal(0, Game.Data.curPendingPrestigeFossils);
			Assert.Equal(1, Game.Data.GetHeroData(0).level);
			Assert.Equal(1, Game.Data.ReadStatInt(GameStatType.NUM_TIMES_PRESTIGED));
			Assert.Contains("fossilLabel: \"30\"", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
