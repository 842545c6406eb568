// Stands in for the Unity engine: display and sound components. Nothing is drawn and nothing is heard;
// each keeps the state that the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor anchor;
		public Font font = new Font();
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class Renderer : Component
	{
		private Material mat;

		public bool enabled = true;

		// Never null: a blank material where none was set.
		public Material material
		{
			get { return mat ?? (mat = new Material(null)); }
			set { mat = value; }
		}

		internal override void CopyFrom(Component source)
		{
			mat = new Material(((Renderer)source).mat);
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		// A copy of the source, name included; from null a blank one.
		public Material(Material source)
		{
			if (ReferenceEquals(source, null))
			{
				return;
			}
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		public void SetColor(string property, Color color) { colors[property] = color; }
		public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.clear; }
		public bool HasProperty(string property) { return colors.ContainsKey(property); }

		// The art is not shipped: a material has no texture.
		public Texture GetTexture(string property) { return null; }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class AudioClip : Object
	{
	}

	// Plays from Play until Stop or Pause.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float maxDistance = 500f;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float duration = 1f;

		// Alive until its duration has passed since its object was made.
		public bool IsAlive()
		{
			return Time.time - bornTime < duration;
		}
	}
}
