/*
 * Builds one region of the planet as an ordered list of areas, stacked from top to bottom. The Add
 * methods append areas and count each kind. Planet then gives the region its global starting layer
 * and its region number. The lookups walk the areas and add up their sizes to find the area that
 * holds a global layer index. They then hand that area the layer's offset inside it.
 */
using System.Collections.Generic;
using UnityEngine;

//*************************************************************************************
// PlanetRegion
//*************************************************************************************
public class PlanetRegion
{
    public List<PlanetArea> areas; // List of PlanetAreas that make up this region
    /// <summary>
    /// Set by SetStartIndex. Areas must be added before Planet.AddPlanetRegion runs, because Planet
    /// moves its next start index forward by this region's layer count at that moment.
    /// </summary>
    public int startIndex; // Global index of our first layer

    public int obsidianLayerTypeId;
    public int coreSampleLayerTypeId;

    private int mPlanetRegionNumber;
    private List<int> mTileTypeIds;
    private int mNumNormalAreas;
    private int mNumObsidianAreas;
    private int mNumCoreSampleAreas;

    public PlanetRegion(List<int> tileTypeIds, DefPlanet planetDef)
    {
        // The list is stored, not copied. Every normal area added later draws its per-layer tile
        // ids from it.
        mTileTypeIds = tileTypeIds;
        areas = new List<PlanetArea>();

        obsidianLayerTypeId = planetDef.obsidianTileId;
        coreSampleLayerTypeId = planetDef.coreSampleTileId;
    }

    // Add normal block layer area. Repeat N times.
    public void AddNormalArea(int numNormalLayers, int numRepetitions, RandomNumberGenerator randomGenerator)
    {
        // Each repetition builds a new area, so each gets its own random tile ids.
        for (int iii = 0; iii < numRepetitions; iii++)
        {
            PlanetArea area = new PlanetArea(numNormalLayers, 0, 0, mTileTypeIds, randomGenerator);
            areas.Add(area);

            mNumNormalAreas++;
        }
    }

    // Add obsidian area. Repeat N times.
    public void AddObsidianArea(int numObsidianLayers, int numRepetitions)
    {
        for (int iii = 0; iii < numRepetitions; iii++)
        {
            PlanetArea area = new PlanetArea(0, numObsidianLayers, 0, null, null);
            areas.Add(area);

            mNumObsidianAreas++;
        }
    }

    // Add core sample area.
    public void AddCoreSampleArea(int numCoreSampleLayers)
    {
        PlanetArea area = new PlanetArea(0, 0, numCoreSampleLayers, null, null);
        areas.Add(area);

        mNumCoreSampleAreas++;
    }

    public void SetPlanetRegionNumber(int planetRegionNumber)
    {
        mPlanetRegionNumber = planetRegionNumber;
    }

    public int numNormalAreas
    {
        get { return mNumNormalAreas; }
    }

    public int numLayers
    {
        get
        {
            int numLayers = 0;
            for(int areaIndex = 0; areaIndex < areas.Count; areaIndex++)
            {
                numLayers += areas[areaIndex].numLayers;
            }

            return numLayers;
        }
    }

    public void SetStartIndex(int layerStartIndex)
    {
        startIndex = layerStartIndex;

        // Each area starts where the one before it ended. For example, with start 10 and areas of
        // 5 and 1 layers, the starts are 10 and 15.
        for (int iii = 0; iii < areas.Count; iii++)
        {
            PlanetArea area = areas[iii];
            area.SetStartIndex(layerStartIndex);
            layerStartIndex += area.numLayers;
        }
    }

    // Get the first tile for the specified layer - could have more depending on your tile multiplier so be careful
    public int GetTileTypeIdForLayer(int layerIndex)
    {
        int areaStart = startIndex;
        for (int iii = 0; iii < areas.Count; iii++)
        {
            PlanetArea area = areas[iii];
            // The layer index is global, so it is compared with the running end of each area. For
            // example, with start 10 and areas of 5 normal, 1 obsidian and 4 normal layers, layer
            // 15 lands in the obsidian area, and layer 17 lands in the last area at offset 1.
            if (layerIndex < (areaStart + area.numLayers))
            {
                // Normal areas return their own per-layer id. Obsidian and core sample areas
                // return the single id for the whole region, taken from DefPlanet.
                if(area.IsNormalTile(layerIndex, layerIndex - areaStart))
                {
                    return area.GetTileTypeIdForLayer(layerIndex - areaStart);
                }
                else if(area.isObsidianLayer)
                {
                    return obsidianLayerTypeId;
                }
                else if(area.isCoreSampleLayer)
                {
                    return coreSampleLayerTypeId;
                }
            }

            areaStart += area.numLayers;
        }

        Debug.LogError("PlanetRegion.GetTileTypeForLayer could not find a planet area containing layer with index " + layerIndex);
        return -1;
    }

    // Get misc info about a specific layer
    public void GetLayerInfo(int layerIndex, ref PlanetLayerInfo planetLayerInfo)
    {
        int areaStart = startIndex;
        for (int iii = 0; iii < areas.Count; iii++)
        {
            PlanetArea area = areas[iii];
            if (layerIndex < (areaStart + area.numLayers))
            {
                // The area resets the info object, so the region fields must be written after this
                // call.
                area.GetLayerInfo(layerIndex, (layerIndex - areaStart), ref planetLayerInfo);
                planetLayerInfo.planetRegionNumber = mPlanetRegionNumber;
                planetLayerInfo.planetRegionNumNormalAreas = numNormalAreas;

                // This fills the tile id that PlanetArea leaves at -1 for non-normal areas.
                if(area.isObsidianLayer)
                {
                    planetLayerInfo.layerTileTypeId = obsidianLayerTypeId;
                }
                else if (area.isCoreSampleLayer)
                {
                    planetLayerInfo.layerTileTypeId = coreSampleLayerTypeId;
                }

                return;
            }

            areaStart += area.numLayers;
        }

        // When no area matches, the info object is left as it was before the call.
        Debug.LogError(string.Format("PlanetRegion.GetLayerInfo could not find a planet region containing layer with index {0}", layerIndex));
    }
}
