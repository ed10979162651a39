using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: picks the save folder, builds the scene (the main one, or the one named by the first
/// argument), makes it live and runs the console host until `quit` or the end of input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string sceneName = args.Length > 0 ? args[0] : "Main";
		if (sceneName != "Main" && sceneName != "StageTest") {
			Console.Error.WriteLine("usage: Game [Main|StageTest]");
			return 2;
		}

		// PlayerPrefs live here; GAME_SAVE_DIR moves them.
		string saveDir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
		if (string.IsNullOrEmpty(saveDir)) {
			saveDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MonsterTap");
		}
		Directory.CreateDirectory(saveDir);

		Host.Reset(saveDir);
		GameObject root = sceneName == "StageTest" ? SceneBuilder.buildStageTest() : SceneBuilder.buildMain();
		Host.LoadScene(root);
		Host.Run(Console.In);
		return 0;
	}
}
