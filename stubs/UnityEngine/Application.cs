// Stand-in for Unity's UnityEngine.Application, Screen, Debug and LayerMask (engine not available here).
// dataPath is the game's src/Assets folder; persistentDataPath is $TAPTAPDIG_DATA or a folder under the home;
// Quit raises quitRequested, which the host reads; the screen is a 750 x 1334 portrait phone.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Application
	{
		static string sDataPath;
		static string sPersistentDataPath;

		public static int targetFrameRate = -1;
		public static bool quitRequested { get; private set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string identifier { get { return "org.cytetec.taptapdig"; } }

		public static string dataPath
		{
			get { return sDataPath ?? (sDataPath = FindDataPath()); }
		}

		// host side: where the game's Assets folder is, when it can't be found from the working directory
		public static void SetDataPath(string path) { sDataPath = path.Replace('\\', '/').TrimEnd('/'); }

		// from the working directory, the program's folder, else this source file's folder (a build out of the tree)
		static string FindDataPath([System.Runtime.CompilerServices.CallerFilePath] string source = "")
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(source) })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (d.Name == "Assets" && d.Parent != null && d.Parent.Name == "src") return d.FullName;
					string candidate = Path.Combine(d.FullName, "src", "Assets");
					if (Directory.Exists(candidate)) return candidate;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		public static string persistentDataPath
		{
			get
			{
				if (sPersistentDataPath == null)
				{
					string path = Environment.GetEnvironmentVariable("TAPTAPDIG_DATA");
					if (string.IsNullOrEmpty(path))
						path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".taptapdig");
					Directory.CreateDirectory(path);
					sPersistentDataPath = path.TrimEnd('/');
				}
				return sPersistentDataPath;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

		public static void Quit()
		{
			Console.WriteLine("[Application.Quit]");
			quitRequested = true;
		}
	}

	public static class Screen
	{
		public static int width { get { return 750; } }
		public static int height { get { return 1334; } }
		public static ScreenOrientation orientation { get { return ScreenOrientation.Portrait; } set { } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
	}

	// Unity's built-in layers, then the project's own layers (taken from slot 8 on, in the order first named)
	public struct LayerMask
	{
		static readonly System.Collections.Generic.List<string> sNames = new System.Collections.Generic.List<string>
			{ "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public int value;

		public static string LayerToName(int layer) { return layer >= 0 && layer < sNames.Count ? sNames[layer] : ""; }
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			if (!sNames.Contains(name) && sNames.Count < 32) sNames.Add(name);
			return sNames.IndexOf(name);
		}
		public static implicit operator int(LayerMask mask) { return mask.value; }
	}
}
