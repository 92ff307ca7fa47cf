/*
 * Plays a fresh game's first taps: digging the first layer and the stats it records, taps ignored
 * under the privacy popup, and the buy-quantity button's cycle.
 */
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class DigTests
	{
		const string DIRT = "dirtBlocksClickAreaUiItem";
		const string BUY_MULTIPLE = "currentBuyMultipleButton";

		[Fact]
		public void TenTapsDestroyTheFirstLayerAndCollectItsCoins()
		{
			Game.StartPastPrivacyPopup();
			DataPlanet planet = Game.Data.activePlanetData;
			int firstLayerId = planet.curLayerId;
			// A fresh save holds no coins, so every coin below comes from this digging.
			Assert.Equal(0, Game.Data.curMoney);

			Game.Tap(DIRT, 10);
			Game.Wait(3);

			Assert.True(planet.curLayerId > firstLayerId);
			Assert.True(Game.Data.curMoney > 0);
			// Nothing is spent, so the money held equals the money-earned stat.
			Assert.Equal(Game.Data.curMoney, Game.Data.ReadStat(GameStatType.MONEY_EARNED));
			Assert.Equal(10, Game.Data.ReadStatInt(GameStatType.TAPS));
			Assert.True(Game.Data.ReadStat(GameStatType.DAMAGE_DEALT) >= 50);
			Assert.Equal(planet.curLayerId - firstLayerId, Game.Data.ReadStatInt(GameStatType.TOTAL_GROUND_LAYERS_DESTROYED));
			Assert.Contains("moneyLabel: \"" + Game.Data.curMoney.SpecialFormat() + "\"", Game.Screen());
			// The label counts from 1: with one layer destroyed it reads "layer 2/".
			Assert.Contains("layer " + (planet.curLayerId - firstLayerId + 1) + "/", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void ATapWhileAPopupIsOpenDoesNotDig()
		{
			Game.Start();
			Game.Wait(1);
			// Game.Start leaves the privacy popup up, so the taps below land while it is open.
			Assert.True(Game.Shows("acceptButton"));

			Game.Tap(DIRT, 10);
			Game.Wait(3);

			Assert.Equal(0, Game.Data.ReadStat(GameStatType.TAPS));
			Assert.Equal(0, Game.Data.ReadStat(GameStatType.DAMAGE_DEALT));
			Assert.Equal(0, Game.Data.curMoney);
		}

		[Fact]
		public void BuyQuantityButtonCyclesToMaxAndBack()
		{
			Game.StartPastPrivacyPopup();
			Game.Tap(BUY_MULTIPLE);
			// The first tap goes from x1 to x10 and brings up a tutorial callout, which is closed
			// before the cycle goes on.
			Assert.Contains("buyMultipleButtonLabel: \"Buy x10\"", Game.Screen());
			Game.Tap("CalloutOneButtonTutorial(Clone)/buttonUiItem");
			Game.Wait(1);

			// From x10 the button steps through 25, 100 and Max, then wraps to 1.
			foreach (string label in new string[] { "Buy x25", "Buy x100", "Buy Max", "Buy x1" })
			{
				Game.Tap(BUY_MULTIPLE);
				Assert.Contains("buyMultipleButtonLabel: \"" + label + "\"", Game.Screen());
			}
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
