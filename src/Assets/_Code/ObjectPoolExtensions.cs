/*
 * Lets a component prefab be spawned, recycled or queried through ObjectPool directly, returning
 * the same component type from the spawned GameObject. Spawn without a position puts the object at
 * local position zero under the parent.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
	public static T Spawn<T>( this T prefab, Transform parent ) where T : Component
	{
		return ObjectPool.Spawn( prefab.gameObject, parent, Vector3.zero ).GetComponent<T>();
	}

	public static T Spawn<T>( this T prefab, Transform parent, Vector3 position ) where T : Component
	{
		return ObjectPool.Spawn( prefab.gameObject, parent, position ).GetComponent<T>();
	}

	public static void Recycle<T>( this T obj ) where T : Component
	{
		ObjectPool.Recycle( obj.gameObject );
	}

	public static List<T> GetSpawned<T>( this T prefab, List<T> list ) where T : Component
	{
		return ObjectPool.GetSpawned( prefab.gameObject, list );
	}
}
