/*
 * Checks two debug paths: the GameSpeed options, measured by the damage dealt over a stretch of
 * waiting, and the IsoTilesFullTestWithBg scene, whose tiles, background and walls move up by
 * 80-unit layers on a click.
 */
using TapTapDig.Host;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	public class DebugTests
	{
		/// <summary>
		/// Damage dealt while waiting, taken from the game stat before and after.
		/// </summary>
		static double DamageDealtDuring(float seconds)
		{
			double before = Game.Data.ReadStat(GameStatType.DAMAGE_DEALT);
			Game.Wait(seconds);
			return Game.Data.ReadStat(GameStatType.DAMAGE_DEALT) - before;
		}

		[Fact]
		public void GameSpeedOptionScalesTheDiggersPlay()
		{
			Game.StartPastPrivacyPopup();
			// One level in the first digger gives a dps to scale the bounds by.
			Game.Data.GetDiggerData(0).level = 1;
			Game.Player.RecalculateDps();
			double dps = Game.Player.dps;
			Game.Wait(1);
			Commands.Option("GameSpeed10");
			// At GameSpeed10, one second must deal 45 to 51 times the dps; at GameSpeed6, two
			// seconds deal 1 to 2.1 times it.
			Assert.InRange(DamageDealtDuring(1), 45 * dps, 51 * dps);
			Commands.Option("GameSpeed6");
			Assert.InRange(DamageDealtDuring(2), 1 * dps, 2.1 * dps);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}

		[Fact]
		public void IsoTilesFullTestBuildsTilesAndDropsALayerOnAClick()
		{
			Game.Start(scene: "IsoTilesFullTestWithBg");
			Game.Wait(0.1f);
			Assert.Contains("IsoTilesFullTestWithBg/tilesParent/Layer2/*: 7 sprites", Game.Screen());
			float bg = Commands.Find("dirtBgParent/dirtBgSprites[0]").transform.GetPositionY();
			float wall = Commands.Find("tunnelWallOverlay/rightWallSprites[2]").transform.GetPositionY();
			// Presses the pointer at the origin: the click that drops a layer.
			Input.SetPointer(Vector3.zero, true);
			Game.Wait(0.5f);
			// the top layer went under the others, the tiles moved up one layer
			Assert.Equal(-3 * 80f, Commands.Find("tilesParent/Layer0").transform.GetLocalPositionY());
			Assert.Equal(80f, Commands.Find("tilesParent").transform.GetPositionY(), 3);
			// the background and the walls rose with their parents
			Assert.Equal(bg + 80f * 0.3f, Commands.Find("dirtBgParent/dirtBgSprites[0]").transform.GetPositionY(), 3);
			Assert.Equal(wall + 80f * 2, Commands.Find("tunnelWallOverlay/rightWallSprites[2]").transform.GetPositionY(), 3);
			Assert.Equal(0, EngineLoop.exceptionCount);
		}
	}
}
