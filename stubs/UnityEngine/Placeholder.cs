// Stand-in for Unity's scene and prefab files (engine not available here; the game's scenes and prefabs are not
// in the project). On a placeholder object (a clone of a placeholder prefab or a scene object the host makes with
// GameObject.CreatePlaceholder) a component's null serialized references are filled before Awake: a field named
// "...Prefab" gets a placeholder prefab, any other a new child object named after the field, with that component;
// as Unity's serializer leaves them, strings, lists and arrays are never null and [Serializable] classes exist.
// Array and list lengths (and the few inspector values a job needs) come from Resources/placeholder_layout.txt,
// lines such as "tk2dUIExtTabContainerBottomLists.tabs = 6"; "Owner.field.member = value" sets a member of the
// component made for Owner's field (or given it by a "+" line); a reference's value names an object above it (the
// nearest of that name), or with a closing "/" ("cooldownParent/", "a/b/") the object to make the field's object under,
// even one made for a field declared later (a line waits for the objects its value names); "Owner.tabs[1] + Component"
// gives the object made for that field (or element) one more component; a list length may name the elements' component
// and, with a closing "/", their parent: "Owner.list = 3 tk2dTiledSprite", "Owner.list = 3 tk2dTiledSprite bgParent/".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholder
	{
		const int MAX_DEPTH = 4;

		static Dictionary<string, string> sLayout;
		static Dictionary<string, List<string>> sExtra;
		static Dictionary<Type, Type> sConcrete = new Dictionary<Type, Type>();
		// "Owner.field" keys of the component Make is adding, for lines "Owner.field.member = value"
		static List<string> sFieldKeys;
		static Type sFieldType;

		static Dictionary<string, string> Layout
		{
			get
			{
				if (sLayout != null) return sLayout;
				sLayout = new Dictionary<string, string>();
				sExtra = new Dictionary<string, List<string>>();
				string file = Path.Combine(Application.dataPath, "Resources", "placeholder_layout.txt");
				if (!File.Exists(file)) return sLayout;
				foreach (string line in File.ReadAllLines(file))
				{
					int eq = line.IndexOf('=');
					int plus = line.IndexOf('+');
					if (line.TrimStart().StartsWith("#")) continue;
					if (eq < 0 && plus > 0)
					{
						string key = line.Substring(0, plus).Trim();
						if (!sExtra.ContainsKey(key)) sExtra[key] = new List<string>();
						sExtra[key].Add(line.Substring(plus + 1).Trim());
					}
					if (eq < 0) continue;
					sLayout[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
				return sLayout;
			}
		}

		// a prefab template: an empty object that is never active nor awake, only cloned
		internal static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.mTemplate = true;
			go.mPlaceholder = true;
			return go;
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || f.Name.Contains("<")) return false;
			// Unity still serializes [HideInInspector] fields; here they are skipped and never
			// filled.
			if (f.IsDefined(typeof(HideInInspector), true)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsReference(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		static string LayoutValue(Type type, string field, List<string> fieldKeys)
		{
			string value;
			if (fieldKeys != null)
				foreach (string key in fieldKeys)
					if (Layout.TryGetValue(key + "." + field, out value)) return value;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				if (Layout.TryGetValue(t.Name + "." + field, out value)) return value;
			return null;
		}

		// a reference given by the layout: the nearest object of that name above (or at) the component's object,
		// else a child of that name (one made for another field: two fields on one object of the prefab)
		static object FindAbove(GameObject from, string name, Type type)
		{
			Transform found = null;
			for (Transform t = from.transform; t != null && found == null; t = t.parent)
				if (t.name == name) found = t;
			if (found == null) found = from.transform.Find(name);
			if (found == null) return null;
			return type == typeof(GameObject) ? (object)found.gameObject : found.gameObject.GetComponent(type);
		}

		internal static void Fill(Component c)
		{
			GameObject owner = c.gameObject;
			List<string> fieldKeys = null;
			if (sFieldType == c.GetType())
			{
				fieldKeys = sFieldKeys;
				sFieldKeys = null;
				sFieldType = null;
			}
			List<KeyValuePair<FieldInfo, string>> fields = new List<KeyValuePair<FieldInfo, string>>();
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) fields.Add(new KeyValuePair<FieldInfo, string>(f, LayoutValue(c.GetType(), f.Name, fieldKeys)));
			// a field whose value names objects waits for them, whatever the order of the fields: a value with n "/" is
			// taken at rank 2n, once the values with fewer "/" have made their objects; a reference ("a/b") at 2n + 1
			foreach (KeyValuePair<FieldInfo, string> field in fields.OrderBy(p => p.Value == null ? 0
				: p.Value.Split('/').Length * 2 - 2 + (IsReference(p.Key.FieldType) && !p.Value.EndsWith("/") ? 1 : 0)))
			{
				FieldInfo f = field.Key;
				Type ft = f.FieldType;
				string layout = field.Value;
				if (IsReference(ft))
				{
					if (f.GetValue(c) != null) continue;
					if (layout != null && !layout.EndsWith("/"))
					{
						// a component that the lookup adds takes the "Owner.field.member" lines, as a made one does
						sFieldKeys = FieldKeys(c, f.Name);
						sFieldType = Concrete(ft);
						f.SetValue(c, FindAbove(owner, layout, ft));
						sFieldKeys = null;
						sFieldType = null;
					}
					else if (owner.mPlaceholderDepth < MAX_DEPTH) f.SetValue(c, Make(c, f.Name, f.Name, ft, Parent(owner, layout)));
					continue;
				}
				Type element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
				if (element != null)
				{
					ICollection current = (ICollection)f.GetValue(c);
					if (current != null && (current.Count > 0 || layout == null)) continue;
					string[] words = layout == null ? null : layout.Split(' ');
					Type made = words != null && words.Length > 1 && !words[1].EndsWith("/") ? element.Assembly.GetType(words[1], true) : element;
					f.SetValue(c, MakeList(c, f.Name, ft, made, IsReference(element) && layout != null ? int.Parse(words[0], CultureInfo.InvariantCulture) : 0, Parent(owner, layout)));
				}
				else if (layout != null) f.SetValue(c, ParseValue(layout, ft));
				else if (ft == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
				else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
					&& ft.GetConstructor(Type.EmptyTypes) != null && f.GetValue(c) == null)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
		}

		// the object that a value's closing "/" word names ("3 tk2dTiledSprite dirtBgParent/"), to make the field's objects under
		static GameObject Parent(GameObject owner, string layout)
		{
			return layout == null || !layout.EndsWith("/") ? null : (GameObject)FindAbove(owner, layout.Substring(layout.LastIndexOf(' ') + 1).TrimEnd('/'), typeof(GameObject));
		}

		// as Unity's serializer leaves them: a list or array is never null; a reference list gets its layout length
		// ("= 3 tk2dTiledSprite": three elements made with that component, a subclass of the element type; "= 3 tk2dTiledSprite
		// dirtBgParent/": made under that object)
		static IList MakeList(Component ownerComponent, string name, Type listType, Type element, int length, GameObject parent)
		{
			GameObject owner = ownerComponent.gameObject;
			IList list = listType.IsArray ? (IList)Array.CreateInstance(listType.GetElementType(), length) : (IList)Activator.CreateInstance(listType);
			for (int i = 0; i < length; i++)
			{
				object item = owner.mPlaceholderDepth < MAX_DEPTH ? Make(ownerComponent, name, string.Format("{0}[{1}]", name, i), element, parent) : null;
				if (listType.IsArray) list[i] = item;
				else list.Add(item);
			}
			return list;
		}

		static object ParseValue(string text, Type type)
		{
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		// the component a placeholder gets for a type: the type itself, or for an abstract type its nearest
		// concrete subclass (tk2dBaseSprite -> tk2dSprite: the name without "Base" first, then by name)
		internal static Type Concrete(Type type)
		{
			if (!type.IsAbstract) return type;
			Type best;
			if (sConcrete.TryGetValue(type, out best)) return best;
			int bestRank = int.MaxValue;
			foreach (Type t in type.Assembly.GetTypes())
			{
				if (t.IsAbstract || !type.IsAssignableFrom(t)) continue;
				int depth = 0;
				for (Type b = t; b != type; b = b.BaseType) depth++;
				int rank = depth * 2 + (t.Name == type.Name.Replace("Base", "") ? 0 : 1);
				if (rank < bestRank || (rank == bestRank && string.CompareOrdinal(t.Name, best.Name) < 0)) { best = t; bestRank = rank; }
			}
			sConcrete[type] = best;
			return best;
		}

		static List<string> FieldKeys(Component ownerComponent, string field)
		{
			List<string> keys = new List<string>();
			for (Type t = ownerComponent.GetType(); t != null && t != typeof(Component); t = t.BaseType) keys.Add(t.Name + "." + field);
			return keys;
		}

		// a "...Prefab" field gets a template, any other field a child object (of parent, if given), with the field's
		// component and its "+ Component" lines
		static object Make(Component ownerComponent, string field, string name, Type type, GameObject parent = null)
		{
			GameObject owner = parent ?? ownerComponent.gameObject;
			type = Concrete(type);
			if (type == null) return null;
			GameObject go;
			if (name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase)) go = CreatePrefab(name);
			else
			{
				go = new GameObject(name);
				go.mPlaceholder = true;
				go.transform.SetParent(owner.transform, false);
			}
			go.mPlaceholderDepth = owner.mPlaceholderDepth + 1;
			Component made = type == typeof(GameObject) ? null : Add(go, type, ownerComponent, field);
			List<string> extra;
			for (Type t = ownerComponent.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				if (sExtra.TryGetValue(t.Name + "." + name, out extra))
					foreach (string component in extra) Add(go, type.Assembly.GetType(component, true), ownerComponent, field);
			return (object)made ?? go;
		}

		// a component of the object made for Owner's field: it takes the lines "Owner.field.member = value"
		static Component Add(GameObject go, Type type, Component ownerComponent, string field)
		{
			sFieldKeys = FieldKeys(ownerComponent, field);
			sFieldType = type;
			Component made = go.AddComponent(type);
			sFieldKeys = null;
			sFieldType = null;
			return made;
		}
	}
}
