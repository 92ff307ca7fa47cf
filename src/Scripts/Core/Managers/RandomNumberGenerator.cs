/*
 * Wraps one System.Random per instance, so draws come from a private stream that can be seeded,
 * separate from the shared UnityEngine.Random state. Two instances built with the same seed yield
 * the same sequence. The integer, float and double helpers map that stream onto ranges. The two
 * ChanceRoll overloads build on the integer and float helpers, and RunTests drives sample loops
 * over them.
 */
using UnityEngine;
using System;

//Too bad Random.InitState doesn't "just" work.
public class RandomNumberGenerator
{
    private System.Random mRandom;

    public RandomNumberGenerator()
    {
        mRandom = new System.Random();
    }

    public RandomNumberGenerator(int seed)
    {
        mRandom = new System.Random(seed);
    }

    /// <summary>
    /// The max is exclusive. An empty or reversed range returns minValue rather than reaching Next,
    /// which throws when min exceeds max.
    /// </summary>
    public int RandomIntFromRange(int minValue, int maxValue)
    {
        if (maxValue <= minValue)
        {
            return minValue;
        }
        return mRandom.Next(minValue, maxValue);
    }

    public int RandomIntFromRangeInclusive(int minValue, int maxValue)
    {
        // Adding one makes the max inclusive, so (1, 6) draws 1 through 6. With maxValue at
        // int.MaxValue the sum wraps negative, and the guard returns minValue.
        return RandomIntFromRange(minValue, maxValue + 1);
    }

    public float RandomFloatFromRangeInclusive(float minValue, float maxValue)
    {
        // Scales NextDouble's fraction into the span, so 5 to 125 with a fraction of 0.5 gives 65.
        return minValue + (float)mRandom.NextDouble() * (maxValue - minValue);
    }

    public double RandomDoubleFromRange(double minValue, double maxValue)
    {
        return mRandom.NextDouble() * (maxValue - minValue) + minValue;
    }

    public bool ChanceRoll(int chance = 50)
    {
        if (chance <= 0)
        {
            return false;
        }
        if (chance >= 100)
        {
            return true;
        }

        // Draws 0 to 99 and passes for values below chance, so chance 5 passes on 0 through 4,
        // five outcomes in 100.
        int randomValue = RandomIntFromRange(0, 100);
        if (randomValue >= chance)
        {
            return false;
        }
        return true;
    }

    public bool ChanceRoll(float chance = 0.5f)
    {
        if (chance <= 0f)
        {
            return false;
        }
        if (chance >= 1f)
        {
            return true;
        }

        float randomValue = RandomFloatFromRangeInclusive(0f, 1f);
        if (randomValue >= chance)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Samples each helper a million times, keeping the min and max found or the true and false
    /// tallies in locals.
    /// </summary>
    public void RunTests()
    {
        TestRandomFloatRangeInclusive(5f, 125.0f, 1000000);
        TestChanceRollInt(5, 1000000);
        TestChanceRollFloat(0.75f, 1000000);
    }

    void TestRandomFloatRangeInclusive(float minValue, float maxValue, int numIterations)
    {
        float minFound = float.MaxValue;
        float maxFound = float.MinValue;
        for (int i = 0; i < numIterations; i++)
        {
            float random = RandomFloatFromRangeInclusive(minValue, maxValue);
            if (random < minFound) minFound = random;
            if (random > maxFound) maxFound = random;
        }
    }

    void TestChanceRollInt(int valueToCheck, int numRolls)
    {
        int trueCount = 0;
        int falseCount = 0;
        for (int i = 0; i < numRolls; i++)
        {
            bool random = ChanceRoll(valueToCheck);
            if (random)
            {
                trueCount++;
            }
            else
            {
                falseCount++;
            }
        }
    }

    void TestChanceRollFloat(float valueToCheck, int numRolls)
    {
        int trueCount = 0;
        int falseCount = 0;
        for (int i = 0; i < numRolls; i++)
        {
            bool random = ChanceRoll(valueToCheck);
            if (random)
            {
                trueCount++;
            }
            else
            {
                falseCount++;
            }
        }
    }
}
