using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scene afresh and drives it with the example's own commands.
public static class Play
{
	// The scripts' static state as a new run of the program has it.
	private static void ResetScripts()
	{
		foreach (System.Type type in typeof(Game).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
			{
				f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
			}
			type.TypeInitializer?.Invoke(null, null);
		}
	}

	public static string NewPrefs()
	{
		string path = Path.GetTempFileName();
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
		Random.seed = seed;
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
}
