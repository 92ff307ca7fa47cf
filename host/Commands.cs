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

		// by full path, by the end of a path, else by name; "PATH#N" is the N-th (from 1) of the objects PATH matches
		public static GameObject Find(string path)
		{
			int hash = path.LastIndexOf('#'), n = 1;
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n)) path = path.Substring(0, hash);
			else n = 1;
			List<GameObject> all = ActiveObjects();
			List<GameObject> found = all.FindAll(go => PathOf(go) == path);
			if (found.Count == 0) found = all.FindAll(go => PathOf(go).EndsWith("/" + path));
			if (found.Count == 0) found = all.FindAll(go => go.name == path);
			return n >= 1 && n <= found.Count ? found[n - 1] : null;
		}

		#endregion

		public static void Tap(string path)
		{
			GameObject go = Find(path);
			tk2dUIItem[] items = go == null ? new tk2dUIItem[0] : go.GetComponents<tk2dUIItem>();
			if (items.Length == 0) throw new ArgumentException("no tappable item at " + path);
			GameObject cover = Cover(go);
			if (cover != null) { Console.WriteLine("tap: " + path + " is covered by " + PathOf(cover)); return; }
			foreach (BoxCollider collider in go.GetComponents<BoxCollider>())
				if (!collider.enabled) { Console.WriteLine("tap: " + path + " is disabled (its collider is off)"); return; }
			Input.SetPointer(go.transform.position, true);
			items[0].SimulateTap();
		}

		// as tk2d's touch ray stops at the nearest collider: an open popup's or dialog's full-screen overlay (a sliced
		// sprite the size of the screen, with its collider) takes the taps meant for the items behind it (larger z)
		static GameObject Cover(GameObject go)
		{
			foreach (GameObject o in ActiveObjects())
			{
				foreach (tk2dSlicedSprite s in o.GetComponents<tk2dSlicedSprite>())
					if (s.enabled && s.dimensions.x >= UnityEngine.Screen.width && s.dimensions.y >= UnityEngine.Screen.height
						&& o.transform.position.z < go.transform.position.z) return o;
			}
			return null;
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

		// each active object's path with its visible text (and Spine animation), each tappable item, then the sprites
		// shown (siblings showing the same sprite on one line, with their number)
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			Dictionary<string, int> sprites = new Dictionary<string, int>();
			Dictionary<string, string> firstSprites = new Dictionary<string, string>();
			foreach (GameObject go in ActiveObjects())
			{
				foreach (Component c in go.GetComponents<Component>())
				{
					if (c is Behaviour && !((Behaviour)c).enabled) continue;
					PropertyInfo text = c is Transform ? null : c.GetType().GetProperty("text", typeof(string));
					string value = text == null ? null : (string)text.GetValue(c);
					if (!string.IsNullOrEmpty(value)) sb.AppendFormat("{0}: \"{1}\"\n", PathOf(go), value.Replace("\n", "\\n"));
					if (c is tk2dUIItem) sb.AppendFormat("{0} [tap]\n", PathOf(go));
					Spine.TrackEntry anim = c is Spine.Unity.SkeletonAnimation ? ((Spine.Unity.SkeletonAnimation)c).state.GetCurrent(0) : null;
					if (anim != null) sb.AppendFormat("{0}: animation \"{1}\"\n", PathOf(go), anim.animationName);
					string sprite = c is tk2dBaseSprite ? ((tk2dBaseSprite)c).GetCurrentSpriteDef().name : null;
					if (sprite != null)
					{
						string key = (go.transform.parent == null ? "" : PathOf(go.transform.parent.gameObject)) + "/*: sprite \"" + sprite + "\"";
						int count;
						sprites.TryGetValue(key, out count);
						sprites[key] = count + 1;
						if (count == 0) firstSprites[key] = PathOf(go) + ": sprite \"" + sprite + "\"";
					}
				}
			}
			foreach (KeyValuePair<string, int> e in sprites)
				sb.AppendLine(e.Value == 1 ? firstSprites[e.Key] : e.Key.Replace("/*: sprite", string.Format("/*: {0} sprites", e.Value)));
			return sb.ToString();
		}
	}
}
