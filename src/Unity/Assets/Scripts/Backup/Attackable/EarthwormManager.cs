/*
 * Spawns clickable earthworms at random intervals around preset spawn points and limits how many
 * of them may drop diamonds within each reset period. Nothing spawns until SetAllowEarthworms is
 * called; after that, Update counts down both the spawn timer and the diamond-reset timer every
 * frame. The diamond-reset countdown is derived from a timestamp stored in PlayerDataManager, so
 * it carries over across sessions and is recomputed when the app resumes from pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EarthwormManager : MonoBehaviour
{
	private const float FIRST_EARTHWORM_SPAWN_DELAY = 3.0f;

	private const float MIN_TIME_BETWEEN_EARTHWORMS = 20.0f;
	private const float MAX_TIME_BETWEEN_EARTHWORMS = 30.0f;
	private const float MAX_RANDOM_EARTHWORM_SPAWN_DISTANCE = 15.0f;

	public Earthworm earthwormPrefab;
	public Transform earthwormsParent;
	public List<GameObject> earthwormPositions;

	private float mCurEarthwormTimeS;
	private float mNextEarthwormTimeS;

	private bool mAllowEarthworms;

	private float mTimeUntilResetEarthwormDiamondCounterS;

	private void Start()
	{
		mNextEarthwormTimeS = Helpers.RandomFloatFromRangeInclusive(MIN_TIME_BETWEEN_EARTHWORMS, MAX_TIME_BETWEEN_EARTHWORMS);
		UpdateEarthwormDiamondResetTime();
	}

	/// <summary>
	/// Replaces the 20–30 second interval chosen in Start, so the first earthworm appears about 3
	/// seconds after spawning is enabled.
	/// </summary>
	public void SetAllowEarthworms()
	{
		mAllowEarthworms = true;
		mCurEarthwormTimeS = 0.0f;
		mNextEarthwormTimeS = FIRST_EARTHWORM_SPAWN_DELAY;
	}

	/// <summary>
	/// Remaining time is the reset period minus the seconds since the stored reset timestamp; a
	/// stamp 100 seconds old leaves the period minus 100. A stamp far enough in the past leaves
	/// zero or less and resets the counter immediately.
	/// </summary>
	private void UpdateEarthwormDiamondResetTime()
	{
		TimeSpan timeSinceDiamondsReset = DateTime.UtcNow.Subtract(Singleton<PlayerDataManager>.Instance.timeEarthwormDiamondsReset);
		float timeSinceDiamondsResetS = (float)timeSinceDiamondsReset.TotalSeconds;
		if (timeSinceDiamondsResetS < 0)
		{
			// Player manually adjusted their clock
			Session.Log("EarthwormManager.UpdateEarthwormDiamondResetTime - Player set their clock back by {0:c}, setting remaining earthworm diamonds reset time to max", timeSinceDiamondsReset);
			Singleton<PlayerDataManager>.Instance.UpdateTimeEarthwormDiamondsReset();
			mTimeUntilResetEarthwormDiamondCounterS = Constants.SECONDS_BETWEEN_EARTHWORM_DIAMONDS_RESET;
			// Filling the diamond count to its cap means no earthworm drops diamonds until the
			// next full reset.
			Singleton<PlayerDataManager>.Instance.SetNumEarthwormsDroppedDiamondsToMax();
		}
		else
		{
			mTimeUntilResetEarthwormDiamondCounterS = Constants.SECONDS_BETWEEN_EARTHWORM_DIAMONDS_RESET - timeSinceDiamondsResetS;
		}
		if (mTimeUntilResetEarthwormDiamondCounterS <= 0)
		{
			ResetEarthwormDiamonds();
		}
	}

	public void ResetEarthwormDiamonds()
	{
		mTimeUntilResetEarthwormDiamondCounterS = Constants.SECONDS_BETWEEN_EARTHWORM_DIAMONDS_RESET;
		Singleton<PlayerDataManager>.Instance.UpdateTimeEarthwormDiamondsReset();
		Singleton<PlayerDataManager>.Instance.ResetNumEarthwormsDroppedDiamonds();
	}

	private void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			UpdateEarthwormDiamondResetTime();
		}
	}

	/// <summary>
	/// True while fewer than three earthworms have been clicked; the 2.9 cut-off avoids exact
	/// comparison on a double statistic.
	/// </summary>
	private bool ShowEarthwormTutorial()
	{
		return Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.EARTHWORMS_CLICKED) < 2.9;
	}

	private void Update()
	{
		if (!mAllowEarthworms)
		{
			return;
		}

		mTimeUntilResetEarthwormDiamondCounterS -= Time.deltaTime;
		if (mTimeUntilResetEarthwormDiamondCounterS <= 0)
		{
			ResetEarthwormDiamonds();
		}

		mCurEarthwormTimeS += Time.deltaTime;
		// When a popup, dialog or callout is showing, neither timer value is reset, so a spawn is
		// tried again on every frame until the screen is clear.
		if (mCurEarthwormTimeS >= mNextEarthwormTimeS)
		{
			if (Singleton<PlayerDataManager>.Instance.activePlanetData.currentlyComplete)
			{
				mCurEarthwormTimeS = 0.0f;
				mNextEarthwormTimeS = MAX_TIME_BETWEEN_EARTHWORMS; // try again later if planet is complete (just reuse the previous limit for simplicity)
			}
			else
			{
				bool showPopup = Singleton<PopupManager>.Instance.isPopupShowing || Singleton<ModalDialogManager>.Instance.dialogIsShowing || Singleton<CalloutManager>.Instance.calloutIsShowing;
				if (!showPopup)
				{
					Earthworm earthworm = earthwormPrefab.Spawn(earthwormsParent);
					earthworm.transform.localPosition = earthwormPositions[Helpers.RandomIntFromRange(0, earthwormPositions.Count)].transform.localPosition;
					// Adds an offset inside a circle of radius at most 15 around the chosen spawn
					// point so that earthworms do not always land on the same spot.
					Vector2 randomPos = UnityEngine.Random.insideUnitCircle * Helpers.RandomFloatFromRangeInclusive(0.0f, MAX_RANDOM_EARTHWORM_SPAWN_DISTANCE);
					earthworm.transform.TranslateLocalPositionXY(randomPos.x, randomPos.y);
					earthworm.UpdateSortingOrder();

					bool dropsDiamonds = false;
					bool showTutorial = ShowEarthwormTutorial();

					if (Singleton<PlayerDataManager>.Instance.numEarthwormsDroppedDiamondsSinceLastReset < Constants.NUM_EARTHWORMS_DROP_DIAMONDS_PER_RESET)
					{
						// Earthworms shown with the tutorial always drop diamonds while the cap
						// allows it; otherwise the player's percentage chance is scaled, so 25
						// becomes 0.25 for the roll.
						if (showTutorial || Helpers.ChanceRoll(Singleton<ClickGame>.Instance.player.ReadStat(PlayerStatType.EarthwormDiamondDropPercentChance) / 100))
						{
							dropsDiamonds = true;
						}
					}

					earthworm.ShowTutorial(showTutorial);
					earthworm.SetDropDiamonds(dropsDiamonds);

					mCurEarthwormTimeS = 0.0f;
					mNextEarthwormTimeS = Helpers.RandomFloatFromRangeInclusive(MIN_TIME_BETWEEN_EARTHWORMS, MAX_TIME_BETWEEN_EARTHWORMS);
				}
			}
		}
	}
}
