/*
 * Checks the first screens of a run and that a second run resumes from its save. A fresh start
 * shows the HUD with zero money and diamonds, and StartPastPrivacyPopup skips the privacy popup so
 * the other tests begin in play.
 */
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartReachesClickGameWithTheHud()
		{
			Game.Start();
			Game.Wait(1);
			string screen = Game.Screen();
			Assert.Contains("gameVersionLabel: \"v1.6.5\"", screen);
			Assert.Contains("moneyLabel: \"0\"", screen);
			Assert.Contains("diamondLabel: \"0\"", screen);
			Assert.Contains("dirtBlocksClickAreaUiItem [tap]", screen);
			Assert.Contains("bottomLists/tabs[5] [tap]", screen);
			// There are no core samples yet, so that part of the HUD stays hidden.
			Assert.DoesNotContain("coreSample", screen);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void TabNotifierShowsWhenTheFirstDiggerIsAffordable()
		{
			Game.StartPastPrivacyPopup();
			Assert.False(Game.Shows("tabs[1]/notifierGameObject"));
			Game.Data.AwardMoney(1e6);
			// The notifier is checked only after a short wait, not straight after the award.
			Game.Wait(1.5f);
			Assert.True(Game.Shows("tabs[1]/notifierGameObject"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void SecondStartLoadsTheSavedGame()
		{
			Game.StartPastPrivacyPopup();
			Game.Data.AwardMoney(1234);
			// the player leaves the app (it saves on pause); the next start is a new run
			EngineLoop.SendApplicationPause(true);
			Game.Start(keepSave: true);
			Assert.Equal(1234, Game.Data.curMoney);
			// The saved privacy acceptance carries over, so the popup does not return.
			Assert.False(Game.Shows("acceptButton"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
