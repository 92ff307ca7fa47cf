/*
 * Keeps one static instance of T: Instance looks for a T in the scene, else creates an object
 * named after T, while Awake registers the first T to wake and EnsurePrefab instantiates one from
 * Resources. After OnApplicationQuit, Instance neither searches nor creates and returns whatever
 * is stored.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance;
	private static bool s_ApplicationIsQuitting;

	public static T Instance
	{
		get
		{
			if (s_Instance == null && !s_ApplicationIsQuitting)
			{
				s_Instance = FindObjectOfType<T>();
				if (s_Instance == null)
				{
					EnsureExists(null);
				}
			}
			return s_Instance;
		}
	}

	public static bool exists
	{
		get { return s_Instance != null; }
	}

	public static T EnsureExists(GameObject parent)
	{
		if (s_Instance == null)
		{
			GameObject go = new GameObject(typeof(T).Name);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform, false);
			}
			s_Instance = go.AddComponent<T>();
		}
		return s_Instance;
	}

	public static T EnsurePrefab(string prefabName, GameObject parent)
	{
		if (s_Instance == null)
		{
			GameObject prefab = Resources.Load(prefabName) as GameObject;
			GameObject go = Instantiate(prefab, parent != null ? parent.transform : null);
			go.name = prefabName;
			s_Instance = go.GetComponent<T>();
		}
		return s_Instance;
	}

	public virtual void Awake()
	{
		// A later T waking leaves the stored instance in place and is not destroyed.
		if (s_Instance == null)
		{
			s_Instance = this as T;
		}
	}

	protected virtual void OnApplicationQuit()
	{
		s_ApplicationIsQuitting = true;
	}
}
