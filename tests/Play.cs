using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scene afresh and drives it with the example's own commands.
public static class Play
{
	private static Dictionary<FieldInfo, object> firstStatics;

	// The scripts' static state as a new run of the program has it: as it was before the first run here.
	private static void ResetScripts()
	{
		if (firstStatics == null)
		{
			// Taken once, on the first call, before any script has run here. Constants and
			// readonly fields are left out.
			firstStatics = typeof(Game).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstStatics)
		{
			// Arrays are cloned, so changes a test makes to one do not leak into the snapshot.
			first.Key.SetValue(null, first.Value is System.Array array ? array.Clone() : first.Value);
		}
	}

	public static string NewPrefs()
	{
		string path = Path.GetTempFileName();
		// Only the free path is kept, so PlayerPrefs finds no file and starts empty.
		File.Delete(path);
		return path;
	}

	// A new run on the given PlayerPrefs file (a new one if none), in English unless said.
	public static void Start(string prefs = null, int seed = 1, SystemLanguage language = SystemLanguage.English)
	{
		ResetScripts();
		PlayerPrefs.path = prefs ?? NewPrefs();
		Application.systemLanguage = language;
		Scene.Build();
		// Seeded after the scene is built: only draws made from here on follow the seed.
		Random.seed = seed;
	}

	// An empty scene but for the game's camera, for the scripts that the game's scene does not use.
	public static GameObject Bare()
	{
		ResetScripts();
		PlayerPrefs.path = NewPrefs();
		Engine.Reset();
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 10f, 0f);
		camera.transform.eulerAngles = new Vector3(90f, 0f, 0f);
		return camera;
	}

	// Carries out the commands and answers the screen after the last.
	public static string Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			string said = Host.Do(command);
			Xunit.Assert.True(said == null, command + ": " + said);
		}
		return Host.Screen();
	}

	// The scene's objects with that tag, those that a rescue or a take has not renamed.
	public static GameObject[] Tagged(string tag)
	{
		return GameObject.FindGameObjectsWithTag(tag).Where(o => o.name != "Cat(Death)" && o.name != "Treasure(Get)").ToArray();
	}

	// Touches where the object is on the screen.
	public static string TouchAt(GameObject target)
	{
		return TouchAt(target.transform.position);
	}

	public static string TouchAt(Vector3 world)
	{
		Vector3 v = Camera.main.WorldToViewportPoint(world);
		return Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "touch {0} {1}", v.x * Screen.width, v.y * Screen.height));
	}

	// From the title into the first stage of a mode, the tutorial tapped away if it shows.
	public static string StartGame(string mode)
	{
		string screen = Do("wait 1", "click " + mode, "click Game Start", "wait 0.1");
		if (screen.Contains("Tutorial/"))
		{
			// A tap dismisses the tutorial only after two seconds, hence the wait first.
			screen = Do("wait 2", "touch 240 400", "release", "wait 0.1");
		}
		return screen;
	}
}
