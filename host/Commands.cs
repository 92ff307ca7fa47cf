// The host's typed commands: wait SECONDS, tap PATH, key NAME, pause, resume, option NAME [VALUE], screen, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapTapDig.Host
{
	public static class Commands
	{
		// runs one command line; false when the program should end
		public static bool Execute(string line)
		{
			string[] parts = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return true;
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (parts[0])
				{
					case "wait": EngineLoop.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
					case "tap": Tap(arg); EngineLoop.RunFrame(); break;
					case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); EngineLoop.RunFrame(); break;
					case "pause": EngineLoop.SendApplicationPause(true); break;
					case "resume": EngineLoop.SendApplicationPause(false); EngineLoop.RunFrame(); break;
					case "option": Option(arg); EngineLoop.RunFrame(); break;
					case "screen": Console.Write(Screen()); break;
					case "quit": return false;
					default: Console.Error.WriteLine("unknown command: " + parts[0]); break;
				}
			}
			catch (Exception e)
			{
				EngineLoop.exceptionCount++;
				Console.Error.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e));
			}
			return true;
		}

		public static void Quit() { EngineLoop.SendApplicationQuit(); }

		#region Objects

		public static string PathOf(GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		// every active object, parents before children
		public static List<GameObject> ActiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Collect(root, list);
			return list;
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			if (!go.activeInHierarchy) return;
			list.Add(go);
			foreach (Transform child in go.transform) Collect(child.gameObject, list);
		}

		// by full path, by the end of a path, else by name
		public static GameObject Find(string path)
		{
			List<GameObject> all = ActiveObjects();
			GameObject found = all.Find(go => PathOf(go) == path);
			if (found == null) found = all.Find(go => PathOf(go).EndsWith("/" + path));
			if (found == null) found = all.Find(go => go.name == path);
			return found;
		}

		#endregion

		public static void Tap(string path)
		{
			GameObject go = Find(path);
			tk2dUIItem[] items = go == null ? new tk2dUIItem[0] : go.GetComponents<tk2dUIItem>();
			if (items.Length == 0) throw new ArgumentException("no tappable item at " + path);
			Input.SetPointer(go.transform.position, true);
			items[0].SimulateTap();
		}

		// calls an SROptions method (by name or display name), or sets/prints a property
		public static void Option(string arg)
		{
			string[] parts = arg.Split(new char[] { ' ' }, 2);
			object options = SROptions.Current ?? new SROptions();
			foreach (MethodInfo m in typeof(SROptions).GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				if (m.GetParameters().Length != 0 || m.IsSpecialName) continue;
				SROptions.DisplayNameAttribute display = m.GetCustomAttribute<SROptions.DisplayNameAttribute>();
				if (m.Name == parts[0] || (display != null && display.Name == arg)) { m.Invoke(options, null); return; }
			}
			PropertyInfo p = typeof(SROptions).GetProperty(parts[0]);
			if (p == null) throw new ArgumentException("no option " + arg);
			if (parts.Length > 1) p.SetValue(options, Convert.ChangeType(parts[1], p.PropertyType, CultureInfo.InvariantCulture));
			Console.WriteLine(parts[0] + " = " + p.GetValue(options));
		}

		// each active object's path with its visible text, and each tappable item
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in ActiveObjects())
			{
				foreach (Component c in go.GetComponents<Component>())
				{
					if (c is Behaviour && !((Behaviour)c).enabled) continue;
					PropertyInfo text = c is Transform ? null : c.GetType().GetProperty("text", typeof(string));
					string value = text == null ? null : (string)text.GetValue(c);
					if (!string.IsNullOrEmpty(value)) sb.AppendFormat("{0}: \"{1}\"\n", PathOf(go), value.Replace("\n", "\\n"));
					if (c is tk2dUIItem) sb.AppendFormat("{0} [tap]\n", PathOf(go));
				}
			}
			return sb.ToString();
		}
	}
}
