// Stand-in for Unity's UnityEngine.Object (engine not available here): names, Unity's "destroyed equals null"
// comparison, Destroy at the end of the frame, DontDestroyOnLoad and Instantiate (clone of an object's hierarchy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int sNextInstanceId = 1;

		int mInstanceId = sNextInstanceId++;
		string mName = "";
		internal bool mDestroyed;

		public virtual string name { get { return mName; } set { mName = value; } }


		public override string ToString() { return string.Format("{0} ({1})", name, GetType().FullName); }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return mInstanceId; }

		static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go == null) return;
			// The root of the object's hierarchy is marked. Unity acts only on root objects and
			// only warns when given a child.
			go.transform.root.gameObject.mDontDestroyOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in GameObject.sAll.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.mComponents)
					if (c is T) return (T)(Object)c;
			}
			return null;
		}

		#region Instantiate

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = Clone(source, parent);
			if (original is GameObject) return (T)(Object)copy;
			return (T)(Object)copy.mComponents[source.mComponents.IndexOf((Component)(Object)original)];
		}

		// Copies the hierarchy, its components and their fields (shallow), points references into the
		// hierarchy at the copies, then awakes the copies (a placeholder prefab's copy stays a placeholder).
		static GameObject Clone(GameObject source, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			EngineLoop.sDeferAwake++;
			GameObject copy;
			try
			{
				copy = CloneObject(source, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false);
			}
			finally { EngineLoop.sDeferAwake--; }
			EngineLoop.Awaken(copy);
			return copy;
		}

		static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			copy.mActiveSelf = source.mActiveSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.mPlaceholder = source.mPlaceholder;
			copy.mPlaceholderDepth = source.mPlaceholderDepth - source.transform.root.gameObject.mPlaceholderDepth;
			Transform t = source.transform;
			if (t is RectTransform) copy.ReplaceTransform(typeof(RectTransform));
			copy.transform.localPosition = t.localPosition;
			copy.transform.localScale = t.localScale;
			copy.transform.localEulerAngles = t.localEulerAngles;
			// Of the RectTransform, only sizeDelta is copied, and Transform fields are skipped in
			// CopyFields. The copy's pivot is therefore the default (0.5, 0.5), where Unity's copy
			// keeps the source's pivot.
			if (t is RectTransform) ((RectTransform)copy.transform).sizeDelta = ((RectTransform)t).sizeDelta;
			map[t] = copy.transform;
			foreach (Component c in source.mComponents)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AttachComponent(cc);
				map[c] = cc;
			}
			foreach (Transform child in t.mChildren)
				CloneObject(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type type = from.GetType(); type != null && type != typeof(Component); type = type.BaseType)
			{
				// Every instance field is copied, private and unmarked ones too. Unity copies only
				// serialized fields. A plain class, or an array of non-Object elements, ends up
				// shared by the source and the copy, where Unity's serialization gives the copy
				// its own.
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.DeclaringType == typeof(MonoBehaviour) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					object value = f.GetValue(from);
					Object o = value as Object;
					if ((object)o != null && map.ContainsKey(o)) value = map[o];
					else if (value is Array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						Array a = (Array)((Array)value).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							Object e = a.GetValue(i) as Object;
							if ((object)e != null && map.ContainsKey(e)) a.SetValue(map[e], i);
						}
						value = a;
					}
					else if (value is System.Collections.IList && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
					{
						System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
						foreach (object item in (System.Collections.IList)value)
						{
							Object e = item as Object;
							l.Add((object)e != null && map.ContainsKey(e) ? map[e] : item);
						}
						value = l;
					}
					f.SetValue(to, value);
				}
			}
		}

		#endregion
	}

	#region Attributes

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

	// AddComponent also adds the components a class requires, as Unity does
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Only the one-type constructor is given here. Unity's attribute also takes two or three
		/// types.
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}


	#endregion
}
