using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class MoonTests
	{
		[Fact]
		public void Explore()
		{
			Game.Start();
			Game.Wait(3);
			Game.Tap("acceptButton");
			Game.Data.SetFlag(FlagType.SHOW_BOSSES);
			Singleton<SceneManagerFentatra>.Instance.ChangeScene(SceneType.ClickGame);
			Game.Wait(5);
			File.WriteAllText("/tmp/moon/moon.txt", "=== start\n" + Game.Screen());
			Game.Tap("CalloutOneButtonTutorial(Clone)/buttonUiItem");
			Game.Wait(1);
			Game.Tap("bossesButton");
			Game.Wait(2);
			File.AppendAllText("/tmp/moon/moon.txt", "=== popup\n" + Game.Screen());
			Game.Data.AwardRubies(1001);
			Game.Wait(2);
			File.AppendAllText("/tmp/moon/moon.txt", "=== rubies\n" + Game.Screen());
			Game.Tap("claimRewardsButton");
			Game.Wait(2);
			File.AppendAllText("/tmp/moon/moon.txt", "=== claim dialog\n" + Game.Screen());
			Game.Tap("claimButton");
			Game.Wait(5);
			File.AppendAllText("/tmp/moon/moon.txt", "=== claimed\n" + Game.Screen());
			File.AppendAllText("/tmp/moon/moon.txt", "diamonds " + Game.Data.curDiamonds + " stat " + Singleton<ClickGame>.Instance.player.ReadStat(PlayerStatType.DamageMultiplierBosses) + "\n");
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void ExploreMoon()
		{
			Game.Start();
			Game.Wait(3);
			Game.Tap("acceptButton");
			Game.Data.GetPlanetData(1).isUnlocked = true;
			Game.Tap("planetProgressButton");
			Game.Wait(1);
			File.WriteAllText("/tmp/moon/moon.txt", "=== progress\n" + Game.Screen());
			Game.Tap("buttonTravelToPlanetUiItem");
			Game.Wait(6);
			File.AppendAllText("/tmp/moon/moon.txt", "=== moon " + Game.Data.activePlanetDef.defId + "\n" + Game.Screen());
			Game.Tap("CalloutOneButtonTutorial(Clone)/buttonUiItem");
			Game.Wait(1);
			File.AppendAllText("/tmp/moon/moon.txt", "=== after callout\n" + Game.Screen());
			Game.Data.GetMoonstoneDropData().timeStarted = DateTime.UtcNow.AddSeconds(-290);
			Game.Data.AwardMoney(1e12);
			Game.Wait(1);
			Dismiss();
			Game.Tap("currentBuyMultipleButton", 3);
			Game.Tap("herosListPrefab(Clone)/contentContainer/listItemPrefab(Clone)/upgradeButtonUiItem");
			for (int i = 0; i < 60; i++) { Dismiss(); Game.Tap("dirtBlocksClickAreaUiItem", 3); Game.Wait(0.5f); }
			Game.Wait(5);
			Game.Tap("CalloutOneButtonTutorial(Clone)/buttonUiItem");
			Game.Wait(1);
			Dismiss();
			Game.Tap("lunarStoreButton");
			Game.Wait(1);
			File.AppendAllText("/tmp/moon/moon.txt", "=== dug " + Game.Data.curMoonstones + " layer " + Singleton<ClickGame>.Instance.curLayerId + "\n" + Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		static void Dismiss()
		{
			while (Game.Shows("CalloutOneButtonTutorial(Clone)/buttonUiItem"))
			{
				Game.Tap("CalloutOneButtonTutorial(Clone)/buttonUiItem");
				Game.Wait(0.5f);
			}
		}
	}
}
