using UnityEngine;

// Decides which destroyed dirt layers drop moonstones: only on planets that drop them, aiming at
// DataMoonstoneDrop.TARGET_MOONSTONE_DROPS_PER_TIME_PERIOD drops in each time period
public class MoonstoneDropManager : MonoBehaviour
{
	// The drop chance rises as the player falls behind the drops expected by this point of the period
	private const double MIN_MOONSTONE_DROP_CHANCE = 0.02;
	private const double MAX_MOONSTONE_DROP_CHANCE = 0.25;

	public bool allowMoonstones
	{
		get { return Singleton<PlayerDataManager>.Instance.activePlanetDef.dropsMoonstones; }
	}

	// Rolls whether the layer just destroyed drops moonstones, counting the drop when it does
	public bool dirtShouldDropMoonstone
	{
		get
		{
			DataMoonstoneDrop moonstoneDropData = Singleton<PlayerDataManager>.Instance.GetMoonstoneDropData();
			moonstoneDropData.UpdateTimeRemaining();

			int numDropped = moonstoneDropData.numDirtLayersDroppedMoonstones;
			if (numDropped >= DataMoonstoneDrop.TARGET_MOONSTONE_DROPS_PER_TIME_PERIOD)
			{
				return false;
			}

			float timeElapsedS = DataMoonstoneDrop.TOTAL_TIME_PERIOD_SECONDS - moonstoneDropData.timeRemainingS;
			double dropsTarget = DataMoonstoneDrop.TARGET_MOONSTONE_DROPS_PER_TIME_PERIOD * (timeElapsedS / DataMoonstoneDrop.TOTAL_TIME_PERIOD_SECONDS);
			double dropsBehind = dropsTarget - numDropped;

			double dropChance = Helpers.Lerp(MIN_MOONSTONE_DROP_CHANCE, MAX_MOONSTONE_DROP_CHANCE, Mathf.Clamp((float)dropsBehind, 0f, 1f));

			if (!Helpers.ChanceRoll(dropChance))
			{
				return false;
			}

			moonstoneDropData.numDirtLayersDroppedMoonstones++;

			return true;
		}
	}
}
