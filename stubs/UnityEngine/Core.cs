// Stand-in for Unity: Time, Screen (800x480), Application (Android; persistentDataPath from GAME_DATA_DIR), Debug, Resources, Profiler.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11 }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)Player.time; } }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Screen
	{
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	public static class Application
	{
		static string dataPath;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int loadedLevel { get; internal set; }
		/// <summary>Deferred to the end of the current frame, as Unity does.</summary>
		public static void LoadLevel(int index) { Player.RequestLevel(index); }
		public static void Quit() { Player.quit = true; }
		/// <summary>The folder named by the environment variable GAME_DATA_DIR, else "data" under the current directory; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					dataPath = Path.GetFullPath(string.IsNullOrEmpty(d) ? "data" : d);
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void Break() { }
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	public static class Profiler
	{
		public static bool enabled;
	}
}
