/*
 * Formats numbers for display. Below 1,000 it shows up to two decimals, and below a million it
 * uses thousands separators. Larger values get a truncated mantissa and a named suffix such as
 * million or billion. When scientific notation is on, or the value is past the last name, it shows
 * a mantissa followed by e and the exponent.
 */
using System;
using System.Globalization;

public static class DoubleExtensions
{
	private static readonly string[] s_SuffixPrefixes = { "m", "b", "tr", "quadr", "quint", "sext", "sept", "oct", "non", "dec",
		"undec", "duodec", "tredec", "quattuordec", "quindec", "sexdec", "septendec", "octodec", "novemdec", "vigint" };

	private static string[] s_Suffixes;
	private static bool s_UseScientificNotation;

	public static void Init()
	{
		// s_Suffixes[i] names 10^(6 + 3 * i): million, billion, trillion...
		s_Suffixes = new string[s_SuffixPrefixes.Length];
		for (int i = 0; i < s_SuffixPrefixes.Length; i++)
		{
			s_Suffixes[i] = s_SuffixPrefixes[i] + "illion";
		}
	}

	public static void SetUseScientificNotation(bool useScientificNotation)
	{
		s_UseScientificNotation = useScientificNotation;
	}

	public static string SpecialFormat(this double value)
	{
		if (s_Suffixes == null)
		{
			Init();
		}

		double abs = Math.Abs(value);
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
		if (abs < 1000.0)
		{
			return TruncateToHundredths(value).ToString("0.##", CultureInfo.InvariantCulture);
		}
		if (abs < 1e6 && !s_UseScientificNotation)
		{
			return Math.Truncate(value).ToString("#,##0", CultureInfo.InvariantCulture);
		}

		// For example, 12,345,678 gives exponent 7 and suffixIndex 7 / 3 - 2 = 0, which is
		// million. Its mantissa is 12345678 / 10^6 = 12.345678, truncated to 12.34, so the result
		// is "12.34 million".
		int exponent = (int)Math.Floor(Math.Log10(abs));
		// Guards against Log10 rounding up for a value just below a power of ten, which would
		// leave a mantissa under 1.
		if (abs / Math.Pow(10, exponent) < 1.0)
		{
			exponent--;
		}
		int suffixIndex = exponent / 3 - 2;
		if (s_UseScientificNotation || suffixIndex >= s_Suffixes.Length)
		{
			double sciMantissa = TruncateToHundredths(value / Math.Pow(10, exponent));
			return sciMantissa.ToString("0.00", CultureInfo.InvariantCulture) + "e" + exponent;
		}

		double mantissa = TruncateToHundredths(value / Math.Pow(10, (suffixIndex + 2) * 3));
		return mantissa.ToString("0.##", CultureInfo.InvariantCulture) + " " + s_Suffixes[suffixIndex];
	}

	private static double TruncateToHundredths(double value)
	{
		// the small offset keeps 1.23 from showing as 1.22 when 123 is stored as 122.999...
		return Math.Truncate(value * 100.0 + Math.Sign(value) * 1e-6) / 100.0;
	}
}
