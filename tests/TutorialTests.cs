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
			PlanetTimeline tl = ClickGame.Instance.planetTimeline;
			mOut.WriteLine("layers " + tl.numLayers + " cur " + Game.Data.activePlanetData.curLayerId);
			PlanetLayerInfo info = new PlanetLayerInfo();
			tl.GetLayerInfo(tl.numLayers - 30, ref info);
			mOut.WriteLine("core " + info.isCoreSample + " hp " + info.hp + " cs " + info.coreSamples);
			tl.GetLayerInfo(tl.numLayers - 31, ref info);
			mOut.WriteLine("before " + info.isCoreSample + " hp " + info.hp + " obs " + info.isObsidian);
			Game.Data.activePlanetData.curLayerId = tl.numLayers - 30;
			Game.Data.SaveData();
			Game.Start(keepSave: true);
			Game.Wait(1);
			mOut.WriteLine(Game.Screen());
		}
	}
}
