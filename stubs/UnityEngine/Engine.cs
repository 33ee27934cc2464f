// Stand-in for the Unity 4 engine's player loop: the live objects, the messages the engine sends
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, coroutines,
// OnBecameVisible/Invisible), Instantiate, Destroy and scene loading. UnityHost is the host side
// that the start and the tests drive it with. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Engine {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Renderer, bool> visible = new Dictionary<Renderer, bool>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingAsync;
		static float fixedAccumulator;

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static List<GameObject> Live() { return objects.FindAll(g => !g.destroyed && !g.isAsset); }
		internal static IEnumerable<GameObject> All() { return objects.ToArray(); }

		internal static MethodInfo FindMethod(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a message on a behaviour; one returning IEnumerator starts as a coroutine.</summary>
		internal static void Invoke(MonoBehaviour b, string name, object arg) {
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return;
			object result;
			try {
				result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			if (result is IEnumerator routine) StartCoroutine(b, routine, null);
		}

		internal static void Activate(Component c) {
			if (!(c is MonoBehaviour m) || m.destroyed) return;
			if (!m.awoken) {
				m.awoken = true;
				Invoke(m, "Awake", null);
			}
			if (m.enabled && !m.destroyed && m.go.activeInHierarchy) Invoke(m, "OnEnable", null);
		}

		/// <summary>Applies a change, then sends Awake/OnEnable or OnDisable to whatever it activated or deactivated.</summary>
		internal static void ChangeActive(GameObject root, Action change) {
			Transform[] all = root.transform.GetComponentsInChildren<Transform>(true);
			bool[] before = Array.ConvertAll(all, t => t.go.activeInHierarchy);
			change();
			for (int i = 0; i < all.Length; i++) {
				GameObject g = all[i].go;
				if (g.building || before[i] == g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) {
					if (before[i]) {
						if (c is MonoBehaviour m && m.awoken && m.enabled) {
							Invoke(m, "OnDisable", null);
							foreach (Coroutine co in m.coroutines.ToArray()) co.Stop();
						}
					} else if (g.activeInHierarchy) {
						Activate(c);
					}
				}
			}
		}

		internal static Object Clone(Object original) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src.transform, null, map).go;
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Value is Component c && !(c is Transform)) CopyFields(pair.Key, c, map);
			foreach (Transform t in copy.transform.GetComponentsInChildren<Transform>(true)) t.go.building = false;
			if (copy.activeInHierarchy)
				foreach (Transform t in copy.transform.GetComponentsInChildren<Transform>(true))
					if (t.go.activeInHierarchy)
						foreach (Component c in t.go.components.ToArray()) Activate(c);
			return map[original];
		}

		static Transform CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(src.name) { building = true, selfActive = src.go.selfActive, layer = src.go.layer, tag = src.go.tag };
			map[src.go] = g;
			map[src] = g.transform;
			if (parent != null) g.transform.AttachRaw(parent);
			g.transform.localPosition = src.localPosition;
			g.transform.localRotation = src.localRotation;
			g.transform.localScale = src.localScale;
			foreach (Component c in src.go.components)
				if (!(c is Transform) && !c.destroyed) map[c] = g.AddComponent(c.GetType());
			foreach (Transform child in src.children) CloneTree(child, g.transform, map);
			return g.transform;
		}

		/// <summary>Copies what Unity serializes: public and [SerializeField] fields of a script, the settings of a built-in component.</summary>
		static void CopyFields(Object from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				bool script = !t.Assembly.Equals(typeof(Engine).Assembly);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (script && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array a && !a.GetType().GetElementType().IsValueType) {
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			// A field value that is not a Unity Object is copied only if it is ICloneable and is
			// otherwise shared. A public List field therefore ends up as the same list in both the
			// original and the clone, while Unity serializes such a list and gives the clone its
			// own copy.
			if (value is ICloneable c && !(value is string)) return c.Clone();
			return value;
		}

		internal static void QueueDestroy(Object obj) {
			if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject g) {
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.go);
				bool wasActive = g.activeInHierarchy;
				foreach (Component c in g.components.ToArray()) DestroyComponent(c, wasActive);
				g.destroyed = true;
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				objects.Remove(g);
			} else if (obj is Component c) {
				DestroyComponent(c, c.go.activeInHierarchy);
				c.go.components.Remove(c);
			}
		}

		static void DestroyComponent(Component c, bool active) {
			if (c is MonoBehaviour m) {
				if (active && m.awoken && m.enabled) Invoke(m, "OnDisable", null);
				foreach (Coroutine co in m.coroutines.ToArray()) co.Stop();
				if (m.awoken) Invoke(m, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			var co = new Coroutine { owner = owner, routine = routine, methodName = name, step = frame };
			owner.coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co) {
			if (co.done) return;
			if (!co.routine.MoveNext()) {
				co.Stop();
				return;
			}
			if (co.routine.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
		}

		static bool Ready(Coroutine co, bool endOfFrame) {
			object cur = co.routine.Current;
			if (cur is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (cur is WaitForSeconds) return Time.time >= co.resumeAt;
			if (cur is AsyncOperation op) return op.isDone;
			if (cur is Coroutine other) return other.done;
			return true;
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (GameObject g in Live())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour m)
						foreach (Coroutine co in m.coroutines.ToArray())
							if (!co.done && !m.destroyed && Ready(co, endOfFrame) && (endOfFrame || co.step < frame)) {
								co.step = frame;
								Advance(co);
							}
		}

		static int frame;

		static void Send(string message, Func<MonoBehaviour, bool> filter) {
			foreach (GameObject g in Live())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour m && !m.destroyed && m.enabled && m.awoken && g.activeInHierarchy && filter(m))
						Invoke(m, message, null);
		}

		internal static void Step(float dt) {
			frame++;
			Time.BeginFrame(dt);
			Input.BeginFrame();
			Send("Start", m => {
				if (m.started) return false;
				return m.started = true;
			});
			fixedAccumulator += Time.deltaTime;
			Time.inFixed = true;
			while (fixedAccumulator >= Time.fixedDeltaTime) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Send("FixedUpdate", m => m.started);
			}
			Time.inFixed = false;
			Send("Update", m => m.started);
			RunCoroutines(false);
			Send("LateUpdate", m => m.started);
			CheckVisibility();
			RunCoroutines(true);
			// Objects queued by Destroy are removed here, after the end-of-frame coroutines have
			// run. Unity finishes a queued Destroy after the Update loop but before rendering, so
			// an end-of-frame coroutine here still sees objects that Unity would already have
			// removed.
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			LoadPendingLevel();
		}

		static void CheckVisibility() {
			Camera cam = Camera.main;
			foreach (GameObject g in Live()) {
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) {
					if (!(c is Renderer r) || r.destroyed) continue;
					bool now = false;
					if (cam != null) {
						// Visibility tests only the point at the renderer's position against the
						// viewport of Camera.main. Unity counts a renderer as visible when its
						// bounds are seen by any camera, so a large object whose centre is off
						// screen reads as invisible here but visible in Unity.
						Vector3 v = cam.WorldToViewportPoint(r.transform.position);
						now = v.z > cam.nearClipPlane && v.z < cam.farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
					}
					visible.TryGetValue(r, out bool was);
					if (now == was) continue;
					visible[r] = now;
					g.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible");
				}
			}
		}

		static void LoadPendingLevel() {
			if (pendingAsync != null && !pendingAsync.isDone && pendingAsync.progress < 0.9f) {
				// An async load gains a fixed 0.45 of progress each frame and the scene is built
				// only once progress is no longer below 0.9. Unity's progress instead follows the
				// real loading work.
				pendingAsync.progress += 0.45f;
				return;
			}
			if (pendingLevel == null) return;
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject g in Live())
				if (g.transform.parentT == null && !g.keepOnLoad) DestroyNow(g);
			visible.Clear();
			Application.loadedLevelName = level;
			Debug.Log("Loaded scene " + level);
			if (sceneBuilders.TryGetValue(level, out Action build)) build();
			if (pendingAsync != null) {
				pendingAsync.progress = 1f;
				pendingAsync.isDone = true;
				pendingAsync = null;
			}
		}

		internal static void Reset() {
			foreach (GameObject g in objects.ToArray()) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			destroyQueue.Clear();
			visible.Clear();
			resources.Clear();
			sceneBuilders.Clear();
			pendingLevel = null;
			pendingAsync = null;
			fixedAccumulator = 0;
		}
	}

	/// <summary>
	/// The host side of the stand-in engine, in place of the Unity player: runs frames, resets
	/// everything, registers Resources objects and scene builders, feeds input, sets the screen and
	/// memory sizes, and holds the Android activity's stand-in. Nothing in the game calls it.
	/// </summary>
	public static partial class UnityHost {
		public static readonly AndroidActivity Activity = new AndroidActivity();

		/// <summary>Runs one frame of the given length in seconds (before Time.timeScale).</summary>
		public static void Step(float deltaTime = 0.02f) { Engine.Step(deltaTime); }

		/// <summary>Destroys every object and resets time, input, screen, memory, resources, scenes and the activity.</summary>
		public static void Reset(string persistentDataPath = null) {
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Screen.width = 480;
			Screen.height = 800;
			SystemInfo.systemMemorySize = 1024;
			SystemInfo.graphicsMemorySize = 256;
			Application.loadedLevelName = "";
			Random.seed = 1;
			if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Load();
			Activity.Reset();
		}

		/// <summary>Reads the PlayerPrefs back from their file, as a new run of the game would.</summary>
		public static void ReloadPlayerPrefs() { PlayerPrefs.Load(); }

		/// <summary>Makes Resources.Load(path) return this object; it becomes an asset, out of the scene.</summary>
		public static void RegisterResource(string path, Object asset) {
			GameObject g = asset as GameObject;
			if (g != null)
				foreach (Transform t in g.transform.GetComponentsInChildren<Transform>(true)) t.go.isAsset = true;
			Engine.resources[path] = asset;
		}

		/// <summary>Sets what Application.LoadLevel builds for a scene name.</summary>
		public static void SetSceneBuilder(string sceneName, Action build) { Engine.sceneBuilders[sceneName] = build; }

		/// <summary>The key reads as pressed (GetKeyDown) during the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.pending.Add(key); }
		public static void SetMouseButton(int button, bool down) { Input.held[button] = down; }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetMemory(int systemMemory, int graphicsMemory) {
			SystemInfo.systemMemorySize = systemMemory;
			SystemInfo.graphicsMemorySize = graphicsMemory;
		}
	}
}
