// Stands in for Unity's Application, Time, Screen, SystemInfo, Handheld and Debug: scene loading through EngineHost, paths and settings from the environment, the console for logs.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public static string loadedLevelName = "";

		// Host-settable: what the device's network answers.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Recorded for the host: the last URL opened.
		public static string openedURL;

		// UNITY_PERSISTENT_DATA_PATH, else ~/.baccarat3d; created when missing.
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".baccarat3d");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static RuntimePlatform platform {
			get {
				if (OperatingSystem.IsWindows())
					return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		// The device's language, from the current UI culture.
		public static SystemLanguage systemLanguage {
			get {
				CultureInfo culture = CultureInfo.CurrentUICulture;
				SystemLanguage lang;
				string english = (culture.IsNeutralCulture ? culture : culture.Parent).EnglishName;
				// Only English and Japanese are named here, so other languages give Unknown. Unity
				// names them.
				return Enum.TryParse(english, out lang) ? lang : SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel(string name) {
			EngineHost.LoadLevel(name, false);
		}

		public static void LoadLevelAdditive(string name) {
			EngineHost.LoadLevel(name, true);
		}

		public static void OpenURL(string url) {
			openedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// Does nothing here, where a Unity player quits.
		/// </summary>
		public static void Quit() {
		}
	}

	public enum RuntimePlatform {
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability {
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage {
		English = 10,
		Japanese = 22,
		Unknown = 42
	}

	public static class Time {
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt) {
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		// frameCount goes on, as it does in Unity: a frame that a script kept from before stays in the past.
		internal static void Reset() {
			time = 0f;
			deltaTime = 0f;
			timeScale = 1f;
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed values, where Unity reports the actual screen.
		/// </summary>
		public static int width = 1136;
		public static int height = 640;
		public static ScreenOrientation orientation = ScreenOrientation.AutoRotation;
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;
	}

	public enum ScreenOrientation {
		AutoRotation = 5
	}

	public static class SystemInfo {
		public static string operatingSystem {
			get { return Environment.OSVersion.ToString(); }
		}

		public static string deviceModel {
			get { return Environment.MachineName; }
		}
	}

	public static class Handheld {
		// The device does not vibrate.
		public static void Vibrate() {
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}
	}
}
