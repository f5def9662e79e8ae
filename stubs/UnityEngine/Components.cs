// Stand-in for the Unity 3 engine (UnityEngine), part Components: Camera, Animation, Audio, Renderer, Mesh, Textures, Rigidbody, ParticleEmitter.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>Orthographic, one world unit a pixel, centred on the camera's x and y.</summary>
	public sealed class Camera : Behaviour
	{
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			get
			{
				foreach (var g in World.objects)
					if (World.InScene(g) && g.active && g.tag == "MainCamera")
						foreach (var c in g.components) if (c is Camera cam && !cam.destroyed && cam.enabled) return cam;
				return null;
			}
		}
		public static Camera mainCamera => main;

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + p.x - Screen.width / 2f, c.y + p.y - Screen.height / 2f, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			var w = ScreenToWorldPoint(p);
			return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
		}
		/// <summary>
		/// Draws nothing in this stub, unlike Unity, where Render draws the camera's view at once
		/// into its target texture; a texture set through targetTexture is left as it was.
		/// </summary>
		public void Render() { }
	}


	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	/// <summary>A clip: name, length and events (the host adds them).</summary>
	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length;
		[SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; m_Length = length; }
		public float length { get => m_Length; set => m_Length = value; }
		public void AddEvent(AnimationEvent e) { m_Events.Add(e); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }
		internal List<AnimationEvent> events => m_Events;
	}

	/// <summary>Legacy animation: Play(name) plays the clip for its length, sending its events as messages.</summary>
	public sealed class Animation : Behaviour
	{
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		[SerializeField] List<string> m_Names = new List<string>();
		AnimationClip playing;
		string playingName;
		float startTime;
		int nextEvent;

		public void AddClip(AnimationClip c, string newName)
		{
			int i = m_Names.IndexOf(newName);
			if (i >= 0) m_Clips[i] = c; else { m_Clips.Add(c); m_Names.Add(newName); }
		}

		public bool isPlaying => playing is not null;
		public bool IsPlaying(string n) => playing is not null && playingName == n;

		/// <summary>An unknown clip does nothing; the clip already playing goes on, not rewound.</summary>
		public bool Play(string n)
		{
			int i = m_Names.IndexOf(n);
			if (i < 0) return false;
			if (playing is not null && playingName == n) return true;   // already playing: not rewound
			playing = m_Clips[i]; playingName = n;
			startTime = Time.time;
			nextEvent = 0;
			return true;
		}
		public void Stop() { playing = null; }

		/// <summary>The default clip; with playAutomatically it plays each time the object becomes active.</summary>
		public AnimationClip clip;
		public bool playAutomatically;
		int lastTick = -2;

		/// <summary>Once a frame: the events that came due, then the end of the clip.</summary>
		internal void Tick()
		{
			if (playAutomatically && clip != null && lastTick != World.frame - 1) Play(clip.name);
			lastTick = World.frame;
			var c = playing;
			if (c is null) return;
			float t = Time.time - startTime;
			while (ReferenceEquals(playing, c) && nextEvent < c.events.Count && c.events[nextEvent].time <= t)
				AnimationEvents.Send(gameObject, c.events[nextEvent++]);
			// Every clip ends once its length has passed, since this stub has no wrap mode; Unity
			// instead keeps a clip whose wrap mode is set to loop playing until it is stopped.
			if (ReferenceEquals(playing, c) && t >= c.length) playing = null;
		}
	}

	internal static class AnimationEvents
	{
		internal static void Send(GameObject g, AnimationEvent e)
		{
			bool any = false;
			foreach (var comp in g.components.ToArray())
			{
				if (comp.destroyed || comp is not MonoBehaviour mb) continue;
				var m = Messages.Find(mb.GetType(), e.functionName, true);
				if (m == null) continue;
				any = true;
				var ps = m.GetParameters();
				object arg = null;
				if (ps.Length == 1)
				{
					var pt = ps[0].ParameterType;
					arg = pt == typeof(string) ? e.stringParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(int) ? (object)e.intParameter
						: pt == typeof(AnimationEvent) ? e : pt.IsEnum ? Enum.ToObject(pt, e.intParameter) : e.objectReferenceParameter;
				}
				Messages.Invoke(mb, m, arg);
			}
			if (!any)
				Debug.LogError($"AnimationEvent '{e.functionName}' has no receiver! ({g.name})");
		}
	}

	public sealed class AudioClip : Object
	{
		[SerializeField] float m_Length;
		public float length { get => m_Length; set => m_Length = value; }
	}
	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	/// <summary>A play prints one "[audio] ..." line.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public AudioVelocityUpdateMode velocityUpdateMode;
		float playedAt = float.NaN;
		public bool isPlaying => !float.IsNaN(playedAt) && Time.time - playedAt < (clip?.length ?? 0f);
		public void Play()
		{
			if (clip is null) return;
			playedAt = Time.time;
			Host.Log?.Invoke($"[audio] {clip.name} on {name}");
		}
		public void PlayOneShot(AudioClip c, float volumeScale = 1f)
		{
			if (c is null) return;
			Host.Log?.Invoke($"[audio] {c.name} on {name}");
		}
		public void Stop() { playedAt = float.NaN; }
		public void Pause() { playedAt = float.NaN; }
	}
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width, m_Height;
		public virtual int width { get => m_Width; set => m_Width = value; }
		public virtual int height { get => m_Height; set => m_Height = value; }
	}
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	/// <summary>Pixels are blank; EncodeToPNG writes a real PNG of them.</summary>
	public sealed class Texture2D : Texture
	{
		public TextureFormat format { get; private set; } = TextureFormat.ARGB32;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { m_Width = width; m_Height = height; this.format = format; }
		Texture2D() { }
		/// <summary>
		/// Copies nothing in this stub, unlike Unity, which reads the pixels of the active render
		/// target into the texture; the pixels stay blank, so EncodeToPNG still writes a blank
		/// image of the texture's size.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			int bpp = alpha ? 4 : 3, w = Math.Max(1, width), h = Math.Max(1, height);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * bpp];   // filter 0, blank pixels
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, w); BE(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BE(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8); s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (var b in data) crc = Crc(crc, b);
			var tail = new byte[4]; BE(tail, 0, (int)~crc); s.Write(tail, 0, 4);
		}
		static uint[] table;
		static uint Crc(uint crc, byte b)
		{
			if (table == null)
			{
				table = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; table[n] = c; }
			}
			return table[(crc ^ b) & 0xFF] ^ (crc >> 8);
		}
	}

	public sealed class RenderTexture : Texture
	{
		public int depth;
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
		RenderTexture() { }
		public static RenderTexture active { get; set; }
		/// <summary>
		/// Always reports success and allocates nothing in this stub, unlike Unity, where Create
		/// builds the texture on the graphics device; Release likewise frees nothing here.
		/// </summary>
		public bool Create() => true;
		public void Release() { }
	}

	public sealed class Material : Object
	{
		public Vector2 mainTextureScale = Vector2.one;
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { Cloner.CopyFields(source, this, new Dictionary<Object, Object>(), 0); name = source.name; }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		bool instanced;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		/// <summary>The renderer's own copy of its material (made on first use, as Unity).</summary>
		public Material material
		{
			get
			{
				if (!instanced) { m_Material = m_Material is null ? new Material() : new Material(m_Material) { name = m_Material.name + " (Instance)" }; instanced = true; }
				return m_Material;
			}
			set { m_Material = value; instanced = true; }
		}
	}
	public sealed class MeshRenderer : Renderer { }

	public sealed class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}
	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool instanced;
		public Mesh mesh
		{
			get
			{
				if (!instanced) { var m = new Mesh(); if (m_Mesh is not null) Cloner.CopyFields(m_Mesh, m, new Dictionary<Object, Object>(), 0); m_Mesh = m; instanced = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; instanced = true; }
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}
	public sealed class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true;
	}
}
