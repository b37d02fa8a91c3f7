// Stand-ins for Unity's runtime services: Time (a fixed step per frame), Input set by the host,
// PlayerPrefs in memory, Application, Resources (the host's prefab table) and scene loading.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public const float STEP = 1f / 30f;
		internal static double mTime;

		public static float timeScale = 1f;
		/// <summary>
		/// A fixed 1/30 s scaled by timeScale; Unity measures the real time of the last frame
		/// instead.
		/// </summary>
		public static float deltaTime { get { return STEP * timeScale; } }
		public static float fixedDeltaTime { get { return STEP; } }
		public static int frameCount { get; internal set; }
		public static float time { get { return (float)mTime; } }
	}

	public enum KeyCode { None, Escape }

	// The host sets what happens during the next frame; Engine clears it after that frame.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> mKeysDown = new HashSet<KeyCode>();
		internal static bool mMouseDown, mMouseUp;

		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode _key) { return mKeysDown.Contains(_key); }
		/// <summary>
		/// Only button 0 can read as pressed in this stub; Unity reports the other mouse buttons
		/// too.
		/// </summary>
		public static bool GetMouseButtonDown(int _button) { return _button == 0 && mMouseDown; }
		public static bool GetMouseButtonUp(int _button) { return _button == 0 && mMouseUp; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary for the life of the process; Unity writes
		/// PlayerPrefs to disk.
		/// </summary>
		internal static readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

		public static bool HasKey(string _key) { return mValues.ContainsKey(_key); }
		public static void DeleteKey(string _key) { mValues.Remove(_key); }
		public static void SetInt(string _key, int _value) { mValues[_key] = _value; }
		public static void SetString(string _key, string _value) { mValues[_key] = _value; }

		public static int GetInt(string _key)
		{
			return mValues.TryGetValue(_key, out object v) && v is int i ? i : 0;
		}

		public static string GetString(string _key, string _default)
		{
			return mValues.TryGetValue(_key, out object v) && v is string s ? s : _default;
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public enum SystemLanguage { English, Korean, Spanish, Unknown }

	public static class Application
	{
		static string mDataPath;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get; internal set; }
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitCalled { get; set; }

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "en": return SystemLanguage.English;
					case "ko": return SystemLanguage.Korean;
					case "es": return SystemLanguage.Spanish;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static string persistentDataPath
		{
			get
			{
				if (mDataPath == null)
				{
					// A temporary folder named after the process id; Unity gives a fixed folder
					// for each application.
					mDataPath = Path.Combine(Path.GetTempPath(), "game-data-" + Environment.ProcessId);
					Directory.CreateDirectory(mDataPath);
				}
				return mDataPath;
			}
		}

		/// <summary>
		/// Only records the link; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string _url) { OpenedURLs.Add(_url); }
		public static void Quit() { QuitCalled = true; }
		public static void LoadLevel(string _name) { SceneManagement.SceneManager.LoadScene(_name); }
	}

	public static class Resources
	{
		public static Object Load(string _path)
		{
			return Engine.LoadResource(_path);
		}

		public static T Load<T>(string _path) where T : Object
		{
			return Engine.LoadResource(_path) as T;
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
		public static int width, height;
		public static bool fullScreen;

		public static void SetResolution(int _width, int _height, bool _fullScreen)
		{
			width = _width;
			height = _height;
			fullScreen = _fullScreen;
		}
	}

	public enum AndroidActivityIndicatorStyle { DontShow, Large }

	public static class Handheld
	{
		public static AndroidActivityIndicatorStyle style;
		public static bool indicatorShown;

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle _style) { style = _style; }
		public static void StartActivityIndicator() { indicatorShown = true; }
		public static void StopActivityIndicator() { indicatorShown = false; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string _name) { Engine.LoadScene(_name); }
		public static void LoadScene(int _buildIndex) { Engine.LoadScene(Engine.SceneName(_buildIndex)); }
	}
}

namespace UnityEngine.UI
{
	// Two screens import this namespace without using anything from it.
	internal static class Unused { }
}
