// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): a key/value store kept in the file
// playerprefs.txt under Application.persistentDataPath, one "type key = value" line per entry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> sValues;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (sValues != null) return sValues;
				sValues = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return sValues;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3) continue;
					string key = Unescape(parts[1]);
					string value = Unescape(parts[2]);
					if (parts[0] == "i") sValues[key] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (parts[0] == "f") sValues[key] = float.Parse(value, CultureInfo.InvariantCulture);
					else sValues[key] = value;
				}
				return sValues;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		/// <summary>
		/// The whole store is written to its file on every SetString. Unity writes PlayerPrefs to
		/// disk only on Save or when the application quits.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		// the store is read again from its file (a test's fresh start after TAPTAPDIG_DATA changed)
		public static void Reload() { sValues = null; }
	}
}
