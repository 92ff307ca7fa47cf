/*
 * Checks the artifact store and list end to end. Each test opens the store as a player who has
 * prestiged once, holding a set number of fossils, then buys, rerolls or levels artifacts through
 * taps and confirm dialogs. It checks fossils, unlock state, the artifact's player stat and the
 * list's labels. Offered reads which artifacts the store shows from each one's store order, so a
 * test can name the artifact behind a slot it tapped.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	// Artifacts (the fourth bottom list): bought with fossils in PopupBuyArtifacts, listed, levelled with fossils
	public class ArtifactTests
	{
		/// <summary>
		/// Path prefix of the store popup's children.
		/// </summary>
		const string POPUP = "PopupBuyArtifacts(Clone)/";

		[Fact]
		public void ArtifactBoughtWithFossilsIsListedAndApplies()
		{
			OpenStore(10);
			// No "!" badge on the artifacts tab; the brackets of tabs[3] are escaped in the
			// pattern.
			Assert.DoesNotMatch("tabs\\[3\\]/.*: \"!\"", Game.Screen());
			// Selects the second slot; Offered()[1] is the artifact it holds, and its stat is read
			// before the buy so the rise can be checked.
			Game.Tap(POPUP + "buyArtifactItemsList[1]/uiItem");
			DefArtifact artifact = Offered()[1];
			double stat = Game.Player.ReadStat(artifact.playerStatTypeDefId);
			Assert.Contains("buyArtifactSelectedItem/nameLabel: \"" + artifact.name + "\"", Game.Screen());

			Game.Tap(POPUP + "buyButton");
			Game.Tap("DialogYesNoCurrency(Clone)/yesButton");
			Game.Wait(1);
			Assert.True(artifact.artifactData.unlocked);
			Assert.Equal(7, Game.Data.curFossils); // the first artifact costs 3
			Assert.True(Game.Player.ReadStat(artifact.playerStatTypeDefId) > stat);
			Assert.Contains("listItemPrefab(Clone)/nameLabel: \"" + artifact.name + "\"", Game.Screen());
			Assert.Contains("listItemPrefab(Clone)/levelLabel: \"Level 1\"", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void TooFewFossilsBuyNothing()
		{
			// Two fossils are under the first artifact's cost of 3, so buy opens no confirm dialog
			// and nothing is spent or unlocked.
			OpenStore(2);
			Game.Tap(POPUP + "buyButton");
			Assert.False(Game.Shows("DialogYesNoCurrency(Clone)"));
			Game.Tap(POPUP + "closeButton");
			Game.Wait(1);
			Assert.Equal(2, Game.Data.curFossils);
			foreach (DefArtifact artifact in Singleton<DefDataManager>.Instance.GetArtifactDefs()) Assert.False(artifact.artifactData.unlocked);
			Assert.False(Game.Shows("listItemPrefab(Clone)/nameLabel"));
		}

		[Fact]
		public void AdRerollOffersNewArtifacts()
		{
			OpenStore(10);
			List<DefArtifact> before = Offered();
			Game.Tap(POPUP + "rerollFreeWithAdButton");
			Game.Tap("DialogYesNoWatchAd(Clone)/yesButton");
			Game.Wait(1);
			List<DefArtifact> after = Offered();
			Assert.Equal(3, after.Count);
			// None of the three new offers repeats one offered before the reroll.
			foreach (DefArtifact artifact in after) Assert.DoesNotContain(artifact, before);
			Assert.Contains("buyArtifactSelectedItem/nameLabel: \"" + after[0].name + "\"", Game.Screen());

			// the free reroll waits its interval before it is offered again
			Game.Tap(POPUP + "rerollFreeWithAdButton");
			// A second tap straight away must not open the ad dialog.
			Assert.False(Game.Shows("DialogYesNoWatchAd(Clone)"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void LevellingAnArtifactCostsFossilsAndRaisesItsEffect()
		{
			OpenStore(10);
			// With no slot tapped, buy takes the first offered artifact, the one the store
			// selects.
			DefArtifact artifact = Offered()[0];
			Game.Tap(POPUP + "buyButton");
			Game.Tap("DialogYesNoCurrency(Clone)/yesButton");
			Game.Wait(1);
			// Clears tutorials or a yes/no dialog left by the purchase before the list is tapped.
			Dismiss();
			double stat = Game.Player.ReadStat(artifact.playerStatTypeDefId);
			Game.Tap("listItemPrefab(Clone)/levelUpButtonUiItem");
			Assert.Equal(2, artifact.artifactData.level);
			// After the first buy 10 - 3 = 7 fossils remain, and level 2 takes
			// FossilCostForLevel(2) of them.
			Assert.Equal(7 - artifact.FossilCostForLevel(2), Game.Data.curFossils);
			Assert.True(Game.Player.ReadStat(artifact.playerStatTypeDefId) > stat);
			Assert.Contains("listItemPrefab(Clone)/levelLabel: \"Level 2\"", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		// the artifacts the store offers, in its order
		static List<DefArtifact> Offered()
		{
			List<DefArtifact> offered = new List<DefArtifact>();
			foreach (DefArtifact artifact in Singleton<DefDataManager>.Instance.GetArtifactDefs())
				if (artifact.artifactData.artifactStoreOrder != -1) offered.Add(artifact);
			offered.Sort((a, b) => a.artifactData.artifactStoreOrder.CompareTo(b.artifactData.artifactStoreOrder));
			return offered;
		}

		// a player who has prestiged once (the store opens after the first big bang), with these fossils
		static void OpenStore(double fossils)
		{
			Game.StartPastPrivacyPopup(3);
			// The prestige count is raised directly so the store opens without playing to a big
			// bang.
			Game.Data.ModifyStat(GameStatType.NUM_TIMES_PRESTIGED, 1);
			Game.Data.AwardFossils(fossils);
			Game.Wait(1);
			Dismiss();
			Game.Tap("tabs[3]");
			Game.Wait(1);
			Dismiss();
			Game.Tap("buyArtifactsButton");
			Game.Wait(1);
		}

		static void Dismiss()
		{
			Game.DismissTutorials();
			// A yes/no dialog may or may not be up; tapping "no" only when it shows lets the
			// helper run at any point.
			if (Game.Shows("DialogYesNo(Clone)/noButton")) Game.Tap("DialogYesNo(Clone)/noButton");
		}
	}
}
