using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace TapTapDig.Tests
{
	public class TutorialTests
	{
		readonly ITestOutputHelper mOut;
		public TutorialTests(ITestOutputHelper o) { mOut = o; }

		[Fact]
		public void Explore()
		{
			Game.Start();
			Game.Wait(1);
			Game.Tap("acceptButton");
			Game.Data.SetFlag(FlagType.WAS_BETA_PLAYER);
			Game.Data.SaveData();
			Game.Start(keepSave: true);
			Game.Wait(1);
			mOut.WriteLine(Game.Screen());
			Game.Tap("okayButton");
			Game.Wait(5);
			mOut.WriteLine(Game.Screen());
			mOut.WriteLine("ex " + EngineLoop.exceptionCount + " d " + Game.Data.curDiamonds + " " + Game.Data.FlagIsSet(FlagType.BETA_DIAMONDS_GIVEN));
		}
	}
}
