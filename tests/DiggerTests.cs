/*
 * Hires and levels the first digger through the diggers tab and its details popup, checking the
 * money charged, the levels, the labels and the damage that digs without taps. OpenDiggersTab
 * gives the money, opens the tab and sets buying to one level, closing tutorial callouts after
 * each step since they get in the way of taps.
 */
using System;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class DiggerTests
	{
		const string FIRST_DIGGER = "diggersListPrefab(Clone)/contentContainer/listItemPrefab(Clone)";
		const string BUY = FIRST_DIGGER + "/upgradeButtonUiItem";

		// a fresh game with this much money, the diggers tab open, buying one level at a time
		static void OpenDiggersTab(double money)
		{
			Game.StartPastPrivacyPopup(3);
			Game.Data.AwardMoney(money);
			Game.Wait(1);
			Game.DismissTutorials();
			Game.Tap("tabs[1]");
			Game.Wait(1);
			Game.DismissTutorials();
			SetBuyQuantity(ClickGame.BUY_QUANTITY_NORMAL);
		}

		static void SetBuyQuantity(int quantity)
		{
			// The button cycles through five quantities, so five taps reach any of them; the loop
			// stops as soon as the amount matches.
			for (int i = 0; i < 5 && ClickGame.Instance.buyQuantityAmount != quantity; i++)
			{
				Game.Tap("currentBuyMultipleButton");
				Game.DismissTutorials();
			}
		}

		static double DiggerDps { get { return Game.Player.dps; } }

		[Fact]
		public void HireThenTenLevelsDigWithoutTaps()
		{
			OpenDiggersTab(1000);
			Game.Tap(BUY);
			Game.DismissTutorials();
			// The hire takes its price, 5, from the 1000 given.
			Assert.Equal(995, Game.Data.curMoney);
			Assert.Equal(1, Game.Data.GetDiggerData(0).level);
			Assert.Contains(FIRST_DIGGER + "/levelLabel: \"Level 1\"", Game.Screen());
			Assert.Contains("dpsLabel: \"1 digger damage per second\"", Game.Screen());

			SetBuyQuantity(10);
			// Ten levels with one owned, price 5 and step 1.07, sum to 5 × (1.07 + 1.07² + … +
			// 1.07¹⁰); the test expects that sum, rounded, to be charged.
			double cost = Math.Round(Helpers.CalculateTotalLevelUpCost(10, 1, 5, 1.07));
			Game.Tap(BUY);
			Game.DismissTutorials();
			Assert.Equal(11, Game.Data.GetDiggerData(0).level);
			Assert.Equal(995 - cost, Game.Data.curMoney, 6);

			double money = Game.Data.curMoney;
			double layers = Game.Data.ReadStat(GameStatType.NORMAL_GROUND_LAYERS_DESTROYED);
			// With no taps for ten seconds, only the digger can destroy a layer and earn money.
			Game.Wait(10);
			Assert.True(Game.Data.ReadStat(GameStatType.NORMAL_GROUND_LAYERS_DESTROYED) > layers, "no layer destroyed");
			Assert.True(Game.Data.curMoney > money, "no money earned");
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void UpgradeFromTheDetailsPopupDoublesTheDiggersDamage()
		{
			OpenDiggersTab(1000);
			SetBuyQuantity(10);
			Game.Tap(BUY);
			Game.DismissTutorials();
			// From level 0 at quantity 10, one tap hires the digger and buys ten levels.
			Assert.Equal(10, Game.Data.GetDiggerData(0).level);
			double dps = DiggerDps;
			DefDiggerUpgrade upgrade = DefDataManager.Instance.GetDiggerDef(0).diggerUpgradeDefs[0];

			Game.Tap(FIRST_DIGGER + "/uiItem");
			Game.Wait(1);
			Assert.True(Game.Shows("PopupDiggerDetails(Clone)"));
			double money = Game.Data.curMoney;
			Game.Tap("PopupDiggerDetails(Clone)/scrollingList/contentContainer/listItemPrefab(Clone)/purchaseButtonUiItem");
			Assert.True(upgrade.diggerUpgradeData.isPurchased);
			Assert.Equal(money - upgrade.cost, Game.Data.curMoney, 6);
			// effectAmount is a percentage: 100 gives dps × 2.
			Assert.Equal(dps * (1 + upgrade.effectAmount / 100), DiggerDps, 6);
			Assert.DoesNotContain("costLabel: \"0\"", Game.Screen());

			Game.Tap("PopupDiggerDetails(Clone)/closeButton");
			Game.Wait(1);
			Assert.False(Game.Shows("PopupDiggerDetails(Clone)"));
			// opened again, it shows the digger's figure again
			Game.Tap(FIRST_DIGGER + "/uiItem");
			Game.Wait(1);
			Assert.True(Game.Shows("PopupDiggerDetails(Clone)/diggers[0]"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void BuyTappedWithoutEnoughMoneyBuysNothing()
		{
			OpenDiggersTab(5);
			// The "!" on the tab shows that the 5 held can buy something there.
			Assert.Contains("tabs[1]/notifierGameObject/notifierValueLabel: \"!\"", Game.Screen());
			Game.Tap(BUY);
			Game.DismissTutorials();
			// The 5 pays for the hire, leaving 0, and the tab's "!" goes away.
			Assert.Equal(1, Game.Data.GetDiggerData(0).level);
			Assert.DoesNotMatch("tabs\\[1\\]/.*: \"!\"", Game.Screen());
			// The next level costs 5 × 1.07 = 5.35, more than 4, so this tap changes neither level
			// nor money.
			Game.Data.AwardMoney(4);
			Game.Tap(BUY);
			Assert.Equal(1, Game.Data.GetDiggerData(0).level);
			Assert.Equal(4, Game.Data.curMoney);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
