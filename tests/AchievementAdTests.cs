/*
 * Drives the game end to end to check achievements and ad rewards. Each test starts a game past
 * its privacy popup, taps UI items by path, lets time pass with Game.Wait, then checks the printed
 * screen and the player's data. Screen checks match substrings or regexes in Game.Screen's text,
 * so a label is found by its path and its quoted text. Where real time must have passed, a test
 * moves a private timestamp back by reflection, then sends a pause and a resume so the game
 * handles it. Each test ends by asserting that the engine loop counted no exceptions.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class AchievementAdTests
	{
		/// <summary>
		/// Path prefix of an item in the ad rewards list; the tests add a child's name to reach its
		/// labels and buttons.
		/// </summary>
		const string AD_REWARDS = "adRewardsListPrefab(Clone)/contentContainer/listItemPrefab(Clone)/";

		// the game's active save, whose timestamps a test moves back as if that much real time had passed
		static GameSave Save
		{
			// Reads the private field by name; if no field has that name, GetField returns null
			// and this getter throws NullReferenceException.
			get { return (GameSave)typeof(PlayerDataManager).GetField("mActiveGameSave", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Data); }
		}

		[Fact]
		public void FirstAchievementShowsItsNotificationAndGivesItsReward()
		{
			Game.StartPastPrivacyPopup();
			Player player = ClickGame.Instance.player;
			// Read before the tap so the check below measures only the achievement's reward:
			// before + 0.05, compared to six decimal places.
			double before = player.moneyMultiplierAchievements;
			// A single tap is expected to complete the first damage achievement, raising its level
			// to 1.
			Game.Tap("dirtBlocksClickAreaUiItem");
			Game.Wait(1);
			string screen = Game.Screen();
			// The description is matched as a prefix, with no closing quote, so any text after it
			// still matches.
			Assert.Contains("NotificationAchievementComplete(Clone)/descriptionLabel: \"Damage dealt achievement", screen);
			Assert.Contains("NotificationAchievementComplete(Clone)/rewardLabel: \"Reward: +5% coins\"", screen);
			Assert.Equal(before + 0.05, player.moneyMultiplierAchievements, 6);
			Assert.Equal(1, Game.Data.GetAchievementData(1).level);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void WatchingAnAdFromTheAdRewardsListUnlocksItsReward()
		{
			Game.StartPastPrivacyPopup();
			// Set directly so the list's items show without a first ad having been watched.
			Game.Data.SetFlag(FlagType.SHOW_AD_REWARD_LIST_ITEMS);
			Game.Tap("tabs[5]");
			Game.Wait(1);
			Game.DismissTutorials();
			Assert.Contains(AD_REWARDS + "progressLabel: \"0/1\"", Game.Screen());
			Game.Tap(AD_REWARDS + "watchAdButtonUiItem");
			Game.Wait(1);
			// One ad moves the progress from 0/1 to 1/1 and unlocks the reward; claiming it adds
			// 0.1 to the all-diggers damage multiplier.
			Assert.Equal(1, Game.Data.ReadStat(GameStatType.ADS_WATCHED));
			Assert.Contains(AD_REWARDS + "progressLabel: \"1/1\"", Game.Screen());
			Assert.True(Game.Data.GetAdRewardData(1).unlocked);
			Player player = ClickGame.Instance.player;
			double before = player.damageMultiplierAdRewardsAllDiggers;
			Game.Tap(AD_REWARDS + "claimButtonUiItem");
			Game.Wait(1);
			Assert.True(Game.Data.GetAdRewardData(0).claimed);
			Assert.Equal(before + 0.1, player.damageMultiplierAdRewardsAllDiggers, 6);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void AdOfferComesAfterTheFirstOfferTimeAndItsAdGivesTheMultiplier()
		{
			Game.StartPastPrivacyPopup();
			// Marks the offer as made 10 seconds short of the first-offer delay, so the button is
			// due about 10 s later: not shown after 5 s, shown after 11.
			Save.timeSpecialAdRewardOffered = DateTime.UtcNow.AddSeconds(10 - Constants.SECONDS_BEFORE_FIRST_SPECIAL_AD_OFFER);
			// The pause and resume make the game handle the moved timestamp as it would on
			// returning from the background.
			EngineLoop.SendApplicationPause(true);
			EngineLoop.SendApplicationPause(false);
			Game.Wait(5);
			Assert.False(Game.Shows("buttonList/adOfferButton"));
			Game.Wait(6);
			Game.Tap("buttonList/adOfferButton");
			Game.Wait(1);
			Game.Tap("PopupSpecialAdOffer(Clone)/yesButton");
			Game.Wait(2);
			string screen = Game.Screen();
			Assert.Contains("adOfferMultiplierLabel: \"x2\"", screen);
			// Two seconds after the ad the remaining time must read 04:50 to 04:59.
			Assert.Matches("adOfferMultiplierTimeRemainingLabel: \"04:5[0-9]\"", screen);
			Player player = ClickGame.Instance.player;
			// The offer doubles either damage or money, so the larger of the two must be 2; the
			// icon to expect depends on which one rose.
			Assert.Equal(2, Math.Max(player.damageMultiplierAdOffers, player.moneyMultiplierAdOffers), 6);
			Assert.Contains("adOfferMultiplierIcon: sprite \"" + (player.damageMultiplierAdOffers > 1 ? "hud_ad_bonus_damage" : "hud_ad_bonus_coins") + "\"", screen);
			Assert.Equal(1, Game.Data.ReadStat(GameStatType.ADS_WATCHED));
			// the first ad watched shows the ad rewards list's items
			Game.Tap("tabs[5]");
			Game.Wait(1);
			Assert.True(Game.Shows(AD_REWARDS + "progressLabel"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void AwayCoinsAfterTwoMinutesInTheBackgroundAreDoubledByTheAd()
		{
			Game.StartPastPrivacyPopup();
			// Money for the digger upgrade tapped below, so a digger is working while the game is
			// away.
			Game.Data.AwardMoney(5);
			Game.Wait(1.5f);
			Game.DismissTutorials();
			Game.Tap("tabs[1]");
			Game.Wait(1);
			Game.DismissTutorials();
			Game.Tap("diggersListPrefab(Clone)/contentContainer/listItemPrefab(Clone)/upgradeButtonUiItem");
			Game.Wait(1);
			Game.DismissTutorials();
			EngineLoop.SendApplicationPause(true);
			// Moves the last recorded time back 121 seconds between pause and resume, just over
			// the two minutes the test's name gives.
			FieldInfo prev = typeof(PlayerDataManager).GetField("mPrevDateTime", BindingFlags.NonPublic | BindingFlags.Instance);
			prev.SetValue(Game.Data, ((DateTime)prev.GetValue(Game.Data)).AddSeconds(-121));
			EngineLoop.SendApplicationPause(false);
			Game.Wait(1);
			Game.DismissTutorials();
			double pending = Game.Data.pendingAwayCoins;
			Assert.True(pending > 0);
			Game.Tap("awardPendingCoinsButton");
			Game.Wait(1);
			// The popup shows the pending amount in the game's SpecialFormat notation.
			Assert.Contains("PopupAwayCoins(Clone)/numPendingCoinsLabel: \"" + pending.SpecialFormat() + "\"", Game.Screen());
			Game.Tap("PopupAwayCoins(Clone)/claimButton");
			Game.Wait(1);
			// Read after the first popup's claim; accepting the double offer must then add exactly
			// twice the pending coins and clear them.
			double before = Game.Data.curMoney;
			Game.Tap("PopupAwayCoinsDoubleWithAd(Clone)/yesButton");
			Game.Wait(5);
			Assert.Equal(before + 2 * pending, Game.Data.curMoney);
			Assert.Equal(0, Game.Data.pendingAwayCoins);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
