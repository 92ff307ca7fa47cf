// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes are builders that the host
// registers by name; LoadScene takes effect at the end of the frame (EngineLoop).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }

		// every loaded root object (those kept by DontDestroyOnLoad too), in creation order
		public GameObject[] GetRootGameObjects()
		{
			return GameObject.sAll.FindAll(go => go.transform.parent == null && !go.mTemplate).ToArray();
		}
	}

	public static class SceneManager
	{
		static Dictionary<string, Action> sBuilders = new Dictionary<string, Action>();
		static string sPending;
		static Scene sActive;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		// host side: the builder that makes a scene's root objects
		public static void RegisterScene(string name, Action builder)
		{
			sBuilders[name] = builder;
		}

		public static Scene GetActiveScene() { return sActive; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!sBuilders.ContainsKey(sceneName))
			{
				Debug.LogError(string.Format("Scene '{0}' couldn't be loaded because it has not been added to the build settings", sceneName));
				return;
			}
			sPending = sceneName;
		}

		// a new run (EngineLoop.Reset): no scene pending, no handlers of the last run's objects
		internal static void Reset()
		{
			sPending = null;
			sceneLoaded = null;
		}

		// at the end of a frame: the old scene's objects go (less those kept by DontDestroyOnLoad), the new
		// scene's builder runs, its objects awake, then sceneLoaded is raised
		internal static void LoadPending()
		{
			if (sPending == null) return;
			string name = sPending;
			sPending = null;
			foreach (GameObject go in GameObject.sAll.ToArray())
				if (!go.mDestroyed && go.transform.parent == null && !go.mDontDestroyOnLoad && !go.mTemplate)
					EngineLoop.DestroyNow(go);
			HashSet<GameObject> before = new HashSet<GameObject>(GameObject.sAll);
			EngineLoop.sDeferAwake++;
			try { sBuilders[name](); }
			finally { EngineLoop.sDeferAwake--; }
			foreach (GameObject go in GameObject.sAll.ToArray())
				if (!before.Contains(go) && !go.mDestroyed && go.transform.parent == null) EngineLoop.Awaken(go);
			sActive = new Scene { name = name };
			if (sceneLoaded != null) sceneLoaded(sActive, LoadSceneMode.Single);
		}
	}
}
