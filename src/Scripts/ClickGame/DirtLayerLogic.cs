/*
 * Tracks the dirt layer the player is currently digging: its hit points, its HP bar and labels,
 * and the reward values derived from its layer info. Init caches the active planet's def and data
 * and builds a table of localized dirt type names, and it must run before InitNextLayer. Each
 * InitNextLayer call takes the next id, fills the shared mPlanetLayerInfo from the timeline,
 * updates the planet's furthest completion percent, raises OnDirtLayerChanged, may unlock the next
 * planet, then resets HP and the UI. TakeDamage only lowers HP, so RefreshUi has to be called to
 * show the change. The public getters read mPlanetLayerInfo, and the money getters scale it by the
 * player's total money multiplier.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DirtLayerLogic : MonoBehaviour {
	private const double NUM_BLOCK_ROWS_PER_LEVEL = 10;
	private const double NUM_ROWS_BETWEEN_FOSSIL_DROPS = 5;
	/// <summary>
	/// When false, Init hides the id and depth labels and InitNextLayer never writes them.
	/// </summary>
	private static bool SHOW_ID_AND_DEPTH_LABELS = false;

	public delegate void DirtLayerChanged(PlanetLayerInfo planetLayerInfo);
	/// <summary>
	/// Raised by InitNextLayer after the layer info and completion percent are updated but before
	/// mCurHp is reset for the new layer.
	/// </summary>
	public static event DirtLayerChanged OnDirtLayerChanged;

	public delegate void BonusFossilsChanged(PlanetLayerInfo planetLayerInfo);
	/// <summary>
	/// Raised only when the obsidian fossil multiplier changes after Init has created the layer
	/// info.
	/// </summary>
	public static event BonusFossilsChanged OnBonusFossilsChanged;
	
	public ProgressBarSimple progressBarSimple;
	public TextMeshPro hpLabel;
	public TextMeshPro dirtTypeNameLabel;
	public TextMeshPro idLabel;
	public TextMeshPro depthLabel;

	/// <summary>
	/// Id that the next InitNextLayer call gives out; mId holds the current layer's id.
	/// </summary>
	private int mNextId;
	private int mId;
	/// <summary>
	/// Reset to the layer's full hp in InitNextLayer and never driven below zero by TakeDamage.
	/// </summary>
	private double mCurHp;
	private PlanetTimeline mPlanetTimeline;
	/// <summary>
	/// Passed by ref to the timeline on each layer, and read by every public property.
	/// </summary>
	private PlanetLayerInfo mPlanetLayerInfo;
	/// <summary>
	/// Starts at -1 so the first normal layer, unless its area number is also -1, counts as a new
	/// area and updates the percent.
	/// </summary>
	private int mCurAreaNumber = -1;
	private DefPlanet mPlanetDef;
	private DataPlanet mPlanetData;
	/// <summary>
	/// Keyed by planet defId; each list is indexed by layer tile type id, including obsidian.
	/// </summary>
	private Dictionary<int, List<string>> mDirtTypeNamesByPlanetAndLayerTypeId;

	private void OnEnable() {
		// Static events hold references to this component, so handlers are added in OnEnable and
		// removed in OnDisable.
		ClickGame.OnPlanetCompleted += HandlePlanetCompleted;
		Player.OnObsidianFossilMultiplierModified += HandleObsidianFossilMultiplierModified;
	}

	private void OnDisable() {
		ClickGame.OnPlanetCompleted -= HandlePlanetCompleted;
		Player.OnObsidianFossilMultiplierModified -= HandleObsidianFossilMultiplierModified;
	}

	private void HandlePlanetCompleted(DefPlanet planetDef) {
		// Forces the stored progress to 100 on completion; smaller values are left to the per-area
		// updates.
		if (mPlanetData.furthestPercentComplete < 100) {
			UpdatePlanetCompletePercentAndSubmitStats(100);
		}
	}
	
	private void HandleObsidianFossilMultiplierModified() {
		if (mPlanetLayerInfo == null) {
			return;
		}
		// Recomputes bonus fossils from the stored base value so the new multiplier applies to the
		// current layer at once.
		mPlanetLayerInfo.CalculateBonusFossils(mPlanetLayerInfo.baseFossilsForDisplay);
		if (OnBonusFossilsChanged != null) {
			OnBonusFossilsChanged(mPlanetLayerInfo);
		}
	}

	/// <summary>
	/// initialId becomes the id of the first layer produced by InitNextLayer.
	/// </summary>
	public void Init(int initialId, PlanetTimeline planetTimeline) {
		mNextId = initialId;
		mPlanetTimeline = planetTimeline;
		mPlanetLayerInfo = new PlanetLayerInfo();

		idLabel.gameObject.SetActive(SHOW_ID_AND_DEPTH_LABELS);
		depthLabel.gameObject.SetActive(SHOW_ID_AND_DEPTH_LABELS);

		mPlanetDef = Singleton<PlayerDataManager>.Instance.activePlanetDef;
		mPlanetData = Singleton<PlayerDataManager>.Instance.activePlanetData;

		mDirtTypeNamesByPlanetAndLayerTypeId = new Dictionary<int, List<string>>();
		var allPlanetDefs = Singleton<DefDataManager>.Instance.GetPlanetDefs();
		for (int i = 0; i < allPlanetDefs.Count; i++) {
			var defPlanet = Singleton<DefDataManager>.Instance.GetPlanetDef(i);
			var layerNames = new List<string>();
			for (int j = 0; j < defPlanet.numTileTypesIncludingObsidian; j++) {
				// One localized name per tile type, looked up by a key built from the planet defId
				// and the tile type index.
				layerNames.Add(L.Get("Planet{0}DirtType_{1}", defPlanet.defId, j));
			}
			// Dictionary.Add throws on a repeated key, so every planet def needs a distinct defId.
			mDirtTypeNamesByPlanetAndLayerTypeId.Add(defPlanet.defId, layerNames);
		}

		if (Helpers.isIphoneX) {
			progressBarSimple.transform.TranslateLocalPositionY(Constants.IPHONE_X_UI_OFFSET_Y);
		}

		// A planet already complete gets no HP bar.
		if (mPlanetData.currentlyComplete) {
			HideHpBar();
		}
	}

	public void InitNextLayer() {
		mId = mNextId;
		mNextId++;
		// Advances the id before the lookup, so successive calls walk down one layer at a time.
		mPlanetTimeline.GetLayerInfo(mId, ref mPlanetLayerInfo);

		// Runs before the event so listeners see the updated furthestPercentComplete.
		CheckAndUpdatePlanetPercentComplete();
		if (OnDirtLayerChanged != null) {
			OnDirtLayerChanged(mPlanetLayerInfo);
		}

		// Check if we have completed a region
		if (mPlanetLayerInfo.isFirstLayerInRegion &&
		    mPlanetLayerInfo.planetRegionNumber == mPlanetDef.regionToUnlockNextPlanet) {
			var nextPlanetDef = mPlanetDef.nextPlanetDef;
			// The isUnlocked check makes the unlock, log, tutorial and moonstone reset happen once
			// per next planet.
			if (nextPlanetDef != null && !nextPlanetDef.planetData.isUnlocked) {
				nextPlanetDef.planetData.isUnlocked = true;
				Session.Log("Completed region {0} on planet {1} ({2}), which unlocked planet {3} ({4})",
					mPlanetLayerInfo.planetRegionNumber, mPlanetDef.defId, mPlanetDef.planetName,
					nextPlanetDef.defId, nextPlanetDef.planetName);
				if (!Singleton<PlayerDataManager>.Instance.TutorialHasBeenViewed(TutorialType.MOON_UNLOCKED)) {
					Singleton<TutorialManager>.Instance.ShowTutorialTryUntilShown(TutorialType.MOON_UNLOCKED);
				}
				if (nextPlanetDef.dropsMoonstones) {
					Singleton<PlayerDataManager>.Instance.GetMoonstoneDropData().ResetMoonstonesDropData();
				}
			}
		}

		// Set after the event and unlock logic, then RefreshUi shows a full bar for the new layer.
		mCurHp = mPlanetLayerInfo.hp;
		RefreshUi();

		dirtTypeNameLabel.text = mDirtTypeNamesByPlanetAndLayerTypeId[mPlanetDef.defId][mPlanetLayerInfo.layerTileTypeId];

		if (SHOW_ID_AND_DEPTH_LABELS) {
			idLabel.text = mId.ToString();
			// Depth is the layer id times meters per block row, rounded; for example id 25 at 2.0
			// meters gives 50.
			var approxDepth = Mathf.RoundToInt(mId * mPlanetTimeline.metersPerBlockRow);
			depthLabel.text = Helpers.GetFormattedDepth(approxDepth);
		}
	}
	
	/// <summary>
	/// Obsidian and core sample layers never change progress; a normal layer changes it only when
	/// it enters a new area.
	/// </summary>
	private void CheckAndUpdatePlanetPercentComplete() {
		if (mPlanetLayerInfo.planetAreaNumber != mCurAreaNumber &&
		    !mPlanetLayerInfo.isObsidian &&
		    !mPlanetLayerInfo.isCoreSample) {
			mCurAreaNumber = mPlanetLayerInfo.planetAreaNumber;
			
			// The float cast avoids integer division; for example area 3 of 8 normal areas gives
			// 37.5, floored to 37.
			float fPercentComplete = ((float) mCurAreaNumber / mPlanetDef.numNormalAreas) * 100f;
			int percentComplete = Mathf.FloorToInt(fPercentComplete);
			UpdatePlanetCompletePercentAndSubmitStats(percentComplete);
		}
	}
	
	private void UpdatePlanetCompletePercentAndSubmitStats(int percentComplete) {
		// Values not above the stored furthest percent do nothing, so stats, leaderboards and
		// analytics only move forward.
		if (percentComplete > mPlanetData.furthestPercentComplete) {
			if (mPlanetDef.defId == (int) PlanetDefType.EARTH) {
				Singleton<PlayerDataManager>.Instance.ModifyStatIfLarger(GameStatType.MAX_PERCENT_PROGRESS_EARTH, percentComplete);
			}
			else if (mPlanetDef.defId == (int) PlanetDefType.MOON) {
				Singleton<PlayerDataManager>.Instance.ModifyStatIfLarger(GameStatType.MAX_PERCENT_PROGRESS_MOON, percentComplete);
			}
			
			mPlanetData.furthestPercentComplete = percentComplete;
			
			// Update game center score
			switch (mPlanetDef.defId) {
				case (int) PlanetDefType.EARTH:
					GameCenterManagerBase.manager.ReportScoreForCategory(percentComplete, GameCenterLeaderboardType.GetLeaderboardTypeName(GameCenterLeaderboardType.FURTHEST_PERCENT_PLANET_0));
					break;
				case (int) PlanetDefType.MOON:
					GameCenterManagerBase.manager.ReportScoreForCategory(percentComplete, GameCenterLeaderboardType.GetLeaderboardTypeName(GameCenterLeaderboardType.FURTHEST_PERCENT_PLANET_1));
					break;
			}
			
			// Funnel events
			// percentComplete is 0 to 100
			if (mPlanetData.furthestPercentComplete % 2 == 0 && Constants.LOG_ANALYTICS) {
				Singleton<AnalyticsManager>.Instance.LogPlanetPercentCompleteFunnel(mPlanetDef, mPlanetData.furthestPercentComplete);
			}
		}
	}

	/// <summary>
	/// Returns true when the layer is cleared; for example 10 HP hit for 12 ends at 0 and returns
	/// true.
	/// </summary>
	public bool TakeDamage(double damage) {
		mCurHp -= damage;

		if (mCurHp < 0) {
			mCurHp = 0;
		}

		return mCurHp <= 0;
	}

	public void HideHpBar() {
		progressBarSimple.gameObject.SetActive(false);
	}
	
	public void RefreshUi() {
		// Bar fill is the fraction of the layer's full hp remaining.
		progressBarSimple.SetAmount((float) (mCurHp / maxHp));
		hpLabel.text = mCurHp.SpecialFormat();
	}

	#region ---- Public properties --------------------------------------------

	public double moneyRawValue {
		get { return mPlanetLayerInfo.moneyRawValue * Singleton<ClickGame>.Instance.player.totalMoneyMultiplier; }
	}

	public double moneyRawValueNoObsidianOrFinalLayerInAreaMultipliers {
		get { return mPlanetLayerInfo.moneyRawValueNoMultipliers * Singleton<ClickGame>.Instance.player.totalMoneyMultiplier; }
	}

	/// <summary>
	/// Math.Round uses round-half-to-even by default, so a product of 2.5 gives 2.
	/// </summary>
	public double money {
		get {
			return Math.Round(mPlanetLayerInfo.money * Singleton<ClickGame>.Instance.player.totalMoneyMultiplier);
		}
	}

	public double maxHpRawValueNoObsidianOrFinalLayerInAreaMultipliers {
		get { return mPlanetLayerInfo.hpRawValueNoMultipliers; }
	}

	public double maxHpRawValue {
		get { return mPlanetLayerInfo.hpRawValue; }
	}

	public double maxHp {
		get { return mPlanetLayerInfo.hp; }
	}

	public double fossils {
		get { return mPlanetLayerInfo.fossils; }
	}

	public bool dropsFossils {
		// Amounts at or below 0.1 count as no fossil drop.
		get { return mPlanetLayerInfo.fossils > .1; }
	}

	public bool isObsidian {
		get { return mPlanetLayerInfo.isObsidian; }
	}

	public double coreSamples {
		get { return mPlanetLayerInfo.coreSamples; }
	}

	public bool dropsCoreSamples {
		get { return mPlanetLayerInfo.coreSamples > .1; }
	}

	public bool isCoreSample {
		get { return mPlanetLayerInfo.isCoreSample; }
	}
	
	public float planetPercentCompleteForRubyCheck {
		// Should not be Planet.percentComplete, it is planet percent complete based on current planet layer
		get { return ((float) mCurAreaNumber / mPlanetDef.numNormalAreas) * 100f; }
	}
	#endregion ---------------------------------------------------------------
}
