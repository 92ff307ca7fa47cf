/*
 * Builds a planet's layer layout from its definition and turns each layer's difficulty into hit
 * points, money and fossil or core sample rewards. The constructor fills a Planet with regions of
 * normal and obsidian areas, using one seeded random generator, and then finalizes it. After that,
 * GetLayerInfo asks the Planet for a layer's base data and applies the HP and money formulas on
 * top. Both formulas switch from a steep curve to a gentler one at difficulty 20, and the second
 * curve starts where the first ends, so values stay continuous. The private debug methods walk
 * sample layers and estimate dig durations.
 */
using System;
using System.Collections.Generic;

public class PlanetTimeline
{
    const int NUM_CORE_SAMPLE_LAYERS = 30;
    const double OBSIDIAN_HP_MULTIPLIER = 15.0;
    /// <summary>
    /// 375 times the base HP. Core sample layers also get a money multiplier of 0, so they pay no
    /// money.
    /// </summary>
    const double CORE_SAMPLE_HP_MULTIPLIER = 15.0 * 25.0;
    const double FOSSILS_FOR_DIFFICULTY_1 = 1;
    const double FOSSILS_FOR_DIFFICULTY_1000 = 1 * 1000 * 1000;
    const double FINAL_NORMAL_LAYER_IN_AREA_HP_MULTIPLIER = 5;
    const double INITIAL_DIFFICULTY_CUTOFF = 20;
    const double INITIAL_DIFFICULTY_CUTOFF_FOSSILS = 50;

    /// <summary>
    /// Indexed by tile type id, so id 3 becomes planet_{defId}_isotile_03.
    /// GetTileSpriteNameForLayer looks names up by the id the Planet reports for a layer.
    /// </summary>
    List<string> mRegionTileSpriteNames;

    DefPlanet mPlanetDef;
    Planet mPlanet;

    public PlanetTimeline(DefPlanet planetDef)
    {
        mPlanetDef = planetDef;

        mPlanet = new Planet(planetDef);

        mRegionTileSpriteNames = new List<string>();
        for(int i = 0; i < mPlanetDef.numTileTypesIncludingObsidian; i++)
        {
            mRegionTileSpriteNames.Add(string.Format("planet_{0}_isotile_{1}", mPlanetDef.defId, i.ToString("00")));
        }

        // Every region shares this one generator in order, so a given seed reproduces the same
        // block counts. Adding, removing or reordering calls that draw from it shifts every later
        // region.
        RandomNumberGenerator rngBlockCounts = new RandomNumberGenerator(planetDef.planetData.randomSeed);

        for (int i = 0; i < mPlanetDef.numRegions; i++)
        {
            PlanetRegion region = new PlanetRegion(mPlanetDef.GetPlanetRegionDef(i).isoTileIds, mPlanetDef);

            // Each repeat is a normal area followed by an obsidian area. Every region then closes
            // with one more obsidian area, and only the last region gets the core sample layers at
            // its very end.
            for (int j = 0; j < mPlanetDef.numRepeatsInRegion; j++)
            {
                region.AddNormalArea(10, mPlanetDef.normalAreasBeforeObsidianLayer, rngBlockCounts);
                region.AddObsidianArea(1, 1);
            }

            region.AddObsidianArea(1, 2);

            if (i == mPlanetDef.numRegions - 1)
            {
                region.AddCoreSampleArea(NUM_CORE_SAMPLE_LAYERS);
            }

            mPlanet.AddPlanetRegion(region);
        }

        // Called only once all regions are in place.
        mPlanet.FinalizePlanetInitialization(mPlanetDef.minDifficulty);
    }

    public string GetTileSpriteNameForLayer(int layerIndex)
    {
        return mRegionTileSpriteNames[mPlanet.GetTileTypeIdForLayer(layerIndex)];
    }

    public void GetLayerInfo(int layerIndex, ref PlanetLayerInfo planetLayerInfo)
    {
        mPlanet.GetLayerInfo(layerIndex, ref planetLayerInfo);
        
        // HP comes from the difficulty the Planet supplied. The NoMultipliers copy is taken before
        // any layer-type multiplier is applied.
        planetLayerInfo.hpRawValue = HpForDifficulty(planetLayerInfo.difficulty);
        planetLayerInfo.hpRawValueNoMultipliers = planetLayerInfo.hpRawValue;

        // Money multiplier is 1 for ordinary layers, 15 for obsidian, 5 for the last layer of an
        // area and 0 for core samples.
        double multiplier = 1.0;
        if (planetLayerInfo.isObsidian)
        {
            planetLayerInfo.hpRawValue *= OBSIDIAN_HP_MULTIPLIER;
            // The money multiplier is set before the player's obsidian HP reduction, so that
            // reduction lowers HP but not money.
            multiplier = OBSIDIAN_HP_MULTIPLIER;

			// apply planet obsidian hp reduction
			planetLayerInfo.hpRawValue *= Singleton<ClickGame>.Instance.player.obsidianLayerHpReduction;

            // Fossils grow with difficulty but never drop below 1. Difficulty 30 gives 6, then (6
            // - 3) / 3 = 1, and 1^1.3 = 1 fossil. Difficulty 100 gives 20, then 17 / 3 ≈ 5.67, and
            // ^1.3 ≈ 9.5, rounded up to 10.
            double adjustedDifficulty = planetLayerInfo.difficulty/ 5;
            double fossils = Math.Ceiling(Math.Pow(Math.Max(1, (adjustedDifficulty - 3) / 3), 1.3));
            planetLayerInfo.CalculateBonusFossils(fossils);
        }
        else if (planetLayerInfo.isCoreSample)
        {
            planetLayerInfo.hpRawValue *= CORE_SAMPLE_HP_MULTIPLIER;
            multiplier = 0.0;
            
            // A planet never completed yields one core sample. On later runs the layer instead
            // gives twice the obsidian fossil formula.
            if(mPlanetDef.planetData.numTimesCompleted == 0)
            {
                planetLayerInfo.coreSamples = 1;
            }
            else
            {
                double adjustedDifficulty = planetLayerInfo.difficulty / 5f;
                double bonusFossils = Math.Ceiling(Math.Pow(Math.Max(1, (adjustedDifficulty - 3) / 3), 1.3));
                bonusFossils *= 2;
                planetLayerInfo.CalculateBonusFossils(bonusFossils);
            }
        }
        else if(planetLayerInfo.isFinalLayerInArea)
        {
            planetLayerInfo.hpRawValue *= FINAL_NORMAL_LAYER_IN_AREA_HP_MULTIPLIER;
            multiplier = FINAL_NORMAL_LAYER_IN_AREA_HP_MULTIPLIER;
        }

        // Rounded HP includes every multiplier, while hpRawValue keeps the unrounded figure.
        planetLayerInfo.hp = Math.Round(planetLayerInfo.hpRawValue);

        double moneyBaseValue = 1.0;

        // Up to the cutoff, money grows 15% per difficulty step with a floor of 3. Difficulty 9
        // gives 1.15^8 ≈ 3.06, below 3.1, so it is set to 3, while difficulty 10 gives about 3.52.
        if (planetLayerInfo.difficulty <= INITIAL_DIFFICULTY_CUTOFF)
        {
            planetLayerInfo.moneyRawValueNoMultipliers = moneyBaseValue * Math.Pow(1.15, planetLayerInfo.difficulty - 1);
            
            if(planetLayerInfo.moneyRawValueNoMultipliers < 3.1)
            {
                // minimum money limit
                planetLayerInfo.moneyRawValueNoMultipliers = 3;
            }
        }
        else
        {
            // Past the cutoff, growth slows to 4% per step, starting from 1.15^19, the value at
            // difficulty 20, so the curve has no jump.
            planetLayerInfo.moneyRawValueNoMultipliers = moneyBaseValue * (Math.Pow(1.15, 19) * Math.Pow(1.04, planetLayerInfo.difficulty - INITIAL_DIFFICULTY_CUTOFF));
        }

        // A multiplier of 0 makes core sample layers pay no money.
        planetLayerInfo.moneyRawValue = planetLayerInfo.moneyRawValueNoMultipliers * multiplier;
        planetLayerInfo.money = Math.Round(planetLayerInfo.moneyRawValue);
    }

    public PlanetRegion GetPlanetRegion(int regionIndex) 
    {
        return mPlanet.GetPlanetRegion(regionIndex);
    }

    public int numRegions { get { return mPlanetDef.numRegions; } }

    public int numLayers { get { return mPlanet.numLayers; } }
    public int numDiggableLayers { get { return mPlanet.numDiggableLayers; } }

    public float metersPerBlockRow { get { return mPlanet.metersPerBlockRow; } }

    public double HpForDifficulty(double difficulty)
    {       
        // Difficulty 1 gives 50 HP and difficulty 2 gives 60. Past 20, growth drops from 20% to
        // 14.5% per step, starting from 50 * 1.2^19, so both branches agree at 20.
        if (difficulty <= INITIAL_DIFFICULTY_CUTOFF)
        {
            return INITIAL_DIFFICULTY_CUTOFF_FOSSILS * Math.Pow(1.2, difficulty - 1);
        }

        return INITIAL_DIFFICULTY_CUTOFF_FOSSILS * (Math.Pow(1.2, 19) * Math.Pow(1.145, difficulty - INITIAL_DIFFICULTY_CUTOFF));
    }

    /// <summary>
    /// Samples layers: the first 300, the first layer of each area, every 25th and every 1000th
    /// index, and the first core sample layer. It then tallies obsidian fossils across the whole
    /// planet and, for hero definition 0 at levels 0 to 99, divides level cost by base damage gain.
    /// </summary>
    void DebugInfo()
    {
        PlanetLayerInfo planetInfo = new PlanetLayerInfo();

        for (int i = 0; i < 300; i++)
        {
            PrintLayerInfo(i, ref planetInfo);
        }

        for (int i = 0; i < mPlanet.numLayers; i++)
        {
            GetLayerInfo(i, ref planetInfo);
            if(planetInfo.isFirstLayerInArea)
            {
                PrintLayerInfo(i, ref planetInfo);
            }
        }

        for (int i = 1; i < Math.Floor(mPlanet.numLayers / 25.0); i++)
        {
            PrintLayerInfo(i * 25, ref planetInfo);
        }

		for (int i = 1; i < Math.Floor(mPlanet.numLayers / 1000.0); i++)
		{
		    PrintLayerInfo(i * 1000, ref planetInfo);
		}

		// Matches the first of the 30 core sample layers when layers follow the order in which
		// regions and areas were added.
		PrintLayerInfo(mPlanet.numLayers - NUM_CORE_SAMPLE_LAYERS, ref planetInfo);

        PlanetTimeline.DebugTotalTime(60);
        PlanetTimeline.DebugTotalTime(30);
        PlanetTimeline.DebugTotalTime(15);
        PlanetTimeline.DebugTotalTime(10);
        PlanetTimeline.DebugTotalTime(5);
        PlanetTimeline.DebugTotalTime(1);

        double totalObsidianFossils = 0;
        int numObsidians = 0;

        planetInfo.Reset();
        for (int i = 0; i < mPlanet.numLayers; i++)
        {
            GetLayerInfo(i, ref planetInfo);

            if(planetInfo.isObsidian)
            {
                totalObsidianFossils += planetInfo.fossils;
                numObsidians++;
            }
        }

        DefHero heroDef = Singleton<DefDataManager>.Instance.GetHeroDef(0);

        for (int i = 0; i < 100; i++)
        {
            double damage = heroDef.totalClickDamageAtLevel(i, true);
            double baseIncrease = Helpers.CalculateDamageIncrease(1, i, heroDef.baseDamage, heroDef.damageMultiplier);
            double cost = heroDef.costForLevel(i);
            double dmgPerCostUnit = cost / baseIncrease;
        }
    }

    /// <summary>
    /// Only fetches the layer info into the caller's instance.
    /// </summary>
    void PrintLayerInfo(int layerId, ref PlanetLayerInfo planetLayerInfo)
    {
        GetLayerInfo(layerId, ref planetLayerInfo);
    }

    static void DebugTotalTime(float secondsPerRow)
    {
    }

    float DebugTotalHours(float secondsPerRow)
    {
        // Block rows to the core times seconds per row, converted to hours; 3600 rows at 1 second
        // each gives 1 hour.
        float numBlockRows = mPlanet.metersToPlanetCore / mPlanet.metersPerBlockRow;

        return (numBlockRows * secondsPerRow) / 60 / 60;
    }

    float DebugTotalDays(float secondsPerRow)
    {
        float numBlockRows = mPlanet.metersToPlanetCore / mPlanet.metersPerBlockRow;

        // Same figure as DebugTotalHours, divided by 24.
        return ((numBlockRows * secondsPerRow) / 60 / 60) / 24;
    }
}
