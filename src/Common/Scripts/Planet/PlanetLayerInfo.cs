/*
 * Holds a mutable record of everything known about one planet layer, and one instance is reused
 * across lookups. PlanetArea.GetLayerInfo resets it and fills the area fields, then PlanetRegion
 * adds the region fields and Planet adds the region count. The hp and money fields are not written
 * by the lookup chain. The fossil fields are set by CalculateBonusFossils.
 */
using System;

//*************************************************************************************
// PlanetLayerInfo
// Class to hold misc info about a planet layer
// Used by PlanetArea.GetLayerInfo and PlanetRegion.GetLayerInfo and Planet.GetLayerInfo
//*************************************************************************************
public class PlanetLayerInfo
{
    public int planetRegionNumber;
    public int planetAreaNumber;
    public int regionAreaNumber;
    public int planetObsidianAreaNumber;
    public int planetCoreSampleAreaNumber;
    public int layerNumberInArea; // layer number in area
    public int layerTileTypeId;
    public int planetAreaNumNormalLayers;
    public int planetAreaNumObsidianLayers;
    public int planetAreaNumCoreSampleLayers;
    public int planetRegionNumNormalAreas;
    public int planetNumRegions;
    public double difficulty;
    public double hp;
    public double hpRawValue;
    public double hpRawValueNoMultipliers;
    public double money;
    public double moneyRawValue;
    public double moneyRawValueNoMultipliers;
    public double fossils; // after all multipliers
    public double baseFossilsForDisplay;
    public double bonusFossilsForDisplay;
    public double coreSamples;
    public bool isObsidian;
    public bool isCoreSample;

    public PlanetLayerInfo()
    {
        Reset();
    }

    public void Reset()
    {
        planetRegionNumber = 0;
        // A value of -1 means the number does not apply to this layer's kind. Only the number for
        // the layer's kind is filled in afterwards.
        planetAreaNumber = -1;
        regionAreaNumber = -1;
        planetObsidianAreaNumber = -1;
        planetCoreSampleAreaNumber = -1;
        layerNumberInArea = 0;
        layerTileTypeId = -1;
        planetAreaNumNormalLayers = 0;
        planetAreaNumObsidianLayers = 0;
        planetAreaNumCoreSampleLayers = 0;
        planetRegionNumNormalAreas = 0;
        planetNumRegions = 0;
        difficulty = 0;
        hp = 0;
        hpRawValue = 0;
        hpRawValueNoMultipliers = 0;
        money = 0;
        moneyRawValue = 0;
        moneyRawValueNoMultipliers = 0;
        fossils = 0;
        baseFossilsForDisplay = 0;
        bonusFossilsForDisplay = 0;
        coreSamples = 0;
        isObsidian = false;
        isCoreSample = false;
    }

    public bool isFirstLayerInRegion
    {
        // This is true only at the top of the first normal area of a region. Obsidian and core
        // sample layers keep regionAreaNumber at -1, so they never count as first.
        get { return layerNumberInArea == 0 && regionAreaNumber == 0; }
    }

    public bool isFirstLayerInArea
    {
        get { return layerNumberInArea == 0; }
    }

    public bool isFinalLayerInArea
    {
        // This compares against the normal layer count only. In obsidian or core sample areas that
        // count is 0, so the target is -1 and the result is false.
        get { return layerNumberInArea == (planetAreaNumNormalLayers - 1); }
    }

    public int planetAreaTotalNumLayers
    {
        get { return (planetAreaNumNormalLayers + planetAreaNumObsidianLayers + planetAreaNumCoreSampleLayers); }
    }

    public void CalculateBonusFossils(double baseFossils)
    {
        fossils = baseFossils;
        fossils *= Singleton<ClickGame>.Instance.player.obsidianFossilsMultiplier;
        // Math.Round rounds halves to even by default. The 0.01 added first pushes exact halves
        // upward. For example, a base of 10 with a multiplier of 1.25 gives 12.5, which becomes
        // 12.51 and rounds to 13, so the bonus is 3.
        fossils = Math.Round(fossils + 0.01);

        baseFossilsForDisplay = baseFossils;
        bonusFossilsForDisplay = fossils - baseFossils;
    }
}
