// Stand-in for the Unity engine's runtime services (UnityEngine): time, input, logging, saved
// preferences, levels, the screen and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
		public static int frameCount;
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public int tapCount;
		public TouchPhase phase;
	}

	/// <summary>
	/// Holds what the host sets for the coming frames: the pointer, button 0, the fingers on the
	/// screen and the keys that go down in the next frame.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseButton;
		public static Touch[] touches = new Touch[0];
		static List<KeyCode> pending = new List<KeyCode> ();
		static List<KeyCode> down = new List<KeyCode> ();

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch (int index)
		{
			return touches [index];
		}

		/// <summary>
		/// A finger on the screen counts as button 0, as Unity's mouse from touches does.
		/// </summary>
		public static bool GetMouseButton (int button)
		{
			return button == 0 && (mouseButton || touches.Length > 0);
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return down.Contains (key);
		}

		public static void pressKey (KeyCode key)
		{
			pending.Add (key);
		}

		internal static void beginFrame ()
		{
			down = pending;
			pending = new List<KeyCode> ();
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	/// <summary>
	/// Integer values kept in a text file of key=value lines, read at first use and written by
	/// Save. The file is the one set by useFile, else TENNIS_PREFS, else playerprefs.txt.
	/// </summary>
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, int> values;

		public static void useFile (string path)
		{
			file = path;
			values = null;
		}

		static Dictionary<string, int> load ()
		{
			if (values != null) return values;
			values = new Dictionary<string, int> ();
			if (file == null) file = Environment.GetEnvironmentVariable ("TENNIS_PREFS");
			if (string.IsNullOrEmpty (file)) file = "playerprefs.txt";
			if (!File.Exists (file)) return values;
			foreach (string line in File.ReadAllLines (file)) {
				int at = line.LastIndexOf ('=');
				int value;
				if (at > 0 && int.TryParse (line.Substring (at + 1), out value)) values [line.Substring (0, at)] = value;
			}
			return values;
		}

		public static int GetInt (string key, int defaultValue)
		{
			Dictionary<string, int> all = load ();
			return all.ContainsKey (key) ? all [key] : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			load () [key] = value;
		}

		public static void Save ()
		{
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, int> pair in load ()) {
				lines.Add (pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines (file, lines);
		}
	}

	public enum RuntimePlatform
	{
		Android
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int loadedLevel { get { return Engine.level; } }

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void LoadLevel (int index)
		{
			Engine.nextLevel = index;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	/// <summary>
	/// Stands for the game's Java side (ads, links, exit): each call is printed and does nothing
	/// more.
	/// </summary>
	public class AndroidJavaClass
	{
		string className;

		public AndroidJavaClass (string className)
		{
			this.className = className;
		}

		public void CallStatic (string methodName, params object[] args)
		{
			Console.WriteLine ("java: " + className + "." + methodName + "(" + string.Join (", ", args) + ")");
		}
	}
}
