using UnityEngine;

public class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour
{
	public override void Awake()
	{
        base.Awake();

        // Singleton Template - DontDestroyOnLoad is normally not required.
        // Normal  Spawning  :     Prefab ->  GO ->  Add Component
        // PersistentSingleton: Resources ->  GO -> +Add Component -> +DontDestroyOnLoad

        if (this != null && this.gameObject != null)
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}
}
