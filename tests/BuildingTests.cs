/*
 * Checks building construction end to end: a game starts with diamonds, the buildings tab opens,
 * and the workshop is built through its level-up button and the currency dialog. Tests then let
 * the build time pass at a raised time scale, finish the build with an ad, try a second build at
 * once, or restart with the save kept. They check diamonds, the building's data, its bonus and the
 * screen. Time.timeScale is set back to 1 after each fast wait.
 */
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	// Buildings (the third bottom list): built for diamonds, finished after their build time, or sooner for an ad
	public class BuildingTests
	{
		/// <summary>
		/// Picks the list item through the "#1" suffix of a tap path; its data is read with
		/// GetBuildingData(0).
		/// </summary>
		const int WORKSHOP = 1;

		[Fact]
		public void BuildingShowsTimeRemainingAndAppliesItsBonusWhenBuilt()
		{
			OpenBuildings(100);
			Assert.DoesNotMatch("tabs\\[2\\]/.*: \"!\"", Game.Screen());
			double multiplier = Game.Player.ReadStat(PlayerStatType.DamageMultiplierBuildingsAllDiggers);
			Build(WORKSHOP);
			Assert.True(Game.Data.GetBuildingData(0).isBeingBuilt);
			// The build costs 10 diamonds here: 100 - 10 = 90.
			Assert.Equal(90, Game.Data.curDiamonds);
			// The time left is matched by its start only, since it keeps counting down.
			Assert.Contains("timeRemainingProgressBarSimple: \"0:00:59:5", Game.Screen());

			Time.timeScale = 50f; // one hour of game time in 72 s
			// 80 s of waiting leaves a margin over the 72 s the hour takes.
			Game.Wait(80);
			Time.timeScale = 1f;
			Assert.False(Game.Data.GetBuildingData(0).isBeingBuilt);
			Assert.Equal(1, Game.Data.GetBuildingData(0).level);
			Assert.Equal(multiplier + 0.1, Game.Player.ReadStat(PlayerStatType.DamageMultiplierBuildingsAllDiggers), 6);
			Assert.DoesNotContain("timeRemainingProgressBarSimple", Game.Screen());

			Game.Tap("dpsUiItem");
			// The damage tooltip shows the new multiplier 1.1 in place of [amount]; TrimEnd drops
			// the localized text's trailing whitespace.
			Assert.Contains(L.Get("HudTooltipDamageBuildingsAllDiggers").Replace("[amount]", "1.1").TrimEnd(), Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void WatchingTheAdFinishesTheBuildingAndWaitsBeforeTheNextOffer()
		{
			OpenBuildings(100);
			Build(WORKSHOP);
			// The ad offer of the building being built; accepting it completes the build at once.
			Game.Tap("listItemPrefab(Clone)/watchAdButtonUiItem#" + WORKSHOP);
			Game.Tap("PopupDecreaseBuildingBuildTimeWithAd(Clone)/yesButton");
			Game.Wait(2);
			Assert.Equal(1, Game.Data.GetBuildingData(0).level);
			Assert.False(Game.Data.GetBuildingData(0).isBeingBuilt);

			// the next building's ad offer is off until its interval has passed
			Game.DismissTutorials();
			Build(WORKSHOP);
			Game.Tap("listItemPrefab(Clone)/watchAdButtonUiItem#" + WORKSHOP);
			Assert.False(Game.Shows("PopupDecreaseBuildingBuildTimeWithAd(Clone)"));
			Assert.True(Game.Data.GetBuildingData(0).isBeingBuilt);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void OnlyOneBuildingIsBuiltAtATime()
		{
			OpenBuildings(100);
			Build(WORKSHOP);
			// Levelling a second item while the workshop builds brings a one-button message and
			// spends nothing, so the diamonds stay at 90.
			Game.Tap("listItemPrefab(Clone)/levelUpButtonUiItem#2");
			Assert.True(Game.Shows("DialogMessageOneButton(Clone)"));
			Assert.False(Game.Data.GetBuildingData(1).isBeingBuilt);
			Assert.Equal(90, Game.Data.curDiamonds);
		}

		[Fact]
		public void BuildTimeCarriesOverARestart()
		{
			OpenBuildings(100);
			Build(WORKSHOP);
			// Restarts with the save kept; the build must still be running, and the fast wait
			// finishes it.
			Game.Start(keepSave: true);
			Assert.True(Game.Data.GetBuildingData(0).isBeingBuilt);
			Time.timeScale = 50f;
			Game.Wait(80);
			Time.timeScale = 1f;
			Assert.Equal(1, Game.Data.GetBuildingData(0).level);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		static void OpenBuildings(int diamonds)
		{
			Game.StartPastPrivacyPopup(3);
			Game.Data.AwardDiamonds(diamonds);
			Game.Wait(1);
			Game.DismissTutorials();
			Game.Tap("tabs[2]");
			Game.Wait(1);
			Game.DismissTutorials();
		}

		static void Build(int item)
		{
			Game.Tap("listItemPrefab(Clone)/levelUpButtonUiItem#" + item);
			Game.Tap("DialogYesNoCurrency(Clone)/yesButton");
			Game.Wait(2);
			Game.DismissTutorials();
		}
	}
}
