// Stand-in for the Unity engine: only the members that the game's scripts call, and a player loop of
// fixed frames that the host steps. A child's position adds its parent's (no parent rotation or scale);
// rotations are local and kept as Euler angles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(float f, Vector3 a) => new Vector3(f * a.x, f * a.y, f * a.z);
		public static Vector3 operator *(Vector3 a, float f) => f * a;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + Mathf.Clamp01(t) * (b - a);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3((x % 360 + 360) % 360, (y % 360 + 360) % 360, (z % 360 + 360) % 360) };
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color Lerp(Color x, Color y, float t) {
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Clamp(float v, float min, float max) => Math.Min(Math.Max(v, min), max);
		public static int Clamp(int v, int min, int max) => Math.Min(Math.Max(v, min), max);
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// Every frame lasts exactly 0.02 s in this stub, whereas Unity's deltaTime changes from
		/// frame to frame.
		/// </summary>
		public static float deltaTime => PlayerLoop.frame;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	/// <summary>The mouse as the host sets it; a press or release counts in the first frame that sees it.</summary>
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		internal static bool wasHeld;
		/// <summary>
		/// The button number is ignored here, so every button reads the same held state; Unity
		/// tracks each mouse button separately.
		/// </summary>
		public static bool GetMouseButton(int button) => mouseHeld;
		public static bool GetMouseButtonDown(int button) => mouseHeld && !wasHeld;
	}

	public class Object {
		public string name;
		internal bool destroyed;
		public static void Destroy(Object obj, float t = 0) => PlayerLoop.destroy(obj, t);
		public static T Instantiate<T>(T original) where T : Object => (T)PlayerLoop.copy(original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			Transform t = (copy as GameObject ?? (copy as Component).gameObject).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {
		public Transform transform;
		public bool activeSelf { get; internal set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject") {
			this.name = name;
			PlayerLoop.objects.Add(this);
			transform = PlayerLoop.add(this, new Transform());
		}

		public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
			PlayerLoop.awake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = PlayerLoop.add(this, new T());
			PlayerLoop.awake(this);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		public IEnumerable<GameObject> tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.tree()));
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation;
		internal List<Transform> children = new List<Transform>();
		Transform parentTr;

		public Quaternion rotation { get => localRotation; set => localRotation = value; }
		public Transform root => parentTr == null ? this : parentTr.root;

		public Vector3 position {
			get => parentTr == null ? localPosition : parentTr.position + localPosition;
			set => localPosition = parentTr == null ? value : value - parentTr.position;
		}

		/// <summary>Keeps the world position, as Unity does.</summary>
		public Transform parent {
			get => parentTr;
			set {
				Vector3 p = position;
				parentTr?.children.Remove(this);
				parentTr = value;
				value?.children.Add(this);
				position = p;
			}
		}

		public void Rotate(float x, float y, float z) {
			Vector3 e = localRotation.eulerAngles;
			localRotation = Quaternion.Euler(e.x + x, e.y + y, e.z + z);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.start(this, routine);
		public void StopCoroutine(Coroutine routine) => PlayerLoop.stop(c => c == routine);
		public void StopAllCoroutines() => PlayerLoop.stop(c => c.owner == this);
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wake;
		internal int frame;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public struct Material {
		public Color color;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material { color = Color.white };
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Playback never ends in this stub: isPlaying stays true once Play is called. In Unity it
		/// turns false when a clip that does not loop finishes.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	/// <summary>
	/// The engine's side: every object and component in creation order, and the frames that call
	/// Awake, Start and Update by name, resume coroutines and carry out delayed destroys.
	/// </summary>
	public static class PlayerLoop {
		public const float frame = 0.02f;
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static int frames;

		public static void reset() {
			objects.Clear();
			components.Clear();
			routines.Clear();
			destroys.Clear();
			frames = 0;
			Time.time = 0;
			Input.mouseHeld = Input.wasHeld = false;
		}

		public static void step() {
			frames++;
			Time.time = (float)(frames * 0.02);
			List<MonoBehaviour> live = components.OfType<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList();
			foreach (MonoBehaviour b in live.Where(b => !b.started)) {
				b.started = true;
				call(b, "Start");
			}
			foreach (MonoBehaviour b in live.Where(b => !b.destroyed && b.gameObject.activeInHierarchy))
				call(b, "Update");
			foreach (Coroutine c in routines.ToList()) {
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
					routines.Remove(c);
				else if (routines.Contains(c) && c.frame < frames && Time.time >= c.wake - 0.0001f)
					resume(c);
			}
			foreach (var d in destroys.Where(d => d.at <= Time.time + 0.0001f).ToList()) {
				destroys.Remove(d);
				destroy(d.obj, 0);
			}
			Input.wasHeld = Input.mouseHeld;
		}

		internal static T add<T>(GameObject g, T c) where T : Component {
			c.gameObject = g;
			g.components.Add(c);
			components.Add(c);
			return c;
		}

		internal static void awake(GameObject g) {
			foreach (MonoBehaviour b in g.tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) {
				b.awoken = true;
				call(b, "Awake");
			}
		}

		static void call(MonoBehaviour b, string method) {
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) {
					m.Invoke(b, null);
					return;
				}
			}
		}

		internal static Coroutine start(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			routines.Add(c);
			resume(c);
			return c;
		}

		internal static void stop(Predicate<Coroutine> match) => routines.RemoveAll(match);

		static void resume(Coroutine c) {
			c.frame = frames;
			if (!c.routine.MoveNext())
				routines.Remove(c);
			else
				c.wake = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
		}

		internal static void destroy(Object obj, float t) {
			if (t > 0) {
				destroys.Add((obj, Time.time + t));
				return;
			}
			// A component or object is removed at once here, even in the middle of a frame. Unity
			// carries out Destroy after the current Update loop.
			if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				components.Remove(c);
				return;
			}
			GameObject g = (GameObject)obj;
			g.transform.parent = null;
			foreach (GameObject o in g.tree().ToList()) {
				o.destroyed = true;
				objects.Remove(o);
				foreach (Component oc in o.components) {
					oc.destroyed = true;
					components.Remove(oc);
				}
			}
		}

		/// <summary>
		/// Copies the whole hierarchy with its components' public fields; references into the
		/// original's hierarchy point at the copy. The copy has no parent, and wakes if active.
		/// </summary>
		internal static Object copy(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = clone(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
				foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.Name != "gameObject"))
					f.SetValue(pair.Value, remap(f.GetValue(pair.Key), map));
			awake(root);
			return map[original];
		}

		static GameObject clone(GameObject g, Transform parent, Dictionary<Object, Object> map) {
			GameObject c = new GameObject(g.name) { activeSelf = g.activeSelf };
			c.transform.parent = parent;
			map[g] = c;
			map[g.transform] = c.transform;
			foreach (Component comp in g.components.Where(x => !(x is Transform)))
				map[comp] = add(c, (Component)Activator.CreateInstance(comp.GetType()));
			foreach (Transform child in g.transform.children)
				clone(child.gameObject, c.transform, map);
			return c;
		}

		static object remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o)
				return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array a) {
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++)
					n.SetValue(remap(a.GetValue(i), map), i);
				return n;
			}
			if (value is IList l && value.GetType().IsGenericType) {
				IList n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object x in l)
					n.Add(remap(x, map));
				return n;
			}
			return value;
		}
	}
}

namespace UnityEngine.UI { }
