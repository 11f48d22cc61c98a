// Stand-in for Unity: the built-in components (Renderer, MeshFilter, Camera, AudioSource) and the blank placeholder assets.

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>Stand-in: the size of the placeholder mesh (bounds = position, size * lossyScale).</summary>
		public Vector3 size = Vector3.one;
		Material _material;
		bool instanced;
		public Material sharedMaterial { get { return _material; } set { _material = value; instanced = false; } }
		/// <summary>As Unity: the first read gives this renderer its own copy of the material.</summary>
		public Material material
		{
			get
			{
				if (!instanced) { _material = _material == null ? new Material("Default-Diffuse") : new Material(_material); instanced = true; }
				return _material;
			}
			set { _material = value; instanced = true; }
		}
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
		internal override void CopyFixup() { instanced = false; }
	}

	public class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public sealed class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float nearClipPlane = 0.3f, fieldOfView = 60f;
		public Color backgroundColor;
		public float pixelHeight { get { return rect.height * Screen.height; } }
		public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3((rect.x + p.x * rect.width) * Screen.width, (rect.y + p.y * rect.height) * Screen.height, p.z); }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		bool playing, paused;
		double end;
		/// <summary>Playing until stopped or, when not looping, until the clip's length has passed.</summary>
		public bool isPlaying { get { return playing && !paused && (loop || clip == null || Player.unscaledTime < end); } }
		public void Play() { playing = true; paused = false; end = Player.unscaledTime + (clip == null ? 0 : clip.length); }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { paused = true; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material(string contents) { name = contents; shader = new Shader(contents); }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; color = source.color;
			mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset;
		}
		/// <summary>
		/// Here it prepares nothing and always answers true; in Unity it sets up that shader pass
		/// for drawing and can answer false.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public sealed class Shader : Object
	{
		internal Shader(string name) { this.name = name; }
		/// <summary>
		/// Every name gives a new shader here, so there is never a null to check; Unity's Find
		/// gives null for a shader it does not know.
		/// </summary>
		public static Shader Find(string name) { return new Shader(name); }
	}

	public class Texture : Object
	{
		public int width, height;
		public Texture(string name, int width, int height) { this.name = name; this.width = width; this.height = height; }
	}

	public sealed class Font : Object
	{
		public Material material;
		public Font(string name) { this.name = name; material = new Material("Font Material"); }
	}

	public sealed class Mesh : Object
	{
		public Mesh(string name) { this.name = name; }
	}

	public sealed class AudioClip : Object
	{
		public float length;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name; c.length = (float)lengthSamples / frequency;
			return c;
		}
	}
}
