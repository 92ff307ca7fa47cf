// Stand-in for Unity's UnityEngine.GameObject (engine not available here): name, tag, layer, active flag,
// components (found by type; on a placeholder object a missing one is added), Find/FindWithTag over loaded objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

	public sealed class GameObject : Object
	{
		// every live object, scene objects and prefab templates alike, in creation order
		internal static List<GameObject> sAll = new List<GameObject>();

		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mDontDestroyOnLoad;
		internal bool mTemplate;        // a prefab asset (root): never active, never awake
		internal bool mPlaceholder;     // made from a placeholder: GetComponent adds what is missing
		internal int mPlaceholderDepth;
		Transform mTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mTransform = new Transform();
			AttachComponent(mTransform);
			sAll.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		// A scene object the host builds in place of a scene file: its components get their serialized fields
		// filled and GetComponent adds what is missing (see Placeholder).
		public static GameObject CreatePlaceholder(string name)
		{
			GameObject go = new GameObject(name);
			go.mPlaceholder = true;
			return go;
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!mActiveSelf || mDestroyed) return false;
				Transform parent = mTransform.parent;
				return parent == null ? !mTemplate : parent.gameObject.activeInHierarchy;
			}
		}


		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool wasActive = activeInHierarchy;
			mActiveSelf = value;
			bool isActive = activeInHierarchy;
			if (!wasActive && isActive) EngineLoop.Awaken(this);
			else if (wasActive && !isActive) EngineLoop.Deactivate(this);
		}

		#region Components

		internal void AttachComponent(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
		}

		// RectTransform takes the place of the plain Transform, keeping its place in the hierarchy
		internal void ReplaceTransform(Type type)
		{
			Transform old = mTransform;
			Transform t = (Transform)Activator.CreateInstance(type, true);
			t.mGameObject = this;
			t.CopyFrom(old);
			mComponents[mComponents.IndexOf(old)] = t;
			mTransform = t;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(mTransform)) ReplaceTransform(type);
				return mTransform;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && FindComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			EngineLoop.sDeferAwake++;
			try
			{
				if (mPlaceholder) Placeholder.Fill(c);
			}
			finally { EngineLoop.sDeferAwake--; }
			EngineLoop.Awaken(this);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// On a placeholder, a missing component whose type Placeholder.Concrete maps is added
			// and returned, where Unity's GetComponent gives null. On other objects a missing one
			// gives null, as in Unity.
			if (c == null && mPlaceholder && typeof(Component).IsAssignableFrom(type) && Placeholder.Concrete(type) != null)
				c = AddComponent(Placeholder.Concrete(type));
			return c;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in mComponents)
				if (!c.mDestroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.mTransform.mChildren.ToArray())
				CollectInChildren(child.gameObject, includeInactive, list);
		}

		#endregion

		#region Find

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				string first = path.Split('/')[0];
				foreach (GameObject go in sAll)
				{
					if (go.mTransform.parent != null || go.name != first || !go.activeInHierarchy) continue;
					Transform t = path == first ? go.mTransform : go.mTransform.Find(path.Substring(first.Length + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in sAll)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag with no active object, defined or not, gives null here. Unity throws when the tag
		/// isn't defined in the tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in sAll)
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		#endregion
	}
}
