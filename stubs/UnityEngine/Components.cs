// Stand-in for the Unity 4 engine's built-in components and assets. Camera projects points by
// perspective from its transform; renderers, materials, textures, audio, particles and legacy
// animation only hold state (nothing is drawn or heard). See README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor;
		public float[] layerCullDistances = new float[32];

		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main {
			get {
				foreach (GameObject g in Engine.Live())
					if (g.tag == "MainCamera" && g.activeInHierarchy) {
						Camera c = g.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float aspect = Screen.width * rect.width / (Screen.height * rect.height);
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = local.z;
			float d = Math.Abs(z) < 1e-6f ? 1e-6f : z;
			return new Vector3(0.5f + local.x / (d * tan * aspect) * 0.5f, 0.5f + local.y / (d * tan) * 0.5f, z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}
	}

	public class Shader : Object {
		/// <summary>
		/// Always answers a new Shader with the given name, unlike Unity, which returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object {
		public int width;
		public int height;
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// Copies nothing, unlike Unity, which reads screen pixels into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		/// <summary>A blank (black) PNG of the texture's size: nothing is rendered here.</summary>
		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			for (int y = 0; y < height; y++) raw.Write(new byte[1 + width * 3], 0, 1 + width * 3);
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v) {
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data) {
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class Material : Object {
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			shader = source.shader;
			color = source.color;
			properties = new Dictionary<string, object>(source.properties);
		}
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string property, Texture texture) { properties[property] = texture; }
		public Texture GetTexture(string property) { return properties.TryGetValue(property, out object v) ? v as Texture : null; }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public float GetFloat(string property) { return properties.TryGetValue(property, out object v) ? (float)v : 0f; }
	}

	public class Renderer : Component {
		[NonSerialized] Material mat;
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
		public Material material {
			get {
				if (mat == null) mat = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
				return mat;
			}
			set { mat = value; sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Projector : Behaviour {
		public Material material;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
	}

	public class Rigidbody : Component {
		public bool isKinematic;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationState {
		public string name;
		public float speed = 1f;
		public float time;
		public float weight;
		/// <summary>No clips are shipped: every clip lasts one second.</summary>
		public float length { get { return 1f; } }
		public bool enabled;

		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	/// <summary>
	/// Legacy animation as a state holder: every clip name has a state (no clips are shipped), and
	/// the one played or cross-faded to is the playing one until another is. Animation events are
	/// not raised here: they arrive by SendMessage, as the engine sends them.
	/// </summary>
	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] AnimationState current;

		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out AnimationState s)) {
					s = new AnimationState { name = name };
					states[name] = s;
				}
				return s;
			}
		}

		/// <summary>
		/// Stays true until another state is played, because time never advances here; in Unity a
		/// non-looping clip stops at its end.
		/// </summary>
		public bool IsPlaying(string name) { return current != null && current.name == name; }

		/// <summary>
		/// The mode is ignored and every state stops. Unlike Unity, which does not rewind a state
		/// that is already playing, this always restarts it at time 0.
		/// </summary>
		public bool Play(string name, PlayMode mode) {
			foreach (AnimationState s in states.Values) { s.enabled = false; s.weight = 0; }
			current = this[name];
			current.enabled = true;
			current.weight = 1f;
			current.time = 0f;
			return true;
		}
		public void CrossFade(string name, float fadeLength) { CrossFade(name, fadeLength, PlayMode.StopSameLayer); }
		/// <summary>
		/// Switches at once and ignores fadeLength, unlike Unity, which blends the weights over
		/// that time.
		/// </summary>
		public void CrossFade(string name, float fadeLength, PlayMode mode) {
			AnimationState s = this[name];
			if (current == s) return;
			Play(name, mode);
		}
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}
}
