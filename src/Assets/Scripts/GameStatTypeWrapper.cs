/*
 * Turns a game stat value into display text, using the stat's definition to choose between a time,
 * the special number format and a plain whole number.
 */
using System;
using System.Globalization;

public static class GameStatTypeWrapper
{
    public static string FormatValueForDisplay(GameStatType statType, double value)
    {
        DefGameStatType def = Singleton<DefDataManager>.Instance.GetGameStatTypeDef((int)statType);
        if (def.formatAsTime)
        {
            return Helpers.FormatTimeDaysHoursMinutesAndSeconds((int)value);
        }
        if (def.formatAsSpecialFormat)
        {
            return value.SpecialFormat();
        }
        // The value is floored first, so 1234567.9 shows as 1,234,567.
        return Math.Floor(value).ToString("#,##0", CultureInfo.InvariantCulture);
    }
}
