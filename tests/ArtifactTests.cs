using System;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class ArtifactTests
	{
		[Fact]
		public void Explore()
		{
			Game.Start();
			Game.Wait(3);
			Game.Tap("acceptButton");
			Game.Data.ModifyStat(GameStatType.NUM_TIMES_PRESTIGED, 1);
			Game.Data.AwardFossils(10);
			Game.Wait(1);
			Dismiss();
			Game.Tap("tabs[3]");
			Game.Wait(1);
			Dismiss();
			System.IO.File.WriteAllText("/tmp/buildings/a1.txt", Game.Screen());
			Game.Tap("buyArtifactsButton");
			Game.Wait(1);
			System.IO.File.WriteAllText("/tmp/buildings/a2.txt", Game.Screen());
			Game.Tap("buyArtifactItemsList[1]/uiItem");
			Game.Wait(1);
			System.IO.File.WriteAllText("/tmp/buildings/a3.txt", Game.Screen());
			Game.Tap("buyButton");
			Game.Wait(1);
			System.IO.File.WriteAllText("/tmp/buildings/a4.txt", Game.Screen());
			Game.Tap("yesButton");
			Game.Wait(2);
			Dismiss();
			System.IO.File.WriteAllText("/tmp/buildings/a5.txt", Game.Screen());
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		static void Dismiss()
		{
			for (int i = 0; i < 5 && Game.Shows("CalloutOneButtonTutorial(Clone)/buttonUiItem"); i++)
			{
				Game.Tap("CalloutOneButtonTutorial(Clone)/buttonUiItem");
				Game.Wait(1);
			}
		}
	}
}
