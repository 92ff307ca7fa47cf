using System.Collections.Generic;
using UnityEngine;

// Localised strings: one file per language, Resources/Strings/<language>.txt, with a "key=value" line per string
// ("\n" in a value is a line break); a key that the language's file lacks (or a language with no file) uses English
public static class L
{
    private const string STRINGS_FOLDER = "Strings/";
    private const string DEFAULT_LANGUAGE = "English";

    private static string mLanguage = DEFAULT_LANGUAGE;
    private static Dictionary<string, string> mStrings;
    private static HashSet<string> mMissingKeys = new HashSet<string>();

    public static string language
    {
        get { return mLanguage; }
        set
        {
            mLanguage = value;
            mStrings = null;
        }
    }

    public static string Get(string key)
    {
        if (mStrings == null)
        {
            LoadStrings();
        }

        string value;
        if (mStrings.TryGetValue(key, out value))
        {
            return value;
        }

        if (mMissingKeys.Add(key))
        {
            Debug.LogError(string.Format("L.Get - no string for key {0} in language {1}", key, mLanguage));
        }
        return "#" + key + "#";
    }

    // The key is built from a format, e.g. L.Get("DiggerName_{0}", defId)
    public static string Get(string keyFormat, params object[] args)
    {
        return Get(string.Format(keyFormat, args));
    }

    private static void LoadStrings()
    {
        mStrings = new Dictionary<string, string>();
        AddStrings(Resources.Load(STRINGS_FOLDER + DEFAULT_LANGUAGE) as TextAsset);
        if (mLanguage != DEFAULT_LANGUAGE)
        {
            AddStrings(Resources.Load(STRINGS_FOLDER + mLanguage) as TextAsset);
        }
    }

    private static void AddStrings(TextAsset textAsset)
    {
        if (textAsset == null)
        {
            return;
        }

        foreach (string line in textAsset.text.Split('\n'))
        {
            int separatorIndex = line.IndexOf('=');
            if (separatorIndex > 0)
            {
                mStrings[line.Substring(0, separatorIndex)] = line.Substring(separatorIndex + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
    }
}
