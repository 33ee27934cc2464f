// Stand-in for the Unity 4 engine's static services: Time, Input, Application, Screen,
// SystemInfo, PlayerPrefs (kept in a file under persistentDataPath), Resources, Debug, Physics
// (which hits nothing), RenderSettings and StaticBatchingUtility. See README.md.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		static float scaledDelta;
		internal static bool inFixed;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void BeginFrame(float dt) {
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			scaledDelta = dt * timeScale;
			time += scaledDelta;
		}

		internal static void Reset() {
			timeScale = 1f;
			time = 0f;
			scaledDelta = 0f;
			unscaledDeltaTime = 0f;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input {
		internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static readonly bool[] held = new bool[3];
		static readonly bool[] wasHeld = new bool[3];
		static readonly bool[] pressed = new bool[3];

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return pressed[button]; }
		public static bool GetMouseButton(int button) { return held[button]; }

		internal static void BeginFrame() {
			down.Clear();
			down.UnionWith(pending);
			pending.Clear();
			for (int i = 0; i < held.Length; i++) {
				pressed[i] = held[i] && !wasHeld[i];
				wasHeld[i] = held[i];
			}
		}

		internal static void Reset() {
			pending.Clear();
			down.Clear();
			Array.Clear(held, 0, 3);
			Array.Clear(wasHeld, 0, 3);
			Array.Clear(pressed, 0, 3);
			mousePosition = Vector3.zero;
		}
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath { get; internal set; } = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
			"unity-standin", System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "game");

		/// <summary>As in Unity, the scene changes at the end of the current frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static AsyncOperation LoadLevelAsync(string name) {
			Engine.pendingLevel = name;
			Engine.pendingAsync = new AsyncOperation();
			return Engine.pendingAsync;
		}

		/// <summary>
		/// Only sends OnApplicationQuit to awoken behaviours and leaves the program running,
		/// whereas Unity's Quit also closes a built player.
		/// </summary>
		public static void Quit() {
			foreach (GameObject g in Engine.Live())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour m && m.awoken) Engine.Invoke(m, "OnApplicationQuit", null);
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed sizes here, unlike Unity, which reports the real screen or window size.
		/// </summary>
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 800;
	}

	public static class SystemInfo {
		public static int systemMemorySize { get; internal set; } = 1024;
		public static int graphicsMemorySize { get; internal set; } = 256;
	}

	/// <summary>Kept in PlayerPrefs.txt under Application.persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static bool loaded;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load() {
			values.Clear();
			loaded = true;
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath)) {
				int tab = line.IndexOf('\t');
				if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
			}
		}

		static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			var lines = new List<string>();
			foreach (KeyValuePair<string, string> p in values) lines.Add(Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value));
			File.WriteAllLines(FilePath, lines);
		}

		static string Get(string key) {
			if (!loaded) Load();
			return values.TryGetValue(key, out string v) ? v : null;
		}

		static void Set(string key, string value) {
			if (!loaded) Load();
			values[key] = value;
			Save();
		}

		/// <summary>
		/// A value stored with SetString that parses as an int is returned here, while Unity keeps
		/// int and string entries apart and would give defaultValue.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { return int.TryParse(Get(key), out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Get(key) != null; }
	}

	public static class Resources {
		/// <summary>
		/// An object the host registered under the path, else a text file at that path under the
		/// game's Resources folder (beside the build output) as a TextAsset, else null.
		/// </summary>
		public static Object Load(string path) {
			if (Engine.resources.TryGetValue(path, out Object o)) return o;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
					if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
						return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) {
			var found = new List<Object>();
			foreach (GameObject g in Engine.All()) {
				if (g.destroyed) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		/// <summary>
		/// Nothing is unloaded and the operation comes back already done, whereas in Unity it frees
		/// assets no longer referenced and completes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public static class Debug {
		/// <summary>False, as in a release build of the game.</summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	/// <summary>No colliders are simulated: a ray hits nothing.</summary>
	public static class Physics {
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) {
			hit = default(RaycastHit);
			return false;
		}
	}

	public static class RenderSettings {
		public static Color fogColor;
	}

	public static class StaticBatchingUtility {
		/// <summary>
		/// Empty here; Unity would merge the static meshes under root into batches.
		/// </summary>
		public static void Combine(GameObject root) { }
	}
}
