/*
 * Checks the level-up cost sum and how many levels a budget buys.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TapTapDig.Tests
{
	public class RulesTests
	{
		[Fact]
		public void LevelUpCostSumsEachLevelsPrice()
		{
			// 10 * 1.5^2 + 10 * 1.5^3 + 10 * 1.5^4: three levels bought with two owned
			double expected = 10 * (2.25 + 3.375 + 5.0625);
			Assert.Equal(expected, Helpers.CalculateTotalLevelUpCost(3, 2, 10, 1.5), 6);
			// A fourth level would cost 10 × 1.5⁵ more, so three fit.
			Assert.Equal(3, Helpers.CalculateNumLevelUpsCanBuy(expected + 1, 2, 10, 1.5));
		}
	}
}
