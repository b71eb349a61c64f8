// Stand-in for Unity's runtime services: Time, Random, Input, Screen, Application, Cursor, Debug and the yield instructions.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Engine.step; } }
		public static float time { get { return (float)Engine.time; } }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		/// <summary>Integer form: min inclusive, max exclusive (min when max &lt;= min).</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		/// <summary>Float form: both ends inclusive.</summary>
		public static float Range(float min, float max)
		{
			float t = rng.Next(0, 1 << 24) / (float)((1 << 24) - 1);
			return min + (max - min) * t;
		}
	}

	public static class Input
	{
		public static bool anyKey { get { return Engine.mousePressed || Engine.keys.Count > 0; } }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mousePressed; }
		/// <summary>
		/// Unlike Unity, where the press and the release of a button come in different frames, this
		/// stub answers button up and button down from the same pressed flag.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.mousePressed; }
	}

	/// <summary>The keys of DB's default hotkeys, whose names Scroll compares (OptionLayer reads Escape).</summary>
	public enum KeyCode
	{
		Backspace = 8, Tab = 9, Escape = 27, Space = 32,
		Alpha1 = 49, Alpha2, Alpha3,
		E = 101, Q = 113, W = 119,
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static bool fullScreen = true;
		public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			currentResolution = new Resolution { width = width, height = height };
			fullScreen = fullscreen;
		}
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-save");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void Quit() { Engine.onQuit?.Invoke(); }
	}

	public enum CursorMode { ForceSoftware = 1 }

	public static class Cursor
	{
		/// <summary>
		/// An empty body: Unity replaces the cursor image here, while this stub ignores all three
		/// arguments.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class AsyncOperation
	{
		internal string scene;
		internal bool isDone;
		public bool allowSceneActivation = true;
		public float progress { get { return isDone ? 1f : 0.9f; } }
	}

	public enum TextAnchor { UpperLeft = 0, UpperRight = 2, MiddleLeft = 3, MiddleRight = 5 }
}
