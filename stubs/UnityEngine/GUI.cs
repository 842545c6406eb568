// Stands in for the Unity engine: IMGUI without a layout engine. A control is used by its caption:
// the host presses a caption, types text or moves a slider for one frame, and reads what was drawn.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's IMGUI with no layout and no drawing: rectangles, layout options and styles
	/// are ignored, and each control only adds its caption to Drawn, with a horizontal row joined
	/// by " | " into one entry. Input comes from the host's pressed, typed and slid values, and
	/// only the first matching control in a frame takes it, whereas Unity's controls respond to
	/// mouse and keyboard events.
	/// </summary>
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight,
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic,
	}

	public enum ImagePosition
	{
		ImageLeft,
		ImageAbove,
		ImageOnly,
		TextOnly,
	}

	public class Font : Object
	{
		public delegate void FontTextureRebuildCallback();

		public FontTextureRebuildCallback textureRebuildCallback;

		// There is no glyph atlas here.
		public void RequestCharactersInTexture(string characters, int size, FontStyle style)
		{
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public int fontSize;
		public FontStyle fontStyle;
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;
		public ImagePosition imagePosition;
		public GUIStyleState normal = new GUIStyleState();
		public float fixedWidth;
		public float fixedHeight;

		public static implicit operator GUIStyle(string name)
		{
			return GUI.skin.GetStyle(name);
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
		public GUIStyle box = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle();
		public GUIStyle verticalScrollbarThumb = new GUIStyle();
		public GUIStyle horizontalScrollbar = new GUIStyle();
		public GUIStyle horizontalScrollbarThumb = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];

		// That custom style, else a blank one.
		public GUIStyle GetStyle(string styleName)
		{
			return customStyles.FirstOrDefault(s => s.name == styleName) ?? new GUIStyle { name = styleName };
		}
	}

	public class GUILayoutOption
	{
	}

	public static class GUI
	{
		private static GUISkin currentSkin;
		private static readonly List<string> drawn = new List<string>();
		private static StringBuilder row;
		private static int rowDepth;

		public static Color color = Color.white;

		public static GUISkin skin
		{
			get { return currentSkin ?? (currentSkin = new GUISkin()); }
			set { currentSkin = value; }
		}

		// Host: what is pressed, typed or slid in the next frame, and whether a control took it.
		public static string pressed;
		public static string typed;
		public static float? slid;
		public static bool taken;

		// Host: what the last frame drew, in order; a button as [caption], a horizontal row on one line.
		public static IReadOnlyList<string> Drawn { get { return drawn; } }

		internal static void Reset()
		{
			currentSkin = null;
			color = Color.white;
			drawn.Clear();
			pressed = typed = null;
			slid = null;
			taken = false;
		}

		internal static void BeginFrame()
		{
			drawn.Clear();
			row = null;
			rowDepth = 0;
			taken = false;
		}

		internal static void Show(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			if (row != null)
			{
				row.Append(row.Length == 0 ? string.Empty : " | ").Append(text);
			}
			else
			{
				drawn.Add(text);
			}
		}

		internal static void BeginRow()
		{
			if (rowDepth++ == 0)
			{
				row = new StringBuilder();
			}
		}

		internal static void EndRow()
		{
			if (--rowDepth == 0)
			{
				string text = row.ToString();
				row = null;
				Show(text);
			}
		}

		internal static bool Press(string text)
		{
			Show("[" + text + "]");
			if (taken || pressed == null || pressed != text)
			{
				return false;
			}
			taken = true;
			return true;
		}

		public static bool Button(Rect position, string text)
		{
			return Press(text);
		}

		public static int Toolbar(Rect position, int selected, string[] texts)
		{
			int result = selected;
			for (int i = 0; i < texts.Length; i++)
			{
				if (Press(texts[i]))
				{
					result = i;
				}
			}
			return result;
		}

		public static void Label(Rect position, string text)
		{
			Show(text);
		}

		public static void Box(Rect position, string text)
		{
			Show(text);
		}

		/// <summary>
		/// This method has an empty body: Unity draws the image in the rectangle, but here nothing
		/// is drawn and nothing reaches Drawn.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void BeginGroup(Rect position)
		{
		}

		public static void EndGroup()
		{
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Press(text);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Show(text);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Show(text);
		}

		// The text with what the host typed this frame added at its end.
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			if (GUI.typed != null && !GUI.taken)
			{
				text += GUI.typed;
				GUI.taken = true;
			}
			GUI.Show("<" + text + ">");
			return text;
		}

		// The host's value clamped to min..max, else value.
		public static float HorizontalSlider(float value, float min, float max, params GUILayoutOption[] options)
		{
			if (GUI.slid.HasValue && !GUI.taken)
			{
				value = Mathf.Clamp(GUI.slid.Value, min, max);
				GUI.taken = true;
			}
			GUI.Show("<slider " + value.ToString("0.00") + ">");
			return value;
		}

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { GUI.BeginRow(); }
		public static void EndHorizontal() { GUI.EndRow(); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		/// <summary>
		/// Each option is empty and its size is ignored, so no control is sized by it here, unlike
		/// Unity's layout.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
	}
}
