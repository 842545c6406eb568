// The host's part: the commands that drive the frames and the text screen that shows them.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	// Carries out one command; answers what to say besides the screen, if anything.
	public static string Do(string line)
	{
		// Splits off the first word only, so the argument keeps its inner spaces: "type Bob!"
		// gives "type" and "Bob!".
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		try
		{
			// An empty or all-blank line gives an empty first word, handled below as a command
			// that does nothing.
			switch (words[0])
			{
				case "wait":
					Engine.Run(Number(arg));
					return null;
				case "click":
					GUI.pressed = arg;
					return Control(arg);
				case "type":
					GUI.typed = arg;
					return Control("the text field");
				case "slide":
					GUI.slid = Number(arg);
					return Control("the slider");
				case "key":
					if (!System.Enum.TryParse(arg, true, out KeyCode key))
					{
						return "no such key: " + arg;
					}
					Input.PressKey(key);
					Engine.Frame();
					return null;
				case "touch":
					string[] xy = arg.Split(' ');
					// Takes the first and the last piece, so extra spaces between the numbers are
					// passed over and a single number serves as both x and y.
					Input.Touch(Number(xy[0]), Number(xy[xy.Length - 1]));
					Engine.Frame();
					return null;
				case "release":
					Input.Release();
					Engine.Frame();
					return null;
				case "":
					return null;
			}
			return "unknown command: " + words[0];
		}
		catch (System.FormatException)
		{
			return "not a number: " + arg;
		}
	}

	private static float Number(string text)
	{
		// Invariant culture, so "0.1" reads the same under any system locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	private static string Control(string what)
	{
		// The frame runs with the pending input set. taken is read before the input is cleared, so
		// the next frame does not act on it again.
		Engine.Frame();
		bool taken = GUI.taken;
		GUI.pressed = GUI.typed = null;
		GUI.slid = null;
		return taken ? null : what + " was not on screen";
	}

	// Grass stands at 60 degrees.
	private static bool Tilted(Vector3 angles)
	{
		return Mathf.Abs(angles.z) > 1f || Mathf.Abs(angles.x - 60f) > 1f;
	}

	// What the screen shows after the last frame.
	public static string Screen()
	{
		var s = new StringBuilder();
		s.AppendFormat(CultureInfo.InvariantCulture, "== {0:0.00}s\n", Time.time);
		foreach (string drawn in GUI.Drawn)
		{
			s.Append("gui: ").Append(drawn).Append('\n');
		}
		List<GameObject> shown = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
		foreach (GUIText t in shown.Select(o => o.guiText).Where(t => t != null && t.enabled && t.text != string.Empty && !t.name.EndsWith("_Border")))
		{
			s.Append("text: ").Append(t.text).Append('\n');
		}
		foreach (GUITexture t in shown.Select(o => o.guiTexture).Where(t => t != null && t.enabled))
		{
			// Position is in viewport units, scaled here to pixels: x 0.5 on a 480-wide screen
			// prints 240.
			s.AppendFormat(CultureInfo.InvariantCulture, "icon: {0} at ({1:0}, {2:0}) width {3:0}\n", t.name,
				t.transform.position.x * UnityEngine.Screen.width, t.transform.position.y * UnityEngine.Screen.height, t.pixelInset.width);
		}
		List<Renderer> visible = shown.Select(o => o.renderer).Where(r => r != null && r.enabled).ToList();
		// Grass is left out here and summed on its own line below.
		foreach (Renderer r in visible.Where(r => r.tag != "Grass"))
		{
			Vector3 v = Camera.main.WorldToViewportPoint(r.transform.position);
			s.AppendFormat(CultureInfo.InvariantCulture, "see: {0} {1} at ({2:0}, {3:0})\n", r.name, r.material.name,
				v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height);
		}
		foreach (ParticleSystem p in shown.Select(o => o.GetComponent<ParticleSystem>()).Where(p => p != null && p.enableEmission))
		{
			Vector3 v = Camera.main.WorldToViewportPoint(p.transform.position);
			s.AppendFormat(CultureInfo.InvariantCulture, "see: {0} particles at ({1:0}, {2:0})\n", p.name, v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height);
		}
		List<Renderer> grass = visible.Where(r => r.tag == "Grass").ToList();
		if (grass.Count > 0)
		{
			s.AppendFormat("grass: {0} ({1}), {2} tilted\n", grass.Count,
				string.Join(", ", grass.GroupBy(g => g.material.name).Select(g => g.Key + " " + g.Count())),
				grass.Count(g => Tilted(g.transform.eulerAngles)));
		}
		IEnumerable<string> sounds = shown.SelectMany(o => o.GetComponents<AudioSource>()).Where(a => a.isPlaying)
			.Select(a => string.Format(CultureInfo.InvariantCulture, "{0} {1:0.00}", a.name, a.pitch)).Distinct();
		if (sounds.Any())
		{
			s.Append("hear: ").Append(string.Join(", ", sounds)).Append('\n');
		}
		return s.ToString();
	}
}
