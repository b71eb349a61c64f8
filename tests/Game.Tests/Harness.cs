using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the player from the first scene with a fresh save folder and a seeded Random.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Directory.CreateDirectory(saveDir);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		Player.Boot();
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines) Player.Execute(line, output);
	}

	protected string Screen()
	{
		output.GetStringBuilder().Clear();
		Run("screen");
		return output.ToString();
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(saveDir, true);
	}
}
