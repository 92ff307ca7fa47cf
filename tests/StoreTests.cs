/*
 * Tests diamond-store purchases, diamond boosts and a free-diamond reward. OpenStore starts a run
 * past the privacy popup, grants the given diamonds, dismisses a tutorial callout and opens the
 * store; every test begins there. Paid purchases fail by default, and only succeed while the
 * static UnityPurchasing.testPurchasesSucceed is set. Costs are checked through the diamond counts
 * before and after each action.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace TapTapDig.Tests
{
	// The diamond store: opened from the HUD's diamond shop button, which shows once the player has 5 diamonds
	public class StoreTests
	{
		const string LIST = "PopupDiamondStore(Clone)/scrollingList/contentContainer/";
		const string DESTROY_LAYER_BOOST = LIST + "diamondBoostListItemPrefab(Clone)/purchaseButtonUiItem#2";

		static void OpenStore(int diamonds)
		{
			Game.StartPastPrivacyPopup(3);
			Game.Data.AwardDiamonds(diamonds);
			Game.Wait(1);
			// The tutorial callout is dismissed first so that the shop button can be tapped.
			Game.Tap("CalloutOneButtonTutorial(Clone)/buttonUiItem");
			Game.Tap("diamondShopButton");
			Game.Wait(1);
			Assert.True(Game.Shows("PopupDiamondStore(Clone)"), "the diamond store did not open");
		}

		[Fact]
		public void DiamondPackPurchaseFailsUnpaid()
		{
			OpenStore(5);
			Assert.Contains(LIST + "listItemPrefab(Clone)/nameLabel: \"100 Diamonds\"", Game.Screen());
			Game.Tap(LIST + "listItemPrefab(Clone)/purchaseButtonUiItem");
			Game.Wait(1);
			Assert.Contains("DialogMessageOneButton(Clone)/messageLabel: \"" + L.Get("PurchaseFailedPaymentDeclined") + "\"", Game.Screen());
			// A declined payment must leave the 5 diamonds untouched, both while the dialog shows
			// and after it closes.
			Assert.Equal(5, Game.Data.curDiamonds);
			Game.Tap("DialogMessageOneButton(Clone)/okayButton");
			Game.Wait(1);
			Assert.False(Game.Shows("DialogMessageOneButton(Clone)"));
			Assert.Equal(5, Game.Data.curDiamonds);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void DiamondBoostSpendsDiamondsAndDestroysTheLayer()
		{
			OpenStore(30);
			Game.Tap(DESTROY_LAYER_BOOST);
			Game.Wait(1);
			// The boost costs 25, so the 30 granted diamonds leave 5 after confirming.
			Assert.Contains("DialogYesNoCurrency(Clone)/currencyAmountLabel: \"25\"", Game.Screen());
			Game.Tap("DialogYesNoCurrency(Clone)/yesButton");
			Game.Wait(5);
			Assert.Equal(5, Game.Data.curDiamonds);
			Assert.True(Game.Data.curMoney > 0, "the destroyed layer gave no money");
			Assert.False(Game.Shows("PopupDiamondStore(Clone)"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void DiamondBoostWithTooFewDiamondsTakesNoTap()
		{
			// 10 diamonds are below the 25 cost, so no confirmation opens, nothing is spent and no
			// layer pays out.
			OpenStore(10);
			Game.Tap(DESTROY_LAYER_BOOST);
			Game.Wait(1);
			Assert.False(Game.Shows("DialogYesNoCurrency(Clone)"));
			Assert.Equal(10, Game.Data.curDiamonds);
			Assert.Equal(0, Game.Data.curMoney);
		}

		[Fact]
		public void PaidTurboTapperPackAppliesItsBonus()
		{
			OpenStore(5);
			double clickDamage = ClickGame.Instance.player.clickDamage;
			double multiplier = ClickGame.Instance.player.ReadStat(PlayerStatType.DamageMultiplierTurboTapperPack);
			// The flag is static and outlives this test; the finally resets it even if a tap
			// throws, so later tests still see failing purchases.
			UnityPurchasing.testPurchasesSucceed = true;
			try
			{
				Game.Tap(LIST + "buyTurboTapperPackListItemPrefab(Clone)/buyButtonUiItem");
				Game.Wait(2);
			}
			finally
			{
				UnityPurchasing.testPurchasesSucceed = false;
			}
			Assert.True(Game.Data.turboTapperPackPurchased);
			// The pack raises its multiplier stat by exactly 1.
			Assert.Equal(multiplier + 1, ClickGame.Instance.player.ReadStat(PlayerStatType.DamageMultiplierTurboTapperPack));
			Assert.True(ClickGame.Instance.player.clickDamage > clickDamage, "the pack's damage bonus was not applied");
			Assert.False(Game.Shows("PopupDiamondStore(Clone)"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void TwitterGivesItsDiamondsOnce()
		{
			OpenStore(5);
			Assert.Contains("[OpenURL] http://twitter.com/", Game.Printed(() => Game.Tap(LIST + "freeDiamondsListItemPrefab(Clone)/actionButtonUiItem")));
			// back from the browser
			EngineLoop.SendApplicationPause(true);
			EngineLoop.SendApplicationPause(false);
			Game.Wait(3);
			// 5 from OpenStore plus the 10 the reward gives.
			Assert.Equal(15, Game.Data.curDiamonds);
			Game.Tap("diamondShopButton");
			Game.Wait(1);
			// After paying out once, the offer is gone from the reopened store.
			Assert.DoesNotContain("Twitter", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
