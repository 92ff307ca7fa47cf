/*
 * Tests first-run tutorials, HUD tooltips and events tied to dig progress. Tests that need a later
 * layer write curLayerId into the active planet data and then call Restart, which saves and starts
 * a new run from that save. Loops poll for things that appear after a delay or after several taps,
 * with a cap, so that a missing event fails the assertion that follows instead of hanging the
 * test.
 */
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class TutorialTests
	{
		const string DIRT = "dirtBlocksClickAreaUiItem";
		const string TUTORIAL_OK = "CalloutOneButtonTutorial(Clone)/buttonUiItem";
		const string COMIC_SHIELD = "PopupDarknessOverlay(Clone)";

		// the next start runs on what the save holds (layers dug, tutorials viewed...)
		static void Restart()
		{
			// Saves first so that direct edits to Game.Data reach the next run.
			Game.Data.SaveData();
			Game.Start(keepSave: true);
			Game.Wait(1);
		}

		[Fact]
		public void PrivacyPopupShowsFirstAndAcceptingItIsSaved()
		{
			Game.Start();
			Game.Wait(1);
			Assert.True(Game.Shows("PopupPrivacyConfirmation(Clone)/acceptButton"));
			// The manager checked here is not created until the privacy popup is accepted.
			Assert.False(AppsFlyerManager.exists);

			Game.Tap("acceptButton");

			Assert.False(Game.Shows("acceptButton"));
			Assert.True(Game.Data.FlagIsSet(FlagType.PRIVACY_POLICY_ACCEPTED));
			Assert.True(AppsFlyerManager.exists);
			// no pause nor quit: the accept itself saved
			Game.Start(keepSave: true);
			Game.Wait(1);
			Assert.False(Game.Shows("acceptButton"));
			Assert.True(AppsFlyerManager.exists);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void LevelUpHeroTutorialIsMarkedViewedAndUnlockSkillsFollowsAtLevelFour()
		{
			Game.StartPastPrivacyPopup();
			// 5 money is enough to bring up the level-up tutorial.
			Game.Data.AwardMoney(5);
			Game.Wait(1);
			Assert.Contains("CalloutOneButtonTutorial(Clone)/label: \"Level up the Prospector to tap harder.\"", Game.Screen());

			Game.Tap(TUTORIAL_OK);

			Assert.False(Game.Shows(TUTORIAL_OK));
			Assert.True(Game.Data.TutorialHasBeenViewed(TutorialType.LEVEL_UP_HERO));
			Assert.False(Game.Data.TutorialHasBeenViewed(TutorialType.UNLOCK_SKILLS));
			Game.Data.AwardMoney(1000);
			// Two upgrades bring no callout; the third, reaching level four, brings the skills
			// tutorial.
			Game.Tap("upgradeButtonUiItem", 2);
			Assert.False(Game.Shows(TUTORIAL_OK));
			Game.Tap("upgradeButtonUiItem");
			Assert.Contains("CalloutOneButtonTutorial(Clone)/label: \"Unlock the Prospector's skills.\"", Game.Screen());
			Game.Tap(TUTORIAL_OK);
			Assert.True(Game.Data.TutorialHasBeenViewed(TutorialType.UNLOCK_SKILLS));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void HudInfoIconShowsItsTooltipUntilTappedOutside()
		{
			Game.StartPastPrivacyPopup();
			Game.Tap("clickDamageUiItem");
			// A new run's tap damage is 25.
			Assert.Contains("CalloutSimpleText(Clone)/label: \"Tap damage: 25\"", Game.Screen());
			// The click shield covers the area outside the tooltip, so tapping it closes the
			// tooltip.
			Game.Tap("CalloutClickShield(Clone)");
			Game.Wait(0.1f);
			Assert.False(Game.Shows("CalloutSimpleText(Clone)"));
			Game.Tap("coinsUiItem");
			Assert.True(Game.Shows("CalloutSimpleText(Clone)"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void EarthwormPastTheTenthLayerCanBeTappedForDiamonds()
		{
			Game.StartPastPrivacyPopup();
			// Layer 10 puts the dig past the tenth layer, where earthworms appear.
			Game.Data.activePlanetData.curLayerId = 10;
			Restart();
			// the manager's Start sets 20 to 30 s before the first one
			for (int i = 0; i < 32 && !Game.Shows("earthwormPrefab(Clone)/uiItem"); i++) Game.Wait(1);

			Game.Tap("earthwormPrefab(Clone)/uiItem");
			Game.Wait(3);

			Assert.Equal(1, Game.Data.ReadStatInt(GameStatType.EARTHWORMS_CLICKED));
			// the first earthworms (its tutorial, with the finger) always drop diamonds
			Assert.True(Game.Data.curDiamonds > 0);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void CoreSampleOpensTheComicAndThenItsTutorial()
		{
			Game.StartPastPrivacyPopup();
			// Starts 30 layers before the planet's last layer, close enough to reach the core
			// sample with the taps below.
			Game.Data.activePlanetData.curLayerId = ClickGame.Instance.planetTimeline.numLayers - 30;
			Restart();
			Game.Data.AwardMoney(1e9);
			// buy the Prospector's max levels (Buy x1 -> x10 -> x25 -> x100 -> Max), past the tutorials on the way
			for (int i = 0; i < 4; i++)
			{
				Game.DismissTutorials();
				Game.Tap("currentBuyMultipleButton");
			}
			Game.DismissTutorials();
			Game.Tap("upgradeButtonUiItem");
			Game.DismissTutorials();

			// Up to 20 taps, stopping as soon as the comic opens.
			for (int i = 0; i < 20 && !Game.Shows("PopupCoreSampleComic(Clone)"); i++) Game.Tap(DIRT);
			Assert.True(Game.Shows("PopupCoreSampleComic(Clone)"));
			Game.Wait(1);
			// A tap within the first second does not close the comic; after 6 more seconds the
			// same tap closes it.
			Game.Tap(COMIC_SHIELD);
			Assert.True(Game.Shows("PopupCoreSampleComic(Clone)"));
			Game.Wait(6);
			Game.Tap(COMIC_SHIELD);
			Game.Wait(0.1f);
			Assert.False(Game.Shows("PopupCoreSampleComic(Clone)"));

			Assert.Equal(1, Game.Data.curCoreSamples);
			Assert.Contains("coreSamplesParentGameObject/coreSamplesLabel: \"1\"", Game.Screen());
			// The hp label is gone once the core sample is taken.
			Assert.DoesNotContain("hpLabel", Game.Screen());
			// The core-sample tutorial follows 6 seconds after the comic closes.
			Game.Wait(6);
			Assert.Contains("CalloutOneButtonTutorial(Clone)/label: \"Core samples boost", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
