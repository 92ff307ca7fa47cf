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

		public int GetInstanceID() { return mInstanceId; }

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
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go == null) return;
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

		public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Clone(source, parent, instantiateInWorldSpace);
			if (original is GameObject) return copy;
			return copy.mComponents[source.mComponents.IndexOf((Component)original)];
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Clone(source, parent, false, position);
			if (original is GameObject) return copy;
			return copy.mComponents[source.mComponents.IndexOf((Component)original)];
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		// Copies the hierarchy, its components and their fields (shallow), points references into the
		// hierarchy at the copies, then awakes the copies (a placeholder prefab's copy stays a placeholder).
		static GameObject Clone(GameObject source, Transform parent, bool worldSpace, Vector3? position = null)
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
				Vector3 worldPosition = source.transform.position;
				if (parent != null) copy.transform.SetParent(parent, worldSpace);
				if (position.HasValue) copy.transform.position = position.Value;
				else if (worldSpace) copy.transform.position = worldPosition;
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

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }
	}

	#region Attributes

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }

	// AddComponent also adds the components a class requires, as Unity does
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	#endregion
}
