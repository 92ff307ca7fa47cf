using System;
using System.IO;
using TapTapDig.Host;
using UnityEngine;
using Xunit;

namespace TapTapDig.Tests
{
	// A game as the host plays it: a fresh data folder (TAPTAPDIG_DATA, one per test run, emptied for each game),
	// the host's scenes, frames of 1/60 s, taps on the tappable items by path or name.
	public static class Game
	{
		const string TUTORIAL_OK = "CalloutOneButtonTutorial(Clone)/buttonUiItem";
		static readonly string sDataFolder = Path.Combine(Path.GetTempPath(), "taptapdig-tests-" + Environment.ProcessId);

		static Game()
		{
			// Set in the static constructor, before any game runs, so every save lands in the test
			// folder.
			Environment.SetEnvironmentVariable("TAPTAPDIG_DATA", sDataFolder);
			Scenes.Register();
		}

		// starts the program on an empty save (keepSave: on the save the last game left) and plays until ClickGame runs
		public static void Start(bool keepSave = false, string scene = Scenes.STARTUP)
		{
			// Order matters: the loop is reset, the save wiped unless kept, and prefs reloaded
			// from the folder before the scene loads.
			EngineLoop.Reset();
			if (!keepSave && Directory.Exists(sDataFolder)) Directory.Delete(sDataFolder, true);
			Directory.CreateDirectory(sDataFolder);
			PlayerPrefs.Reload();
			EngineLoop.exceptionCount = 0;
			// A fixed seed gives each game the same random draws, so drops and offers repeat from
			// run to run.
			UnityEngine.Random.InitState(1);
			EngineLoop.LoadSceneNow(scene);
			if (scene == Scenes.STARTUP)
			{
				// Up to 20 half-second waits, 10 s, for startup to reach ClickGame.
				for (int i = 0; i < 20 && !Singleton<ClickGame>.exists; i++) Wait(0.5f);
				Assert.True(Singleton<ClickGame>.exists, "the ClickGame scene did not start");
			}
		}

		public static string DataFolder { get { return sDataFolder; } }

		public static void Wait(float seconds) { EngineLoop.RunSeconds(seconds); }

		public static void Tap(string path, int times = 1)
		{
			for (int i = 0; i < times; i++)
			{
				Commands.Tap(path);
				// One frame per tap, so each tap is handled before the next.
				EngineLoop.RunFrame();
			}
		}

		public static bool Shows(string path) { return Commands.Find(path) != null; }

		public static string Screen() { return Commands.Screen(); }

		public static PlayerDataManager Data { get { return Singleton<PlayerDataManager>.Instance; } }

		public static Player Player { get { return Singleton<ClickGame>.Instance.player; } }

		// a fresh game with the privacy popup accepted
		public static void StartPastPrivacyPopup(float wait = 1)
		{
			Start();
			Wait(wait);
			Tap("acceptButton");
		}

		// closes the tutorial callouts in the way
		public static void DismissTutorials()
		{
			// Closing one callout may show the next, hence the loop and the half-second wait.
			while (Shows(TUTORIAL_OK)) { Tap(TUTORIAL_OK); Wait(0.5f); }
		}

		// what the code prints (the stand-ins show their screens as text) while the action runs
		public static string Printed(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try { action(); }
			finally { Console.SetOut(console); }
			return writer.ToString();
		}
	}
}
