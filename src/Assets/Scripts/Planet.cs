using System.Collections.Generic;
using UnityEngine;

//*************************************************************************************
// Planet
//*************************************************************************************
public class Planet
{
    private List<PlanetRegion> mPlanetRegions;
    private DefPlanet mPlanetDef;
    private int mNextLayerIndex;
    private float mMetersPerBlockRow;
    private int mNumCoreSampleLayers;

    public Planet(DefPlanet planetDef)
    {
        mPlanetDef = planetDef;
        mPlanetRegions = new List<PlanetRegion>();
    }

    public void AddPlanetRegion(PlanetRegion planetRegion)
    {
        planetRegion.SetStartIndex(mNextLayerIndex);
        mPlanetRegions.Add(planetRegion);
        mNextLayerIndex += planetRegion.numLayers;
    }

    public PlanetRegion GetPlanetRegion(int regionIndex)
    {
        if (regionIndex >= mPlanetDef.numRegions)
        {
            Debug.LogError(string.Format("Planet.GetPlanetRegion requested invalid regionIndex of {0} - there are only {1} regions in this planet", regionIndex, mPlanetDef.numRegions));
        }

        return mPlanetRegions[regionIndex];
    }

    public void FinalizePlanetInitialization(int minDifficulty)
    {
        AssignLayerDifficulties(minDifficulty);
        AssignRegionAndAreaNumbers();

        mMetersPerBlockRow = ((float)mPlanetDef.metersToCore / (float)numDiggableLayers);
    }

    // Just assigns difficulties to the planet layers - does not create hp or money or anything because that can change over time
    // due to upgrades/boosts/frenzies/sale
    private void AssignLayerDifficulties(int minDifficulty)
    {
        double layer = 0;
        double difficulty = minDifficulty - mPlanetDef.difficultyIncreasePerArea;
        int totalNumAreas = 0;

        // Calculate difficulties for each level
        for (int iii = 0; iii < mPlanetRegions.Count; iii++)
        {
            PlanetRegion planetRegion = mPlanetRegions[iii];
            totalNumAreas += planetRegion.areas.Count;

            for (int jjj = 0; jjj < planetRegion.areas.Count; jjj++)
            {
                PlanetArea planetArea = planetRegion.areas[jjj];

                if (!planetArea.isObsidianLayer && !planetArea.isCoreSampleLayer)
                {
                    difficulty += mPlanetDef.difficultyIncreasePerArea;
                }
                planetArea.difficulty = difficulty;

                layer += planetArea.numLayers;
            }
        }
    }

    // Assign the indices into our list of planet areas and into our list of region areas
    // and also the indices for obsidian areas and core sample areas.
    private void AssignRegionAndAreaNumbers()
    {
        int numObsidianAreas = 0;
        int numCoreSampleAreas = 0;
        int numNormalAreas = 0;

        // This is called when we're completely done with initialization.
        // Take this opportunity to gather up info about where we are in the planet (i.e. what region we're in and the global area number of the current area)
        // and send that info to the planet area.

        mNumCoreSampleLayers = 0;

        for (int regionIndex = 0; regionIndex < mPlanetRegions.Count; regionIndex++)
        {
            PlanetRegion region = mPlanetRegions[regionIndex];

            region.SetPlanetRegionNumber(regionIndex);

            int regionAreaIndexTracker = 0;
            for (int areaIndex = 0; areaIndex < region.areas.Count; areaIndex++)
            {
                PlanetArea area = region.areas[areaIndex];

                if(area.isObsidianLayer)
                {
                    area.SetPlanetObsidianAreaNumber(numObsidianAreas);
                    numObsidianAreas++;
                }
                else if (area.isCoreSampleLayer)
                {
                    area.SetPlanetCoreSampleAreaNumber(numCoreSampleAreas);
                    numCoreSampleAreas++;
                    mNumCoreSampleLayers += area.numLayers;
                }
                else
                {
                    area.SetPlanetAreaNumber(numNormalAreas);
                    numNormalAreas++;

                    area.SetRegionAreaNumber(regionAreaIndexTracker);
                    regionAreaIndexTracker++;
                }
            }
        }
    }

    // Number of normal block areas across all regions
    public int numNormalAreas
    {
        get
        {
            int numAreas = 0;
            for (int iii = 0; iii < mPlanetRegions.Count; iii++)
            {
                PlanetRegion region = mPlanetRegions[iii];
                numAreas += region.numNormalAreas;
            }
            return numAreas;
        }
    }

    // Number of block layers - doesn't count core sample layer since user can't dig down to it
    public int numDiggableLayers
    {
        get
        {
            return numLayers - numCoreSampleLayers + 1;
        }
    }

    // Total number of block layers - includes block layers + obsidian layers + core sample layers
    public int numLayers
    {
        get
        {
            int numLayers = 0;
            for (int iii = 0; iii < mPlanetRegions.Count; iii++)
            {
                numLayers += mPlanetRegions[iii].numLayers;
            }

            return numLayers;
        }
    }

    public int numCoreSampleLayers
    {
        get { return mNumCoreSampleLayers; }
    }

    // Distance in meters between block rows - divides the metersToCore distance by the diggable number of rows
    public float metersPerBlockRow
    {
        get { return mMetersPerBlockRow; }
    }

    // Number of meters to the core
    public int metersToPlanetCore
    {
        get { return mPlanetDef.metersToCore; }
    }

    // Returns the FIRST tile type for the layer (there could be others that you filter out later on)
    public int GetTileTypeIdForLayer(int layerIndex)
    {
        int currentLayer = 0;
        for (int iii = 0; iii < mPlanetRegions.Count; iii++)
        {
            currentLayer += mPlanetRegions[iii].numLayers;
            if (layerIndex < currentLayer)
            {
                return mPlanetRegions[iii].GetTileTypeIdForLayer(layerIndex);
            }
        }

        Debug.LogError(string.Format("Planet.GetTileTypeForLayer could not find a planet region containing layer with index {0}", layerIndex));
        return -1;
    }


    // Get misc info about a specific layer
    public void GetLayerInfo(int layerIndex, ref PlanetLayerInfo planetLayerInfo)
    {
        int currentLayer = 0;
        for (int iii = 0; iii < mPlanetRegions.Count; iii++)
        {
            currentLayer += mPlanetRegions[iii].numLayers;
            if (layerIndex < currentLayer)
            {
                mPlanetRegions[iii].GetLayerInfo(layerIndex, ref planetLayerInfo);
                planetLayerInfo.planetNumRegions = mPlanetDef.numRegions;
                return;
            }
        }

        Debug.LogError(string.Format("Planet.GetLayerInfo could not find a planet region containing layer with index {0}", layerIndex));
    }
}
