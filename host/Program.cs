// The program that plays Unity's part: registers the scenes, loads the first one and runs frames of 1/60 s
// between the commands it reads from standard input, one a line (see Commands).
using System;
using System.IO;
using UnityEngine;

namespace TapTapDig.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			UseProjectFolder();
			if (Array.IndexOf(args, "parse-defs") >= 0) return ParseDefs();

			string scene = Scenes.STARTUP;
			int i = Array.IndexOf(args, "--scene");
			if (i >= 0 && i + 1 < args.Length) scene = args[i + 1];

			Scenes.Register();
			EngineLoop.LoadSceneNow(scene);
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				if (!Commands.Execute(line)) break;
				if (Application.quitRequested) break;
			}
			Commands.Quit();
			return 0;
		}

		// Unity runs with the project folder (the one holding Assets) as working directory
		static void UseProjectFolder()
		{
			string project = Path.GetDirectoryName(Application.dataPath);
			if (Directory.Exists(project)) Directory.SetCurrentDirectory(project);
		}

		// what Unity's editor menu does: parse defdata.xml and write the def data file under Resources/Defs
		static int ParseDefs()
		{
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources", "Defs"));
			GameObject go = new GameObject("DefDataManager");
			go.SetActive(false);
			go.AddComponent<DefDataManager>().ParseXmlDefData();
			Console.WriteLine("def data written to " + Path.Combine(Application.dataPath, "Resources", "Defs", "def_data.bytes"));
			return 0;
		}
	}
}
