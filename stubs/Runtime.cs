// Stand-in for the Unity engine's runtime services (UnityEngine): screen, time, input (which the host
// sets for a frame), application, device, log, render settings and PlayerPrefs, kept in a file in the
// working directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { Escape }

	public enum TouchPhase { Began, Stationary }

	public struct Touch
	{
		public Vector2 position;
		/// <summary>Began unless set: the finger came down this frame.</summary>
		public TouchPhase phase;
	}

	/// <summary>The host sets what happens in a frame; the frame's end clears it.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static Vector2 mouseMove;
		public static HashSet<int> mouseButtons = new HashSet<int>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount => touches.Length;
		public static bool anyKeyDown => keysDown.Count > 0;

		public static bool GetMouseButton(int button) => mouseButtons.Contains(button);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseMove.x : axisName == "Mouse Y" ? mouseMove.y : 0;

		internal static void clear()
		{
			touches = new Touch[0];
			mouseMove = new Vector2(0, 0);
			mouseButtons.Clear();
			keysDown.Clear();
		}
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>The rate the frames run at.</summary>
		public static int targetFrameRate = 30;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string bundleIdentifier = "com.example.game";

		/// <summary>
		/// This stub only prints the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Opens " + url);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Environment.MachineName;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class RenderSettings
	{
		public static Color fogColor;
	}

	public static class PlayerPrefs
	{
		const string path = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> all => prefs ??= File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue = "") => all.TryGetValue(key, out string value) ? value : defaultValue;

		/// <summary>
		/// Writes the file on every change; Unity saves on quit or on PlayerPrefs.Save.
		/// </summary>
		public static void SetString(string key, string value)
		{
			all[key] = value;
			save();
		}

		public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key, null), out int value) ? value : defaultValue;

		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void DeleteAll()
		{
			all.Clear();
			save();
		}

		static void save() => File.WriteAllLines(path, all.Select(p => p.Key + "\t" + p.Value));
	}
}
