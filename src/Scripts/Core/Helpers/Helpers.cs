using System.Collections.Generic;
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.IO;

/// <summary>
/// Shared static helpers. All the format methods reuse s_stringBuilder, so they must run on one
/// thread at a time. Each returned string is a new copy, so a later call does not change an earlier
/// result.
/// </summary>
public static class Helpers
{
    /// <summary>
    /// This allows us to return strings without garbage generation.
    /// </summary>
    private static StringBuilder s_stringBuilder = new StringBuilder(20);

    /// <summary>
    /// Takes a timeInSeconds and returns a nicely formatted day/hr/min/sec string.
    /// </summary>
    public static string FormatTimeDaysHoursMinutesAndSeconds(int timeInSeconds)
    {
        // Splits whole seconds into days, hours, minutes and seconds. For example, 90061 gives 1
        // day, 1 hour, 1 minute and 1 second, formatted as "1:01:01:01". Days are never
        // zero-padded.
        int days = timeInSeconds / (60 * 60 * 24);
        timeInSeconds -= days * (60 * 60 * 24);
        int hours = timeInSeconds / (60 * 60);
        timeInSeconds -= hours * (60 * 60);
        int minutes = timeInSeconds / 60;
        timeInSeconds -= minutes * 60;
        int seconds = timeInSeconds;

        // Setting Length to 0 clears the shared builder but keeps its capacity, so repeated calls
        // don't allocate a new buffer.
        s_stringBuilder.Length = 0;
        s_stringBuilder.Append(days.ToString());
        s_stringBuilder.Append(":");
        if (hours < 10)
        {
            s_stringBuilder.Append("0");
        }
        s_stringBuilder.Append(hours.ToString());
        s_stringBuilder.Append(":");
        if (minutes < 10)
        {
            s_stringBuilder.Append("0");
        }
        s_stringBuilder.Append(minutes.ToString());
        s_stringBuilder.Append(":");
        if (seconds < 10)
        {
            s_stringBuilder.Append("0");
        }
        s_stringBuilder.Append(seconds.ToString());

        return s_stringBuilder.ToString();
    }

    /// <summary>
    /// Takes a timeInSeconds and returns a nicely formatted hours:minutes:seconds string.
    /// </summary>
    public static string FormatTimeHoursMinutesAndSeconds(int timeInSeconds, bool showLeadingZeroForHours = true)
    {
        // Hours are not wrapped at 24, so 90061 gives "25:01:01". With showLeadingZeroForHours
        // false, 3661 gives "1:01:01".
        int hours = timeInSeconds / (60 * 60);
        timeInSeconds -= hours * (60 * 60);
        int minutes = timeInSeconds / 60;
        timeInSeconds -= minutes * 60;
        int seconds = timeInSeconds;

        s_stringBuilder.Length = 0;
        if (hours < 10 && showLeadingZeroForHours)
        {
            s_stringBuilder.Append("0");
        }
        s_stringBuilder.Append(hours.ToString());
        s_stringBuilder.Append(":");
        if (minutes < 10)
        {
            s_stringBuilder.Append("0");
        }
        s_stringBuilder.Append(minutes.ToString());
        s_stringBuilder.Append(":");
        if (seconds < 10)
        {
            s_stringBuilder.Append("0");
        }
        s_stringBuilder.Append(seconds.ToString());

        return s_stringBuilder.ToString();
    }

    /// <summary>
    /// Takes a timeInSeconds as a float and returns a nicely formatted minutes:seconds string.
    /// </summary>
    public static string FormatTimeMinutesAndSeconds(float timeInSeconds, bool showDecimal = false)
    {
        s_stringBuilder.Length = 0;
        // Minutes are not wrapped at 60. With showDecimal, 125.5 gives 2 minutes and 5.5 seconds,
        // formatted as "02:05.5". Without it the seconds are floored, giving "02:05".
        float minutes = Mathf.Floor(timeInSeconds / (60));
        timeInSeconds -= minutes * (60);
        float seconds = showDecimal ? timeInSeconds : Mathf.Floor(timeInSeconds);

        if (minutes < 10)
        {
            s_stringBuilder.Append("0");
        }
        s_stringBuilder.Append(minutes.ToString());
        s_stringBuilder.Append(":");
        if (seconds < 10)
        {
            s_stringBuilder.Append("0");
        }
        s_stringBuilder.Append(seconds.ToString());

        return s_stringBuilder.ToString();
    }

    /// <summary>
    /// Gets the iso formatted date with milliseconds.
    /// </summary>
    // % https://stackoverflow.com/questions/114983/given-a-datetime-object-how-do-i-get-an-iso-8601-date-in-string-format
    public static string GetIsoFormattedDate()
    {
        // Despite the method name, this is a compact local-time stamp, not ISO separators. The
        // date and time are joined by an underscore, followed by five fractional-second digits.
        return DateTime.UtcNow.ToLocalTime().ToString("yyyyMMdd_HHmmss.fffff");
    }

    /// <summary>
    /// Gets the depth in meters (use string + int so can be easily localized)
    /// </summary>
    public static string GetFormattedDepth(int depthInMeters)
    {
        // Below 1000 the value is shown in whole meters. From 1000 up it is shown in kilometers
        // with two decimals, so 1500 puts "1.50" into [depth]. The decimal separator follows the
        // current culture.
        if (depthInMeters < 1000)
            return L.Get("DepthMeters").Replace("[depth]", depthInMeters.ToString());
        else
            return L.Get("DepthKilometers").Replace("[depth]", (depthInMeters / 1000f).ToString("0.00"));
    }

    /// <summary>
    /// Selects a random object out of a list of them, using the weights to determine the chance of selecting each item.
    /// The seeded Random is used to make the selection, and is passed in by the caller. This allows this routine to be deterministic and repeatable.
    /// </summary>
    public static T WeightedChanceSelect<T>(List<T> objects, int[] weights, System.Random seededRandomizer)
    {
        // Precondition: objects is non-empty and weights has at least objects.Count entries. Extra
        // weights are ignored.
        int sumOfWeights = 0;
        for (int i = 0; i < objects.Count; i++)
        {
            sumOfWeights += weights[i];
        }

        T returnObj = objects[0];
        // Picks a value in 1..sum. With weights {2,0,3}, the sum is 5: rolls 1-2 pick the first
        // object and 3-5 pick the third. Zero weights are skipped because neither branch runs for
        // them. If every weight is 0, the loop finishes and the last object is returned.
        int randomValue = seededRandomizer.Next(1, sumOfWeights + 1); //Next exclusive, need 1 - weights inclusive
        for (int i = 0; i < objects.Count; i++)
        {
            returnObj = objects[i];
            if (weights[i] > 0 && randomValue <= weights[i])
            {
                break;
            }
            else if (weights[i] > 0)
            {
                randomValue -= weights[i];
            }
        }

        return returnObj;
    }

    /// <summary>
    /// Selects a random object out of a list of them, using the weights to determine the chance of selecting each item.
    /// </summary>
    public static T WeightedChanceSelect<T>(List<T> objects, int[] weights)
    {
        int sumOfWeights = 0;
        for (int i = 0; i < objects.Count; i++)
        {
            sumOfWeights += weights[i];
        }

        T returnObj = objects[0];
        // Same selection rule as the seeded overload, but it draws from Unity's global generator.
        // It is repeatable only after SetRandomSeed.
        int randomValue = RandomIntFromRangeInclusive(1, sumOfWeights); //Max value is the number of weights
        for (int i = 0; i < objects.Count; i++)
        {
            returnObj = objects[i];
            if (weights[i] > 0 && randomValue <= weights[i])
            {
                break;
            }
            else if (weights[i] > 0)
            {
                randomValue -= weights[i];
            }
        }

        return returnObj;
    }

    /// <summary>
    /// Selects a random object out of a list of them, using the weights to determine the chance of selecting each item.
    /// </summary>
    public static T WeightedChanceSelect<T>(List<T> objects, List<int> weights)
    {
        int sumOfWeights = 0;
        for (int i = 0; i < objects.Count; i++)
        {
            sumOfWeights += weights[i];
        }

        T returnObj = objects[0];
        // Same rule as the array overload, using List weights.
        int randomValue = RandomIntFromRangeInclusive(1, sumOfWeights); //Max value is the number of weights
        for (int i = 0; i < objects.Count; i++)
        {
            returnObj = objects[i];
            if (weights[i] > 0 && randomValue <= weights[i])
            {
                break;
            }
            else if (weights[i] > 0)
            {
                randomValue -= weights[i];
            }
        }

        return returnObj;
    }

    /// <summary>
    /// Shuffle the list using the Fisher-Yates method (note that it modifies the list passed in).
    /// Important to note that this doesn't alloc, but rearranges the elements inside the list you pass. Copy it if you need the original list to be untouched :3
    /// </summary>
    public static void ShuffleFisherYates<T>(List<T> list)
    {
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            // rnd falls in i..count-1. Allowing an element to swap with itself is what keeps every
            // ordering equally likely. This draws from Unity's global generator.
            int rnd = i + RandomIntFromRange(0, count - i);
            T selectedObj = list[rnd];
            list[rnd] = list[i];
            list[i] = selectedObj;
        }
    }

    public static void ShuffleFisherYates<T>(T[] array)
    {
        int length = array.Length;
        for (int i = 0; i < length; i++)
        {
            // Same swap rule as the List overload.
            int rnd = i + RandomIntFromRange(0, length - i);
            T selectedObj = array[rnd];
            array[rnd] = array[i];
            array[i] = selectedObj;
        }
    }

    /// <summary>
    /// Calculates the MD5 hash of the string passed in and returns the result back as a lowercase hex string.
    /// </summary>
    public static string CalculateMD5(string strToEncrypt)
    {
        // The string is hashed as UTF-8 bytes. Convert.ToString with base 16 gives lowercase
        // digits. Padding each byte to two digits turns 16 bytes into 32 characters, so the final
        // PadLeft never changes the length.
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = "";
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

    /// <summary>
    /// Gets the file contents with a read-only fileStream setup with a ReadWrite FileShare flag, so files that
    /// are open elsewhere can still be read. Returns null if the file doesn't exist.
    /// </summary>
    public static string GetFileContents(string fileName)
    {
        bool fileExists = File.Exists(fileName);
        if (!fileExists)
        {
            return null;
        }

        // FileShare.ReadWrite lets this open a file that another process has open for writing.
        // Closing the reader also closes the FileStream.
        FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        StreamReader sr = new StreamReader(fs);
        string fileContents = sr.ReadToEnd();
        sr.Close();

        return fileContents;
    }

    //% https://stackoverflow.com/questions/3278504/setting-the-random-state-in-a-system-random-instance


    /// <summary>
    /// Initializes the random number seed.
    /// </summary>
    public static void SetRandomSeed(int seed)
    {
        // This seeds Unity's global generator, which RandomIntFromRange, ChanceRoll, the shuffles
        // and the unseeded WeightedChanceSelect overloads use. The System.Random overload and
        // RandomNumberGenerator are not affected.
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>
    /// Gets a random integer, exclusive of the max value. Returns minValue if the range is empty.
    /// </summary>
    public static int RandomIntFromRange(int minValue, int maxValue)
    {
        // An empty or reversed range returns minValue instead of drawing a value.
        if (maxValue <= minValue)
        {
            return minValue;
        }
        return UnityEngine.Random.Range(minValue, maxValue);
    }

    /// <summary>
    /// Gets a random integer, inclusive of the range values.
    /// </summary>
    public static int RandomIntFromRangeInclusive(int minValue, int maxValue)
    {
        // UnityEngine.Random.Range excludes the maxValue in the range, so fix that...
        return RandomIntFromRange(minValue, maxValue + 1);
    }

    /// <summary>
    /// Gets a random float, inclusive of the range values.
    /// </summary>
    public static float RandomFloatFromRangeInclusive(float minValue, float maxValue)
    {
        // Unity's float Range can return either end value.
        return UnityEngine.Random.Range(minValue, maxValue);
    }

    /// <summary>
    /// Performs a chance roll -- returns true or false based on the chance (1-100% expressed as 1-100)
    /// </summary>
    public static bool ChanceRoll(int chance = 50)
    {
        if (chance <= 0)
        {
            return false;
        }
        if (chance >= 100)
        {
            return true;
        }

        // Draws 0..99, and values below chance win, so a chance of 5 succeeds on 5 of 100
        // outcomes.
        int randomValue = UnityEngine.Random.Range(0, 100);
        if (randomValue >= chance)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Performs a chance roll -- returns true or false based on the chance (0-1 expressed as 0-1)
    /// </summary>
    public static bool ChanceRoll(float chance = 0.5f)
    {
        if (chance <= 0f)
        {
            return false;
        }
        if (chance >= 1f)
        {
            return true;
        }

        // A roll exactly equal to chance loses. A roll of 1f always loses here, because any chance
        // of 1 or more has already returned true.
        float randomValue = UnityEngine.Random.Range(0f, 1f);
        if (randomValue >= chance)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Performs a chance roll -- returns true or false based on the chance (0-1 expressed as 0-1)
    /// </summary>
    public static bool ChanceRoll(double chance = 0.5)
    {
        if (chance <= 0f)
        {
            return false;
        }
        if (chance >= 1f)
        {
            return true;
        }

        // The double chance is narrowed to float for the comparison.
        float randomValue = UnityEngine.Random.Range(0f, 1f);
        if (randomValue >= (float)chance)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Gets a random degree inside the arc defined by minDegrees and maxDegrees.
    /// </summary>
    public static Vector2 RandomInsideArc(float minDegrees, float maxDegress)
    {
        // The bounds are given in degrees and converted to radians before the pick. The result is
        // a unit vector, where 0 degrees points along +x and angles increase counterclockwise.
        float degrees = RandomFloatFromRangeInclusive(minDegrees * Mathf.Deg2Rad, maxDegress * Mathf.Deg2Rad);
        return new Vector2(Mathf.Cos(degrees), Mathf.Sin(degrees));
    }

    /// <summary>
    /// Rounds up to the value passed in, nearest for example if you pass in 10, it will ceiling to the next multiple of 10, 
    /// 12 -> 20 for example.
    /// </summary>
    public static double RoundUpToNearest(double theValue, double nearest)
    {
        // nearest must be non-zero. Exact multiples are unchanged (20 stays 20), and negatives
        // round toward zero (-12 with 10 gives -10).
        return Math.Ceiling(theValue / nearest) * nearest;
    }

    /// <summary>
    /// Creates an instance of the GameObject prefab and returns the instance's monobehaviour script of type T.
    /// </summary>
    public static T CreateInstance<T>(string prefabName) where T : MonoBehaviour
    {
        // The name is a path relative to a Resources folder, without a file extension.
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Helpers.CreateInstance for prefab named {0} but that prefab doesn't exist", prefabName);
        }
        GameObject instance = GameObject.Instantiate(prefab);
        // GetComponent looks only on the root of the new instance and returns null if T isn't
        // there.
        T monoScript = instance.GetComponent<T>();
        return monoScript;
    }

    /// <summary>
    /// Creates an instance of the GameObject prefab and returns the instance's monobehaviour script of type T.
    /// </summary>
    public static T CreateInstance<T>(string prefabName, Transform parent) where T : MonoBehaviour
    {
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Helpers.CreateInstance for prefab named {0} but that prefab doesn't exist", prefabName);
        }
        GameObject instance = GameObject.Instantiate(prefab);
        // SetParent without the second argument keeps the instance's world position.
        instance.transform.SetParent(parent);
        T monoScript = instance.GetComponent<T>();
        return monoScript;
    }

    /// <summary>
    /// Creates an instance of the GameObject prefab and returns the instance's monobehaviour script of type T.
    /// </summary>
    public static T CreateInstance<T>(GameObject prefab) where T : MonoBehaviour
    {
        GameObject instance = GameObject.Instantiate(prefab);
        T monoScript = instance.GetComponent<T>();
        return monoScript;
    }

    /// <summary>
    /// Creates an instance of the GameObject prefab and returns the instance's monobehaviour script of type T.
    /// </summary>
    public static T CreateInstance<T>(GameObject prefab, Transform parent, bool worldPositionStays = true) where T : MonoBehaviour
    {
        GameObject instance = GameObject.Instantiate(prefab);
        // Passing false applies the prefab's local position, rotation and scale relative to the
        // parent.
        instance.transform.SetParent(parent, worldPositionStays);
        T monoScript = instance.GetComponent<T>();
        return monoScript;
    }

    public static Color Color255(int r = 255, int g = 255, int b = 255, int a = 255)
    {
        // Maps 0-255 channels to 0-1, so 128 becomes about 0.502. The defaults give opaque white.
        return new Color((float)r / 255f, (float)g / 255f, (float)b / 255f, (float)a / 255f);
    }

    /// <summary>
    /// Simple linear interpolation from v1 to v2.
    /// </summary>
    public static double Lerp(double v1, double v2, double t)
    {
        // t is not clamped, so t = 2 extrapolates past v2.
        return v1 + (v2 - v1) * t;
    }

    /// <summary>
    /// Algorithmic formula to calculate the total price to level up an item x number of times, given the number of times
    /// that item has already been leveled up (numOwned) and the basePrice and price growthRateExponent.
    /// </summary>
    public static double CalculateTotalLevelUpCost(int numToBuy, int numOwned, double basePrice, double growthRateExponent)
    {
        // This is a geometric series: basePrice * g^k summed for k = numOwned to numOwned +
        // numToBuy - 1. With base 10, g 2, owned 1 and buying 2, the result is 10 * 2 * (4 - 1) /
        // 1 = 60, which is 20 + 40. growthRateExponent must not be 1.
        return basePrice * ((Math.Pow(growthRateExponent, numOwned) * (Math.Pow(growthRateExponent, numToBuy) - 1)) / (growthRateExponent - 1));
    }

    /// <summary>
    /// Algorithmic formula to calculate the max number of level ups we can buy with the number owned.
    /// </summary>
    public static int CalculateNumLevelUpsCanBuy(double moneyPlayerHas, int numOwned, double basePrice, double growthRateExponent)
    {
        // This inverts CalculateTotalLevelUpCost for numToBuy and floors the result. With money
        // 60, base 10, g 2 and owned 1: 60 * 1 / (10 * 2) + 1 = 4, and log2(4) = 2 levels.
        return (int)Math.Floor(Math.Log(((moneyPlayerHas) * (growthRateExponent - 1)) / (basePrice * Math.Pow(growthRateExponent, numOwned)) + 1, growthRateExponent));
    }

    /// <summary>
    /// Algorithmic formula to calculate the cost to purchase the next level of a hero skill, given the hero's base 
    /// cost, the hero level the skill is unlocked at, and how many levels of this skill we currently have.
    /// Note that this formula includes a fixed 3x cost multiplier.
    /// </summary>
    public static double CalculateHeroSkillCost(double heroLevelUpCostForSkillUnlockLevel, double heroBaseCost, int curSkillLevel, int heroLevelSkillUnlockedAt, double skillCostExponentBase, double costIncreaseCurveConstant)
    {
        // The exponent is the unlock level plus curSkillLevel times the curve constant. Math.Round
        // uses banker's rounding, so exact .5 values go to the even whole number.
        double cost = heroBaseCost * Math.Pow(skillCostExponentBase, heroLevelSkillUnlockedAt + (curSkillLevel * costIncreaseCurveConstant)) * 3;

        return Math.Round(cost);
    }

    /// <summary>
    /// Calculates the DPS increase that we would get by buying 'numLevelsToBuy' DPS levels, starting at 'curLevel'.
    /// </summary>
    public static double CalculateDpsIncrease(int numLevelsToBuy, int curLevel, double baseDps, double growthRateExponent)
    {
        // With linear calculations, each level adds exactly baseDps and growthRateExponent is
        // ignored.
        if (Constants.USE_LINEAR_DAMAGE_CALCULATIONS)
            return baseDps * (double)numLevelsToBuy;

        // This uses the same geometric series as CalculateTotalLevelUpCost, so growthRateExponent
        // must not be 1.
        return baseDps * (Math.Pow(growthRateExponent, curLevel) * (Math.Pow(growthRateExponent, numLevelsToBuy) - 1) / (growthRateExponent - 1));
    }

    /// <summary>
    /// Calculates the Damage increase that we would get by buying 'numLevelsToBuy' Damage levels, starting at 'curLevel'.
    /// </summary>
    public static double CalculateDamageIncrease(int numLevelsToBuy, int curLevel, double baseDamage, double growthRateExponent)
    {
        if (Constants.USE_LINEAR_DAMAGE_CALCULATIONS)
            return baseDamage * (double)numLevelsToBuy;

        // This uses the same series and the same linear switch as CalculateDpsIncrease.
        return baseDamage * (Math.Pow(growthRateExponent, curLevel) * (Math.Pow(growthRateExponent, numLevelsToBuy) - 1) / (growthRateExponent - 1));
    }

    /// <summary>
    /// Gets the screen extents in world space.
    /// </summary>
    public static Rect ScreenExtents => tk2dCamera.Instance.ScreenExtents;
    /// <summary>
    /// Each of these properties reads the camera's extents again on every access.
    /// </summary>
    public static float ScreenExtentsWidth => ScreenExtents.width;
    public static float ScreenExtentsHeight => ScreenExtents.height;
    public static float ScreenCenterX => ScreenExtentsWidth / 2;
    public static float ScreenCenterY => ScreenExtentsHeight / 2;

    /// <summary>
    /// This will check all the cameras in the Scene and layers of those cameras looking to see if any of the layers are rendered by multiple
    /// cameras -- this results in the layer drawing twice in very slightly different positions (based on the different frustum of the cameras)
    /// and creates a grainy look which looks awful.
    /// </summary>
    public static void CheckCameraLayersForDuplicateRendering()
    {
        Camera[] cameras = Camera.allCameras;
        //32 layers, see http://docs.unity3d.com/Documentation/ScriptReference/Camera-cullingMask.html
        const int LAYER_COUNT = 32;
        for (int layer = 0; layer < LAYER_COUNT; layer++)
        {
            int timesDrawn = 0;
            string cameraRenderingString = string.Empty;
            for (int cameraNum = 0; cameraNum < cameras.Length; cameraNum++)
            {
                int cullingMask = cameras[cameraNum].cullingMask;
                // This is true when the layer's bit is set in the mask. The test also holds for
                // layer 31, whose bit makes the int negative.
                if (cullingMask == (cullingMask | (1 << layer)))
                {
                    timesDrawn++;
                    if (timesDrawn == 1)
                    {
                        cameraRenderingString = cameras[cameraNum].gameObject.name;
                    }
                }
            }

            if (timesDrawn > 1)
            {
                Debug.LogError("Layer {0} -> {1} is being rendered by {2} cameras, should only be rendered by a single camera!", layer, LayerMask.LayerToName(layer), timesDrawn);
            }
        }
    }

    /// <summary>
    /// Shows a dialog asking the player to leave a review, if it hasn't been shown before.
    /// </summary>
    public static void CheckAndShowReviewPrompt(Action leaveReviewYesClickedCB)
    {
        // The flag is set right after showing the dialog, whatever the player answers, so the
        // prompt appears at most once per saved player data.
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.ASK_FOR_REVIEW_SHOWN))
        {
            // Show an offer to leave a review
            DialogDataYesNo dialogData = new DialogDataYesNo(
                L.Get("DialogLeaveReviewTitle"), // Title
                L.Get("DialogLeaveReview"), // Message
                null, // NoButtonClicked, no
                leaveReviewYesClickedCB, // YesButtonClicked, yes
                L.Get("ButtonNo"), // No string
                L.Get("ButtonYes"), // Yes string
                UiTransitionType.Grow); // Animation to use when showing
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogYesNo>("Leave review dialog", dialogData, true /* ignore if one is already showing */, 0.7f /* bg alpha */);
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.ASK_FOR_REVIEW_SHOWN);
        }
    }

    public static bool isIphoneX
    {
        get
        {
            return false;
        }
    }

    public static void CreateAppsFlyerManagerIfDoesNotExist(string sessionLogMessage)
    {
        if (!AppsFlyerManager.exists)
        {
            Session.Log(sessionLogMessage);
            // The manager is attached under the object named "Persistent" when it exists.
            // Otherwise null is passed.
            GameObject persistent = GameObject.Find("Persistent");
            if (persistent != null)
            {
                AppsFlyerManager.EnsureExists(persistent);
            }
            else
            {
                AppsFlyerManager.EnsureExists(null);
            }
        }
    }

    public static void ShowTapjoyNotAvailableDialog()
    {
        // The dialog is skipped while any other dialog is showing.
        if (!Singleton<ModalDialogManager>.Instance.dialogIsShowing)
        {
            DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("TapjoyNotAvailable"), UiTransitionType.Grow, null);
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Tapjoy show offerwall (Tapjoy not available)", dialogData, true /* ignore if one is already showing */, 0.7f /* bg alpha */);
        }
    }
}
