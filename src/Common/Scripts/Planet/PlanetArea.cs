/*
 * Describes one contiguous run of planet layers that are all one kind: normal block layers,
 * obsidian layers or core sample layers. The constructor fixes the layer counts and, for normal
 * areas, picks a tile type for every layer. Planet later writes the difficulty and the global and
 * per-region numbers into it. PlanetRegion turns a layer's global index into an index inside the
 * area and asks the area to fill a PlanetLayerInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//*************************************************************************************
// PlanetArea
// Class to represent how the planet is built
// Planet
//  - PlanetRegion
//    - PlanetArea
//      - PlanetTileType
//*************************************************************************************
public class PlanetArea
{
    /// <summary>
    /// These numbers are set by Planet.AssignRegionAndAreaNumbers, and only the ones that match the
    /// area's kind are set. The others keep their default of 0.
    /// </summary>
    private int mPlanetAreaNumber;
    private int mRegionAreaNumber;
    private int mPlanetObsidianAreaNumber;
    private int mPlanetCoreSampleAreaNumber;
    private int mNumNormalBlockLayers;
    private int mNumObsidianLayers;
    private int mNumCoreSampleLayers;

    /// <summary>
    /// Holds one tile type id per normal layer, indexed by the layer's position in the area. It
    /// stays null for obsidian and core sample areas.
    /// </summary>
    private List<int> mTileTypeIds;

    /// <summary>
    /// Written by Planet.AssignLayerDifficulties. Obsidian and core sample areas get the same value
    /// as the normal area before them.
    /// </summary>
    public double difficulty;

    public PlanetArea(int numNormalBlockLayers, int numObsidianLayers, int numCoreSampleLayers,
                        List<int> areaTileTypeIds = null, RandomNumberGenerator randomGenerator = null)
    {
        int planetAreaTotalLayers = (numNormalBlockLayers + numObsidianLayers + numCoreSampleLayers);

        // Exactly one kind may be non-zero. If it is, its count equals the total and the test
        // fails. For example, 3 normal and 2 obsidian give a total of 5, and 3 < 5 logs the error.
        // Construction still goes on after the log.
        if((numNormalBlockLayers > 0 && numNormalBlockLayers < planetAreaTotalLayers)
              || (numObsidianLayers > 0 && numObsidianLayers < planetAreaTotalLayers)
              || (numCoreSampleLayers > 0  && numCoreSampleLayers < planetAreaTotalLayers))
        {
            Debug.LogError("PlanetArea constructor - specified non-zero values for more than one of numNormalBlockLayers, numObsidianLayers, numCoreSampleLayers - this is not allowed, you can only set one of these to non-zero!");
        }

        mNumNormalBlockLayers = numNormalBlockLayers;
        mNumObsidianLayers = numObsidianLayers;
        mNumCoreSampleLayers = numCoreSampleLayers;


        // When there are normal layers, areaTileTypeIds and randomGenerator must be non-null,
        // because each layer draws its tile id from that list.
        if(mNumNormalBlockLayers > 0)
        {
            mTileTypeIds = new List<int>(mNumNormalBlockLayers);

            for (int iii = 0; iii < mNumNormalBlockLayers; iii++)
            {
                mTileTypeIds.Add(areaTileTypeIds[randomGenerator.RandomIntFromRange(0, areaTileTypeIds.Count)]);
            }
        }
    }

    public int numLayers
    {
        get { return mNumNormalBlockLayers + mNumObsidianLayers + mNumCoreSampleLayers; }
    }

    /// <summary>
    /// At most one count is non-zero, so at most one of these kind flags is true. An area with no
    /// layers of any kind has both flags false.
    /// </summary>
    public bool isObsidianLayer
    {
        get { return (mNumObsidianLayers > 0); }
    }

    public bool isCoreSampleLayer
    {
        get { return mNumCoreSampleLayers > 0; }
    }

    public void SetStartIndex(int startIndex)
    {

    }

    public void SetPlanetAreaNumber(int planetAreaNumber)
    {
        mPlanetAreaNumber = planetAreaNumber;
    }

    public void SetRegionAreaNumber(int regionAreaNumber)
    {
        mRegionAreaNumber = regionAreaNumber;
    }

    public void SetPlanetObsidianAreaNumber(int planetObsidianAreaNumber)
    {
        mPlanetObsidianAreaNumber = planetObsidianAreaNumber;
    }

    public void SetPlanetCoreSampleAreaNumber(int planetCoreSampleAreaNumber)
    {
        mPlanetCoreSampleAreaNumber = planetCoreSampleAreaNumber;
    }

    
    /// <summary>
    /// An out-of-range index is only logged. The result depends only on the area's kind, not on the
    /// layer.
    /// </summary>
    public bool IsNormalTile(int layerIndex, int layerIndexInArea)
    {
        if (layerIndexInArea >= numLayers)
        {
            Debug.LogError("PlanetArea.IsNormalTile invalid layer index: " + layerIndexInArea);
        }

        return (mNumNormalBlockLayers > 0);
    }
    
    public void GetLayerInfo(int layerIndex, int layerIndexInArea, ref PlanetLayerInfo planetLayerInfo)
    {
        // The shared info object is cleared first so that nothing from an earlier lookup is left
        // behind. Because of this, callers must set their own fields after this call, not before.
        planetLayerInfo.Reset();

        if (layerIndexInArea >= numLayers)
        {
            Debug.LogError("PlanetArea.GetLayerInfo invalid layer index: " + layerIndexInArea);
        }

        if (isObsidianLayer)
        {
            planetLayerInfo.isObsidian = true;
        }
        else if(isCoreSampleLayer)
        {
            planetLayerInfo.isCoreSample = true;
        }

        planetLayerInfo.difficulty = difficulty;

        if(planetLayerInfo.isObsidian)
        {
            planetLayerInfo.planetObsidianAreaNumber = mPlanetObsidianAreaNumber;
        }
        else if(planetLayerInfo.isCoreSample)
        {
            planetLayerInfo.planetCoreSampleAreaNumber = mPlanetCoreSampleAreaNumber;
        }
        else
        {
            planetLayerInfo.planetAreaNumber = mPlanetAreaNumber;
            planetLayerInfo.regionAreaNumber = mRegionAreaNumber;
        }

        planetLayerInfo.layerNumberInArea = layerIndexInArea;
        planetLayerInfo.planetAreaNumNormalLayers = mNumNormalBlockLayers;
        planetLayerInfo.planetAreaNumObsidianLayers = mNumObsidianLayers;
        planetLayerInfo.planetAreaNumCoreSampleLayers = mNumCoreSampleLayers;

        // Only normal areas have a tile list. For obsidian and core sample areas, layerTileTypeId
        // stays at -1 here and PlanetRegion fills it in.
        if (!isObsidianLayer && !isCoreSampleLayer)
        {
            planetLayerInfo.layerTileTypeId = mTileTypeIds[layerIndexInArea];
        }
    }

    /// <summary>
    /// Valid only for normal areas, and only with a layer index inside the area.
    /// </summary>
    public int GetTileTypeIdForLayer(int layerIndexInArea)
    {
        return mTileTypeIds[layerIndexInArea];
    }
}
