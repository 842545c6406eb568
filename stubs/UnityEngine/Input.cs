// Stands in for the Unity engine: the finger (mouse button 0) and keys, set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Home = 278,
		Menu = 319,
	}

	public static class Input
	{
		private static bool down;
		private static bool pressed;
		private static bool released;
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		// Host: puts the finger down at pixel (x, y), origin bottom-left, or moves it there while down.
		public static void Touch(float x, float y)
		{
			pressed = !down;
			down = true;
			mousePosition = new Vector3(x, y, 0f);
		}

		// Host: lifts the finger.
		public static void Release()
		{
			released = down;
			down = false;
		}

		// Host: presses a key for one frame.
		public static void PressKey(KeyCode key)
		{
			keys.Add(key);
		}

		internal static void EndFrame()
		{
			pressed = false;
			released = false;
			keys.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			down = false;
			mousePosition = Vector3.zero;
		}
	}
}
