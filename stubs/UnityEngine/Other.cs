// Stands in for the Unity engine: time, the application, logging, PlayerPrefs, Resources and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime = 1f / 60f;
		public static float time;
		public static float realtimeSinceStartup { get { return time; } }
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage =
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;

		// Host: set once the game has asked to end.
		public static bool quitRequested;

		public static void Quit()
		{
			quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	// Kept in a plain text file, one "key<TAB>type<TAB>value" a line: read on first use, written by Save.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		// Host: the file, PlayerPrefs.txt in the current folder unless named.
		public static string path = "PlayerPrefs.txt";

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 3)
							{
								values[parts[0]] = parts[1] == "i" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
									: parts[1] == "f" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
							}
						}
					}
				}
				return values;
			}
		}

		internal static void Reset()
		{
			values = null;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return Values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
		public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save()
		{
			File.WriteAllLines(path, Values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
				+ (kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		// Host: registers an object under a path; a registered GameObject is a prefab, not a scene object.
		public static void Register(string path, Object obj)
		{
			registered[path] = obj;
			(obj as GameObject)?.LeaveScene();
		}

		// The registered object; else Assets/Resources/<path>.txt beside the program; else, as the art is
		// not shipped, a blank Material named after the path.
		public static Object Load(string path)
		{
			if (registered.TryGetValue(path, out Object obj))
			{
				return obj;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path + ".txt");
			if (File.Exists(file))
			{
				return new TextAsset(File.ReadAllText(file));
			}
			// A path with nothing behind it gives a blank Material in this stub, where Unity's
			// Resources.Load gives null.
			return new Material(null) { name = path };
		}
	}

	// Fetches a file:, http: or https: URL at once; a fetch that fails is done with its error and no bytes.
	public class WWW
	{
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return bytes != null; } }

		public WWW(string url)
		{
			// The fetch finishes inside the constructor, so isDone is true at once. Unity's WWW
			// downloads in the background.
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
				{
					bytes = File.ReadAllBytes(uri.LocalPath);
				}
				else
				{
					using (var client = new System.Net.Http.HttpClient())
					{
						bytes = client.GetByteArrayAsync(uri).Result;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
				bytes = new byte[0];
			}
		}

		// Sets the texture's size from the PNG header.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			// Only the size is set here; Unity also decodes the pixels.
			tex.width = BigEndian(16);
			tex.height = BigEndian(20);
		}

		private int BigEndian(int at)
		{
			return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
		}
	}
}
