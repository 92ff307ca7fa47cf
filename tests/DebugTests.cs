using TapTapDig.Host;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class DebugTests
	{
		static double DiggerDamageDuring(float seconds)
		{
			double before = Game.Data.ReadStat(GameStatType.DAMAGE_DEALT);
			Game.Wait(seconds);
			return Game.Data.ReadStat(GameStatType.DAMAGE_DEALT) - before;
		}

		[Fact]
		public void GameSpeedOptionScalesPlay()
		{
			Game.Start();
			Game.Wait(1);
			Game.Tap("acceptButton");
			Game.Data.GetDiggerData(0).level = 1;
			Singleton<ClickGame>.Instance.player.RecalculateDps();
			double dps = Singleton<ClickGame>.Instance.player.dps;
			Game.Wait(1);
			Commands.Option("GameSpeed10");
			double fast = DiggerDamageDuring(1);
			Commands.Option("GameSpeed6");
			double normal = DiggerDamageDuring(2);
			System.IO.File.WriteAllText("/tmp/engine/speed.txt", dps + " " + fast + " " + normal);
			Assert.InRange(fast, 45 * dps, 51 * dps);
			Assert.InRange(normal, 1 * dps, 2.1 * dps);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
