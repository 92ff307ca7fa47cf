/*
 * Reuses GameObjects per prefab instead of creating and destroying them. Spawn takes an inactive
 * instance kept for that prefab, or instantiates a new one. Recycle deactivates an instance and
 * parks it under the pool's own object for the next Spawn. The two dictionaries move each instance
 * between the active and the inactive side. Recycle pools only objects that Spawn handed out and
 * destroys anything else. There is one pool object in the scene, created on first Spawn if none
 * has woken yet.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
	private static ObjectPool s_Instance;

	// inactive instances ready for reuse, by prefab
	private Dictionary<GameObject, List<GameObject>> mPooledObjects = new Dictionary<GameObject, List<GameObject>>();
	// active instances handed out by Spawn, with the prefab each came from
	private Dictionary<GameObject, GameObject> mSpawnedObjects = new Dictionary<GameObject, GameObject>();

	private void Awake()
	{
		s_Instance = this;
	}

	private static ObjectPool instance
	{
		get
		{
			if ( s_Instance == null )
			{
				s_Instance = new GameObject( "ObjectPool" ).AddComponent<ObjectPool>();
			}
			return s_Instance;
		}
	}

	public static GameObject Spawn( GameObject prefab, Transform parent, Vector3 position )
	{
		ObjectPool pool = instance;
		GameObject obj = null;
		List<GameObject> pooled;
		if ( pool.mPooledObjects.TryGetValue( prefab, out pooled ) )
		{
			// Skips entries Unity has destroyed since they were pooled, which compare equal to
			// null, until a live one turns up or the list runs out.
			while ( obj == null && pooled.Count > 0 )
			{
				obj = pooled[ pooled.Count - 1 ];
				pooled.RemoveAt( pooled.Count - 1 );
			}
		}

		if ( obj != null )
		{
			obj.transform.SetParent( parent, false );
			obj.transform.localPosition = position;
			obj.SetActive( true );
		}
		else
		{
			obj = (GameObject)Instantiate( prefab, parent );
			obj.transform.localPosition = position;
		}

		pool.mSpawnedObjects[ obj ] = prefab;
		return obj;
	}

	public static void Recycle( GameObject obj )
	{
		GameObject prefab;
		// Reads the field rather than the instance property, so recycling never creates a pool.
		if ( s_Instance != null && s_Instance.mSpawnedObjects.TryGetValue( obj, out prefab ) )
		{
			s_Instance.mSpawnedObjects.Remove( obj );
			List<GameObject> pooled;
			if ( !s_Instance.mPooledObjects.TryGetValue( prefab, out pooled ) )
			{
				pooled = new List<GameObject>();
				s_Instance.mPooledObjects[ prefab ] = pooled;
			}
			pooled.Add( obj );
			obj.transform.SetParent( s_Instance.transform, false );
			obj.SetActive( false );
		}
		else
		{
			Destroy( obj );
		}
	}

	public static List<T> GetSpawned<T>( GameObject prefab, List<T> list ) where T : Component
	{
		if ( s_Instance == null )
		{
			return list;
		}

		List<GameObject> destroyed = null;
		foreach ( KeyValuePair<GameObject, GameObject> pair in s_Instance.mSpawnedObjects )
		{
			// Destroyed instances are gathered here and removed after the loop, because the
			// dictionary cannot change while it is being enumerated.
			if ( pair.Key == null )
			{
				if ( destroyed == null )
				{
					destroyed = new List<GameObject>();
				}
				destroyed.Add( pair.Key );
			}
			else if ( pair.Value == prefab )
			{
				list.Add( pair.Key.GetComponent<T>() );
			}
		}

		if ( destroyed != null )
		{
			foreach ( GameObject obj in destroyed )
			{
				s_Instance.mSpawnedObjects.Remove( obj );
			}
		}
		return list;
	}
}
