// The host's part: builds the scene, then runs one command a line from standard input and prints the screen.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0)
		{
			PlayerPrefs.path = args[0];
		}
		Scene.Build();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			string said = Host.Do(line);
			if (said != null)
			{
				Console.WriteLine(said);
			}
			Console.Write(Host.Screen());
		}
	}
}
