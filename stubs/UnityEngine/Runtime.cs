// Stand-in for Unity's static services: Time, Debug, RenderSettings, Application, SystemInfo, Screen.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_time, s_deltaTime, s_fixedTime, s_unscaledTime;
		internal static int s_frameCount;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float fixedTime { get { return s_fixedTime; } }
		public static int frameCount { get { return s_frameCount; } }
		/// <summary>Unscaled seconds since the engine started, counted in frames' time.</summary>
		public static float realtimeSinceStartup { get { return s_unscaledTime; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild = true;
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>The folder named by GAME_DATA_PATH, else one under the user's home; made when first asked for.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class SystemInfo
	{
		/// <summary>This machine's id: a hash of its name and the user's, the same on every run.</summary>
		public static string deviceUniqueIdentifier = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(
			System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}
}
