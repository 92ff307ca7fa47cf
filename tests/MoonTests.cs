/*
 * Drives bosses, planet progress, the trip to the Moon and the lunar store by tapping named items.
 * The local Tap closes tutorial callouts first and waits a second after, so most steps are
 * dismiss, tap, wait. StartOnEarth gets past the privacy popup, StartWithBosses sets the boss flag
 * and reloads the scene, and BuyTapDamage buys enough tap damage that each tap destroys a layer.
 */
using System;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	// Bosses, planet progress, the Moon and the lunar store
	public class MoonTests
	{
		/// <summary>
		/// Prefix of the first lunar store item; element names are appended to it.
		/// </summary>
		const string LUNAR_ITEM = "PopupLunarStore(Clone)/scrollingList/contentContainer/listItemPrefab(Clone)/";

		[Fact]
		public void BossIsBeatenAndItsRewardsGiveDiamondsAndTheBonus()
		{
			StartWithBosses();
			Tap("bossesButton");
			Assert.Contains("PopupBosses(Clone)/bossNameLabel: \"Rock Golem\"", Game.Screen());
			// No claim button while the fight is still on.
			Assert.False(Game.Shows("claimRewardsButton"));
			double bonusBefore = Game.Player.ReadStat(PlayerStatType.DamageMultiplierBosses);

			// The 1001 rubies given here are gone by the end, and the result reads as a win.
			Game.Data.AwardRubies(1001);
			Game.Wait(1);
			Tap("claimRewardsButton");
			Assert.Contains("resultsLabel: \"You won!\"", Game.Screen());
			Tap("claimButton");
			Game.Wait(5);

			// A first win pays 50 diamonds, adds 0.1 to the boss damage multiplier and makes boss
			// def 1 the active one.
			Assert.Equal(50, Game.Data.curDiamonds);
			Assert.Equal(bonusBefore + 0.1, Game.Player.ReadStat(PlayerStatType.DamageMultiplierBosses), 6);
			Assert.Equal(1, Game.Data.GetBossData(0).numTimesCompleted);
			Assert.Equal(1, Game.Data.ReadStat(GameStatType.BOSSES_DEFEATED), 6);
			Assert.Equal(1, Singleton<ClickGame>.Instance.bossManager.activeBossDef.defId);
			Assert.Equal(0, Game.Data.curRubies);
			Assert.False(Game.Shows("PopupBosses(Clone)"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void BossLostWhenTimeRunsOutGivesCoinsNoBonusAndRestarts()
		{
			StartWithBosses();
			Tap("bossesButton");
			double bonusBefore = Game.Player.ReadStat(PlayerStatType.DamageMultiplierBosses);
			// One second left, then two seconds of play, so the timer runs out.
			Game.Data.GetBossData(0).timeRemainingS = 1;
			Game.Wait(2);
			Tap("claimRewardsButton");
			Assert.Contains("resultsLabel: \"You lost\"", Game.Screen());
			Assert.True(Game.Shows("DialogClaimBossRewards(Clone)/coinsGameObject/coinsRewardLabel"));
			Tap("claimButton");
			Game.Wait(5);

			Assert.Equal(0, Game.Data.curDiamonds);
			Assert.True(Game.Data.curMoney > 0);
			Assert.Equal(bonusBefore, Game.Player.ReadStat(PlayerStatType.DamageMultiplierBosses), 6);
			Assert.Equal(0, Game.Data.GetBossData(0).numTimesCompleted);
			// A loss keeps boss 0 active with no completions and resets its timer to more than an
			// hour.
			Assert.Equal(0, Singleton<ClickGame>.Instance.bossManager.activeBossDef.defId);
			Assert.True(Game.Data.GetBossData(0).timeRemainingS > 3600);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void PlanetProgressShowsRegionAndDepthAndRegionTwoUnlocksTheMoon()
		{
			StartOnEarth();
			Tap("planetProgressButton");
			// Before region 1 is done the travel button is locked, and tapping it leaves the
			// player on planet 0.
			Assert.Contains("travelToPlanetButtonLabel: \"Complete region 1 to unlock\"", Game.Screen());
			Tap("buttonTravelToPlanetUiItem");
			Game.Wait(3);
			Assert.Equal(0, Game.Data.activePlanetDef.defId);
			Tap("closeButton");

			BuyTapDamage();
			// Each tap destroys a layer after BuyTapDamage, so this loop reaches layer 80, which
			// the asserts expect to be region 2 with the Moon unlocked.
			while (Singleton<ClickGame>.Instance.curLayerId < 80) { Tap("dirtBlocksClickAreaUiItem"); Game.Wait(0.2f); }
			Assert.True(Game.Data.GetPlanetData(1).isUnlocked);
			Assert.True(Game.Data.activePlanetData.furthestPercentComplete > 0);
			Assert.Contains("planetProgressLabel: \"Region 2,", Game.Screen());

			Tap("planetProgressButton");
			ClickGame game = Singleton<ClickGame>.Instance;
			// Depth is the layer id times meters per block row, rounded to whole meters.
			int meters = Mathf.RoundToInt(game.curLayerId * game.planetTimeline.metersPerBlockRow);
			string screen = Game.Screen();
			Assert.Contains("progressIndicatorLabel: \"Depth: " + Helpers.GetFormattedDepth(meters) + "\"", screen);
			Assert.Contains("travelToPlanetButtonLabel: \"Travel to Moon\"", screen);
			// the tunnel overlay is clipped to the share of the diggable layers dug
			float percent = (float)game.curLayerId / game.planetTimeline.numDiggableLayers;
			PopupPlanetProgress popup = TapTapDig.Host.Commands.Find("PopupPlanetProgress(Clone)").GetComponent<PopupPlanetProgress>();
			Assert.Equal(1f - percent, popup.tunnelOverlaySprite.clipTopRight.y, 4);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		// the shipped def data's Earth: digging its obsidian layers passes the pending fossils that show the Big Bang
		[Fact]
		public void EarthsObsidianLayersGiveThePendingFossilsForTheBigBang()
		{
			Game.Start();
			// Built straight from planet def 0 without playing, so the loop covers every layer of
			// the timeline.
			PlanetTimeline earth = new PlanetTimeline(Singleton<DefDataManager>.Instance.GetPlanetDef(0));
			PlanetLayerInfo info = new PlanetLayerInfo();
			double fossils = 0;
			for (int i = 0; i < earth.numLayers; i++)
			{
				earth.GetLayerInfo(i, ref info);
				if (info.isObsidian) fossils += info.fossils;
			}
			Assert.True(fossils > Constants.PENDING_FOSSILS_NEEDED_FOR_BIG_BANG_LIST_ITEM_TUTORIAL, fossils + " fossils");
		}

		[Fact]
		public void MoonReloadsTheSceneAndItsLayersDropMoonstones()
		{
			StartOnEarth();
			// Unlocking the Moon directly skips digging through Earth's first two regions.
			Game.Data.GetPlanetData(1).isUnlocked = true;
			TravelToMoon();
			Assert.Equal(1, Game.Data.activePlanetDef.defId);
			Assert.Matches("dirtTypeNameLabel: \"(Moon Dust|Regolith|Moon Rock)\"", Game.Screen());
			// The store button stays hidden until its flag is set.
			Assert.False(Game.Shows("lunarStoreButton"));

			// the drop period has nearly run without a drop: the chance is at its highest
			Game.Data.GetMoonstoneDropData().timeStarted = DateTime.UtcNow.AddSeconds(-290);
			BuyTapDamage();
			// Up to 60 taps, half a second apart, stopping at the first moonstone; the wait after
			// lets the flag and the button follow.
			for (int i = 0; i < 60 && Game.Data.curMoonstones == 0; i++) { Tap("dirtBlocksClickAreaUiItem"); Game.Wait(0.5f); }
			Game.Wait(3);
			Assert.True(Game.Data.curMoonstones > 0);
			Assert.True(Game.Data.FlagIsSet(FlagType.SHOW_LUNAR_STORE));
			Assert.True(Game.Shows("lunarStoreButton"));
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void LunarUpgradeBoughtWithMoonstonesRaisesItsStatAndIsRefusedWithoutEnough()
		{
			StartOnEarth();
			Game.Data.GetPlanetData(1).isUnlocked = true;
			Game.Data.SetFlag(FlagType.SHOW_LUNAR_STORE);
			TravelToMoon();
			// One moonstone pays for the first level exactly.
			Game.Data.AwardMoonstones(1);
			double statBefore = Game.Player.ReadStat(PlayerStatType.ObsidianLayerHpReduction);
			Tap("lunarStoreButton");
			Assert.Contains(LUNAR_ITEM + "nameLabel: \"Soft Obsidian\"", Game.Screen());

			Tap(LUNAR_ITEM + "levelUpButtonUiItem");
			DataLunarUpgrade data = Game.Data.GetLunarUpgradeData(0);
			Assert.Equal(1, data.level);
			// Soft Obsidian's first level adds 5 to obsidian layer HP reduction, and the store
			// counts 1 of 40 upgrades bought.
			Assert.Equal(statBefore + 5, Game.Player.ReadStat(PlayerStatType.ObsidianLayerHpReduction), 6);
			Assert.Equal(0, Game.Data.curMoonstones);
			Assert.Contains("upgradesPurchasedLabel: \"Upgrades purchased: 1/40\"", Game.Screen());

			// the next level costs 2: the button is disabled and the tap does nothing
			Tap(LUNAR_ITEM + "levelUpButtonUiItem");
			Assert.Equal(1, data.level);
			Assert.Equal(statBefore + 5, Game.Player.ReadStat(PlayerStatType.ObsidianLayerHpReduction), 6);
			Assert.Equal(0, Game.Data.curMoonstones);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		static void StartOnEarth()
		{
			Game.StartPastPrivacyPopup(3);
			Game.Wait(1);
		}

		// the flag the prestiges set, then the scene reloaded as after a big bang
		static void StartWithBosses()
		{
			StartOnEarth();
			Game.Data.SetFlag(FlagType.SHOW_BOSSES);
			// Changing to ClickGame again rebuilds the scene after the flag is set, and five
			// seconds let it start.
			Singleton<SceneManagerFentatra>.Instance.ChangeScene(SceneType.ClickGame);
			Game.Wait(5);
		}

		static void TravelToMoon()
		{
			Tap("planetProgressButton");
			Tap("buttonTravelToPlanetUiItem");
			// Six seconds for the scene reload the trip causes.
			Game.Wait(6);
		}

		// money for a hundred prospector levels: each tap then destroys a layer
		static void BuyTapDamage()
		{
			// With 1e12 coins, three taps take the buy button from x1 through x10 and x25 to x100
			// before the prospector's level-up.
			Game.Data.AwardMoney(1e12);
			Game.Wait(1);
			for (int i = 0; i < 3; i++) Tap("currentBuyMultipleButton");
			Tap("herosListPrefab(Clone)/contentContainer/listItemPrefab(Clone)/upgradeButtonUiItem");
		}

		// taps after closing any tutorial callout in the way
		static void Tap(string path)
		{
			Game.DismissTutorials();
			Game.Tap(path);
			Game.Wait(1);
		}
	}
}
