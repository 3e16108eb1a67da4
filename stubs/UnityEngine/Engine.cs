// Stand-in for the game engine's services (UnityEngine Time, Application, PlayerPrefs, Resources, Screen, Input, Debug, WWW, inspector attributes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	public static class Time
	{
		static float scale = 1;

		public static float deltaTime { get; private set; }
		public static float time { get { return (float)timeAsDouble; } }
		public static double timeAsDouble { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		internal static void Reset()
		{
			scale = 1;
			deltaTime = 0;
			timeAsDouble = 0;
		}

		internal static void Advance(float frameTime)
		{
			deltaTime = frameTime * scale;
			timeAsDouble += deltaTime;
		}
	}

	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown }

	public static class Application
	{
		public static string persistentDataPath = Directory.GetCurrentDirectory();
		public static string loadedLevelName { get; internal set; }
		public static bool isLoadingLevel { get; internal set; }
		public static int targetFrameRate;

		/// <summary>From the current culture's English language name, Unknown when the engine has no such language.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string language = CultureInfo.CurrentCulture.Parent.EnglishName;
				if (CultureInfo.CurrentCulture.Name == "") {
					return SystemLanguage.English;
				}
				SystemLanguage found;
				return Enum.TryParse(language.Split(' ')[0], out found) ? found : SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel(string name) { Player.RequestLoad(name); }
		/// <summary>
		/// Prints the address instead of opening it in a browser, as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("url: " + url); }
		/// <summary>
		/// Prints the file name and saves no image, whereas Unity writes a screenshot file.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Console.WriteLine("log: screenshot " + filename); }
		public static void Quit() { Player.QuitRequested = true; }
	}

	/// <summary>
	/// Kept in a file under persistentDataPath, one key a line, written on every set.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath) {
					loadedFrom = FilePath;
					values = new Dictionary<string, string>();
					if (File.Exists(loadedFrom)) {
						foreach (string line in File.ReadAllLines(loadedFrom)) {
							int tab = line.IndexOf('\t');
							if (tab > 0) {
								values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
							}
						}
					}
				}
				return values;
			}
		}

		static void Write()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) {
				lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			int result;
			return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
		}

		public static string GetString(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : "";
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(CultureInfo.InvariantCulture);
			Write();
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
			Write();
		}
	}

	public static class Resources
	{
		/// <summary>The file Resources/name.* beside the program, else null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) {
				return null;
			}
			// Whatever type is asked for, the first file matching name.* comes back as a TextAsset
			// holding all of its text; Unity returns an asset of the requested type, or null when
			// there is none of that type.
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*")) {
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 whatever the display, whereas Unity reports the actual screen or
		/// window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum KeyCode { None, Space, V }

	/// <summary>
	/// Keys from the host count in the next frame; touchCount is the fingers the host holds down.
	/// </summary>
	public static class Input
	{
		static readonly List<string> queued = new List<string>();
		static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();

		public static int touchCount { get; set; }

		public static void Key(string key, bool pressed) { queued.Add((pressed ? "+" : "-") + key.ToLowerInvariant()); }

		internal static void Reset()
		{
			queued.Clear();
			down.Clear();
			up.Clear();
			touchCount = 0;
		}

		internal static void NextFrame()
		{
			down.Clear();
			up.Clear();
			foreach (string entry in queued) {
				(entry[0] == '+' ? down : up).Add(entry.Substring(1));
			}
			queued.Clear();
		}

		public static bool GetKeyDown(string key) { return down.Contains(key.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
		public static bool GetKeyUp(string key) { return up.Contains(key.ToLowerInvariant()); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(key.ToString()); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("log: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public class WWW
	{
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}
