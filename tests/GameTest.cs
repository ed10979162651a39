using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh world, its own save folder and the console output to read; the scene is
/// the start's own (SceneBuilder), driven with the console host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly TextWriter consoleOut = Console.Out;
	int mark;

	protected GameTest()
	{
		Console.SetOut(output);
		Host.Reset(saveDir);
		UnityEngine.Random.InitState(7);
	}

	public void Dispose()
	{
		Console.SetOut(consoleOut);
		try { Directory.Delete(saveDir, true); } catch (IOException) { }
	}

	/// <summary>Builds the main scene (or the named one) as the start does and runs its first second.</summary>
	protected GameObject boot(string scene = "Main")
	{
		GameObject root = scene == "StageTest" ? SceneBuilder.buildStageTest() : SceneBuilder.buildMain();
		Host.LoadScene(root);
		Host.Wait(1f);
		return root;
	}

	/// <summary>A restart of the program on the same save folder.</summary>
	protected void restart()
	{
		Host.Reset(saveDir);
		boot();
	}

	/// <summary>Runs console commands and returns what they printed.</summary>
	protected string run(params string[] commands)
	{
		mark = output.ToString().Length;
		foreach (string c in commands) Host.Command(c);
		return output.ToString().Substring(mark);
	}

	protected string screen() { return run("screen"); }

	protected string all { get { return output.ToString(); } }
}
