// The game's scenes, in place of Unity's scene files: each builder makes only the root objects and components;
// everything below them comes from the engine stand-in's placeholder rules (stubs/UnityEngine/Placeholder.cs).
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapTapDig.Host
{
	public static class Scenes
	{
		public const string STARTUP = "Startup";

		public static void Register()
		{
			SceneManager.RegisterScene(STARTUP, BuildStartup);
			SceneManager.RegisterScene("ClickGame", BuildClickGame);
			SceneManager.RegisterScene("IsoTilesTest", BuildIsoTilesTest);
			SceneManager.RegisterScene("IsoTilesFullTestWithBg", BuildIsoTilesFullTestWithBg);
		}

		static void BuildCameras()
		{
			GameObject cameras = new GameObject("Cameras");
			cameras.tag = "Main2dCamera";
			cameras.AddComponent<Camera>();
			cameras.AddComponent<tk2dCamera>();
		}

		static void BuildStartup()
		{
			BuildCameras();
			GameObject.CreatePlaceholder("SceneStartup").AddComponent<SceneStartup>();
		}

		// ClickGame itself comes from SceneClickGame.Awake (Singleton<ClickGame>.EnsurePrefab), as in the game
		static void BuildClickGame()
		{
			BuildCameras();
			GameObject.CreatePlaceholder("SceneClickGame").AddComponent<SceneClickGame>();
		}

		static void BuildIsoTilesTest()
		{
			BuildCameras();
			GameObject.CreatePlaceholder("IsoTilesTest").AddComponent<IsoTilesTest>();
		}

		static void BuildIsoTilesFullTestWithBg()
		{
			BuildCameras();
			GameObject.CreatePlaceholder("IsoTilesFullTestWithBg").AddComponent<IsoTilesFullTestWithBg>();
		}
	}
}
