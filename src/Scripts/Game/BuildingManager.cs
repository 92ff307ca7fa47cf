/*
 * Finishes timed building upgrades: buildings under construction are kept in a list whose
 * remaining seconds are counted down once per accumulated second. When a building's time reaches
 * zero, ApplyUpgrade raises its level and passes its effect to the matching player stat, and
 * OnBuildingLeveledUp is raised. A separate timer counts down to when the ad offer that cuts build
 * time becomes available and raises OnBuildTimeAdOfferReady. When the app resumes, both timers are
 * recomputed from the wall clock before any finished upgrades are applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles making sure that building upgrades are applied after their build time has passed.
/// </summary>
public class BuildingManager : MonoBehaviour {
	public delegate void BuildingLevelledUp(int buildingDefId);
	public static event BuildingLevelledUp OnBuildingLeveledUp;

	public delegate void ApplicationResumed();
	public static event ApplicationResumed OnApplicationResumed;

	public delegate void BuildTimeAdOfferReady();
	public static event BuildTimeAdOfferReady OnBuildTimeAdOfferReady;

	/// <summary>
	/// Collects frame time; Update acts once this reaches 1 second, then clears it.
	/// </summary>
	private float mCurTimeS;

	private List<DefBuilding> mBuildingDefs;
	/// <summary>
	/// Event handlers index this list with a building def id, so position i holds the data of
	/// GetBuildingDef(i).
	/// </summary>
	private List<DataBuilding> mBuildingData;
	/// <summary>
	/// Only the buildings currently under construction; TickBuildings removes each one once its
	/// upgrade is applied.
	/// </summary>
	private List<DataBuilding> mBuildingsBeingBuilt;
	/// <summary>
	/// Seconds until the ad offer becomes available; zero or below means it is available.
	/// </summary>
	private float mTimeUntilShowBuildTimeAdOfferS;

	#region ---- Init & Event Handling ----------------------------------------

	private void OnEnable() {
		BuildingListItem.OnBuildingLevelUpClicked += HandleBuildingLevelUpClicked;
		BuildingListItem.OnBuildingSkipBuildTimeClicked += HandleBuildingSkipBuildTimeClicked;
		BuildingListItem.OnBuildingAdWatched += HandleBuildingAdWatched;
	}

	private void OnDisable() {
		BuildingListItem.OnBuildingLevelUpClicked -= HandleBuildingLevelUpClicked;
		BuildingListItem.OnBuildingSkipBuildTimeClicked -= HandleBuildingSkipBuildTimeClicked;
		BuildingListItem.OnBuildingAdWatched -= HandleBuildingAdWatched;
	}

	private void HandleBuildingLevelUpClicked(int buildingDefId) {
		mBuildingsBeingBuilt.Add(mBuildingData[buildingDefId]);
		// Remaining time is computed from the building's stored start time.
		mBuildingData[buildingDefId].UpdateBuildTimeRemaining();
	}

	private void HandleBuildingSkipBuildTimeClicked(int buildingDefId) {
		// Applies the upgrade at once and removes only the first matching entry, without raising
		// OnBuildingLeveledUp.
		ApplyUpgrade(mBuildingData[buildingDefId]);

		for (int i = 0; i < mBuildingsBeingBuilt.Count; i++) {
			if (mBuildingsBeingBuilt[i].defId == buildingDefId) {
				mBuildingsBeingBuilt.RemoveAt(i);
				break;
			}
		}
	}

	private void HandleBuildingAdWatched() {
		for (int i = 0; i < mBuildingsBeingBuilt.Count; i++) {
			var data = mBuildingsBeingBuilt[i];
			if (data.isBeingBuilt) {
				// Moving the start time earlier shortens the remaining time once it is recomputed.
				data.timeStarted = data.timeStarted.AddSeconds(3600 * -Constants.BUILD_TIME_HOURS_REDUCED_BY_AD_WATCH); // Reduce by 4 hours
				data.UpdateBuildTimeRemaining();
			}
		}
		// A zero-second tick applies any upgrade that the ad pushed to zero or below.
		TickBuildings(0f);
	}
	#endregion --------------------------------------------------------------

	private void Awake() {
		mBuildingDefs = new List<DefBuilding>();
		mBuildingData = new List<DataBuilding>();
		mBuildingsBeingBuilt = new List<DataBuilding>();

		for (int i = 0; i < Singleton<DefDataManager>.Instance.GetBuildingDefs().Count; i++) {
			var defBuilding = Singleton<DefDataManager>.Instance.GetBuildingDef(i);
			var dataBuilding = defBuilding.buildingData;
			mBuildingDefs.Add(defBuilding);
			mBuildingData.Add(dataBuilding);
			if (dataBuilding.isBeingBuilt) {
				mBuildingsBeingBuilt.Add(dataBuilding);
				// Remaining time for builds saved as in progress is recomputed when loading.
				dataBuilding.UpdateBuildTimeRemaining();
			}
		}

		UpdateBuildingAdOfferTime();

		// A deferred zero-second tick applies upgrades that finished while the game was closed.
		this.CallActionDelayed(() => {
			TickBuildings(0f);
		});
	}

	private void Update() {
		mCurTimeS += Time.deltaTime;

		// Ticks run in chunks of at least 1 second; for example frames of 0.4, 0.4 and 0.3 seconds
		// give one tick of 1.1.
		if (mCurTimeS >= 1f) {
			if (mBuildingsBeingBuilt.Count > 0) {
				TickBuildings(mCurTimeS);
			}
			if (mTimeUntilShowBuildTimeAdOfferS > 0) {
				mTimeUntilShowBuildTimeAdOfferS -= mCurTimeS;
				// The guard requires a positive value before subtracting, so the event fires once
				// when the timer crosses zero.
				if (mTimeUntilShowBuildTimeAdOfferS <= 0 && OnBuildTimeAdOfferReady != null) {
					OnBuildTimeAdOfferReady();
				}
			}
			mCurTimeS = 0f;
		}
	}

	private void TickBuildings(float elapsedTimeS) {
		for (int i = 0; i < mBuildingsBeingBuilt.Count; i++) {
			DataBuilding data = mBuildingsBeingBuilt[i];
			data.buildTimeRemainingS -= elapsedTimeS;

			if (data.buildTimeRemainingS <= 0) {
				ApplyUpgrade(data);

				mBuildingsBeingBuilt.RemoveAt(i);
				// Steps back after RemoveAt so the element shifted into index i is not skipped.
				i--;
				if (OnBuildingLeveledUp != null) {
					OnBuildingLeveledUp(data.defId);
				}
			}
		}
	}

	private void ApplyUpgrade(DataBuilding buildingData) {
		DefBuilding buildingDef = buildingData.buildingDef;

		// New level
		buildingData.level++;
		buildingData.isBeingBuilt = false;

		// Effect for the new level; percent-based stats are divided by 100, so 25 becomes 0.25.
		double effect = buildingDef.EffectForLevel(buildingData.level);
		switch ((PlayerStatType) buildingDef.playerStatTypeDefId) {
			case PlayerStatType.DamageMultiplierBuildingsAllDiggers:
			case PlayerStatType.DamageMultiplierBuildingsClickDamage:
			case PlayerStatType.MoneyMultiplierBuildings:
				effect /= 100; // Convert percent to fraction
				break;
		}

		switch ((PlayerStatType) buildingDef.playerStatTypeDefId) {
			case PlayerStatType.DamageMultiplierBuildingsAllDiggers:
				Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierBuildingsAllDiggers(effect);
				break;
			case PlayerStatType.DamageMultiplierBuildingsClickDamage:
				Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierBuildingsClickDamage(effect);
				break;
			case PlayerStatType.MoneyMultiplierBuildings:
				Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierBuildings(effect);
				break;
			case PlayerStatType.DamageBonusPercentPerFossilBuildings:
				Singleton<ClickGame>.Instance.player.ModifyDamageBonusPercentPerFossilBuildings(effect);
				break;
			case PlayerStatType.HeroSkillCooldownDecreaseBuildings:
				Singleton<ClickGame>.Instance.player.ModifyStat(buildingDef.playerStatTypeDefId, effect);
				break;
			default:
				// Unhandled stat types only log an error; the level has already been raised.
				Debug.LogError(
					"BuildingManager.ApplyUpgrade no case to handle player stat type {0} for building {1}, IMPORTANT: also make sure to add handling in Player.ApplyBuildings!!!",
					buildingDef.playerStatTypeDefId, buildingDef.defId);
				break;
		}
	}

	#region ---- When App backgrounded / foregrounded) ------------------------
	private void OnApplicationPause(bool pause) {
		// Update does not run while paused, so on resume both timers are rebuilt from the clock,
		// finished builds are applied, and then listeners are told.
		if (!pause) {
			UpdateBuildingAdOfferTime();
			UpdateBuildTimes();
			TickBuildings(0f);

			if (OnApplicationResumed != null) {
				OnApplicationResumed();
			}
		}
	}

	private void UpdateBuildTimes() {
		for (int i = 0; i < mBuildingsBeingBuilt.Count; i++) {
			DataBuilding building = mBuildingsBeingBuilt[i];
			building.UpdateBuildTimeRemaining();
		}
	}
	#endregion ---------------------------------------------------------------

	private void UpdateBuildingAdOfferTime() {
		var timeSinceAdWatched = DateTime.UtcNow.Subtract(Singleton<PlayerDataManager>.Instance.timeDecreaseBuildingBuildTimeAdWatched);
		// Negative elapsed time means the device clock moved back, which restarts the full
		// interval.
		float totalSeconds = (float) timeSinceAdWatched.TotalSeconds;
		if (totalSeconds < 0f) {
			Session.Log("BuildingManager.UpdateBuildingAdOfferTime - Player set their clock back by {0:c}, setting ad offer time remaining to max ad offer time", timeSinceAdWatched);
			ResetAdTimeOffer();
		}
		else {
			// Remaining wait is the minimum interval minus the time since the last watch; for
			// example 14400 minus 3600 leaves 10800 seconds.
			mTimeUntilShowBuildTimeAdOfferS = Constants.MIN_SECONDS_BETWEEN_BUILD_TIME_HOURS_REDUCED_AD_OFFERS - totalSeconds;
		}
	}

	public void ResetAdTimeOffer() {
		mTimeUntilShowBuildTimeAdOfferS = Constants.MIN_SECONDS_BETWEEN_BUILD_TIME_HOURS_REDUCED_AD_OFFERS;
		// Also stamps the current time as the last ad watch through PlayerDataManager.
		Singleton<PlayerDataManager>.Instance.UpdateTimeDecreaseBuildingBuildTimeAdWatched();
	}

	#region ---- Public methods -----------------------------------------------
	public bool showBuildTimeAdOffer {
		get { return mTimeUntilShowBuildTimeAdOfferS <= 0; }
	}

	public float timeUntilShowBuildTimeAdOfferS {
		get { return mTimeUntilShowBuildTimeAdOfferS; }
	}
	
	public bool buildingIsBeingUpgraded {
		get { return mBuildingsBeingBuilt.Count > 0; }
	}
	#endregion ---------------------------------------------------------------
}
