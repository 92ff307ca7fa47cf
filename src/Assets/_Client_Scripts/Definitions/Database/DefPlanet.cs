/*
 * Holds one planet's definition row, filled through DefBase.SetProperty. Once loaded, CacheValues
 * collects the region defs whose planetDefId matches this planet. That list backs numRegions,
 * numNormalAreas and GetPlanetRegionDef, so CacheValues must run after the region defs are loaded
 * and before any of these is used. The localized name, the next planet and the player's saved
 * planet data are looked up by defId on each access.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class DefPlanet : DefBase {

	public int defId { get; private set; }
	public bool startsUnlocked { get; private set; }
	public bool dropsMoonstones { get; private set; }
	public int metersToCore { get; private set; }
	public int minDifficulty { get; private set; }
	public double difficultyIncreasePerArea { get; private set; }
	public int numRepeatsInRegion { get; private set; }
	public int normalAreasBeforeObsidianLayer { get; private set; }
	public int numTileTypesIncludingObsidian { get; private set; }
	public int obsidianTileId { get; private set; }
	public int coreSampleTileId { get; private set; }
	public int regionToUnlockNextPlanet { get; private set; }

	[NonSerialized] private List<DefPlanetRegion> mPlanetRegionDefs;

	public override void CacheValues () {
		mPlanetRegionDefs = new List<DefPlanetRegion>();

		// Keeps the order in which DefDataManager returns the region defs, so regionIndex 0 is the
		// first matching row.
		foreach (DefPlanetRegion def in DefDataManager.Instance.GetPlanetRegionDefs()) {
			if (def.planetDefId == defId) {
				mPlanetRegionDefs.Add(def);
			}
		}
	}

	// Properties

	public string planetName {
		get { return L.Get("PlanetName_{0}", defId); }
	}

	public int numRegions {
		get { return mPlanetRegionDefs.Count; }
	}

	// The normal block areas of all regions: each region repeats its normal areas and an obsidian layer
	public int numNormalAreas {
		// For example, 3 regions, each repeated 2 times with 5 normal areas before obsidian, give
		// 3 * 2 * 5 = 30.
		get { return numRegions * numRepeatsInRegion * normalAreasBeforeObsidianLayer; }
	}

	public DefPlanetRegion GetPlanetRegionDef (int regionIndex) {
		return mPlanetRegionDefs[regionIndex];
	}

	// The planet after this one in the def list, null for the last
	public DefPlanet nextPlanetDef {
		get {
			// Treats defId as the index into the planet list: with 2 planets, defId 0 gets planet
			// 1 and defId 1 gets none.
			if (defId + 1 >= DefDataManager.Instance.GetPlanetDefs().Count) {
				return null;
			}
			return DefDataManager.Instance.GetPlanetDef(defId + 1);
		}
	}

	public DataPlanet planetData {
		get { return PlayerDataManager.Instance.GetPlanetData(defId); }
	}
}
