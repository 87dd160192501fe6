// Plain stand-in of the Unity engine, which cannot run here: the members that the scripts call, and the
// host part (Engine) that does the engine's own work: levels built by registered builders, frames,
// coroutines, timed Destroy, messages, box colliders and raycasts, input, PlayerPrefs in memory.
// No physics simulation and no rendering: rotation is not modelled and screen pixels are world units.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 down => new Vector3 (0, -1, 0);
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float k) => new Vector3 (a.x * k, a.y * k, a.z * k);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 MoveTowards (Vector3 from, Vector3 to, float step) {
			float d = Distance (from, to);
			return d <= step ? to : from + (to - from) * (step / d);
		}
		public override string ToString () => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion { }

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public class Object {
		public virtual string name { get; set; }

		// Takes effect at the end of the frame in which t seconds of scaled time have passed.
		public static void Destroy (Object o, float t = 0) { Engine.doomed.Add ((o, Time.timeSinceLevelLoad + t)); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject g = (GameObject)original, copy = new GameObject (g.name + "(Clone)") { tag = g.tag, activeSelf = g.activeSelf };
			copy.components.Clear ();
			foreach (Component c in g.components) {
				// Only this object's own components are copied, each as a shallow field copy, and
				// no Awake runs on the copy. Unity's Instantiate also copies child objects and
				// calls Awake on the copied scripts.
				Component k = (Component)c.MemberwiseClone ();
				k.gameObject = copy;
				copy.components.Add (k);
			}
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool value) { activeSelf = value; }
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		// As in the engine, Awake runs as the component is added.
		public T AddComponent<T> () where T : Component, new () {
			T c;
			Engine.constructing = true;
			try {
				c = new T ();
			} finally {
				Engine.constructing = false;
			}
			c.gameObject = this;
			components.Add (c);
			if (c is MonoBehaviour b)
				Engine.Call (b, "Awake");
			return c;
		}

		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy);

		// Delivers an engine message (collisions, triggers, animation events) to every script on the object.
		public void SendMessage (string method, object value = null) {
			// A method that no script has is skipped silently here, while Unity's SendMessage by
			// default logs an error when nothing receives it.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ())
				Engine.Call (b, method, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		// Runs to the first yield at once; the host resumes it in later frames.
		public void StartCoroutine (IEnumerator routine) { Engine.Resume (this, routine); }
	}

	public class Transform : Component {
		public Vector3 position, localScale = new Vector3 (1, 1, 1), forward = new Vector3 (0, 0, 1);
		public Quaternion rotation;
		public Transform parent;
		/// <summary>
		/// Returns the direction unchanged, while Unity rotates it by the transform's rotation.
		/// </summary>
		public Vector3 TransformDirection (Vector3 direction) => direction;
		/// <summary>
		/// Sets forward to the raw, unnormalized offset and leaves rotation alone. In Unity, LookAt
		/// turns the rotation and forward stays a unit vector.
		/// </summary>
		public void LookAt (Transform target) { forward = target.position - position; }

		public T GetComponentInParent<T> () {
			for (Transform t = this; t != null; t = t.parent) {
				T c = t.GetComponent<T> ();
				if (c != null)
					return c;
			}
			return default (T);
		}
	}

	// A box of the given size around its transform's position.
	public class Collider : Component {
		public Vector3 size = new Vector3 (1, 1, 1);
	}

	public class Collision {
		public Collider collider;
		public Collision (Collider collider) { this.collider = collider; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public static class Physics {
		public static bool Raycast (Ray ray, out RaycastHit hit) => Raycast (ray.origin, ray.direction, out hit, float.PositiveInfinity);

		// The nearest box that the ray enters within maxDistance; as in the engine, a box that the ray starts in is not hit.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
			hit = default (RaycastHit);
			foreach (Collider c in Engine.objects.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Collider> ()).Where (c => c != null)) {
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++) {
					float low = c.transform.position[i] - c.size[i] / 2, high = low + c.size[i];
					if (direction[i] == 0) {
						if (origin[i] < low || origin[i] > high)
							far = float.NegativeInfinity;
						continue;
					}
					float a = (low - origin[i]) / direction[i], b = (high - origin[i]) / direction[i];
					near = Math.Max (near, Math.Min (a, b));
					far = Math.Min (far, Math.Max (a, b));
				}
				if (near > 0 && near <= far && near <= maxDistance) {
					maxDistance = near;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public CameraClearFlags clearFlags;
		public static Camera main => Engine.objects.FirstOrDefault (g => g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera> ();
		// Looks along z from the screen point.
		public Ray ScreenPointToRay (Vector3 position) => new Ray (new Vector3 (position.x, position.y, transform.position.z), new Vector3 (0, 0, 1));
	}

	public class Animation : Behaviour {
		public string playing;
		public void Play (string animation) { playing = animation; }
		public void CrossFade (string animation) { playing = animation; }
	}

	public class AnimationClip : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public int played;
		public void Play () { played++; }
		public void PlayOneShot (AudioClip clip) { played++; }
	}

	public class TextMesh : Component {
		public string text;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public float alpha = 1;
	}

	public class Texture2D : Object {
		public int width, height;
	}

	public static class Resources {
		// Reads the PNG beside the build; its header holds the width and height.
		// As in the engine, it refuses to load while a script's constructor runs (Awake or Start may).
		public static Object Load (string path, Type type) {
			if (Engine.constructing)
				throw new InvalidOperationException ("Resources.Load is not allowed in a MonoBehaviour constructor");
			// The type argument is ignored, and the result is always a Texture2D read from a PNG
			// file, which throws when the file is missing. Unity loads an asset of the asked type
			// and gives null when none exists.
			byte[] png = File.ReadAllBytes (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png"));
			return new Texture2D { width = BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (16)), height = BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (20)) };
		}
	}

	public static class GUI {
		public static int depth;
		public static readonly List<Rect> drawn = new List<Rect> ();
		public static void DrawTexture (Rect position, Texture2D image) { drawn.Add (position); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 800 by 480 here, while Unity reports the real screen size.
		/// </summary>
		public static int width = 800, height = 480;
	}

	public static class Time {
		public static float timeScale = 1, timeSinceLevelLoad, deltaTime;
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object> ();
		public static int GetInt (string key, int defaultValue = 0) => prefs.TryGetValue (key, out object v) ? (int)v : defaultValue;
		public static void SetInt (string key, int value) { prefs[key] = value; }
		public static string GetString (string key) => prefs.TryGetValue (key, out object v) ? (string)v : "";
		public static void SetString (string key, string value) { prefs[key] = value; }
		public static void Save () { }
		public static void DeleteAll () { prefs.Clear (); }
	}

	public static class Application {
		public static void LoadLevel (string name) { Engine.pending = name; }
		/// <summary>
		/// Only logs the address, while Unity opens it.
		/// </summary>
		public static void OpenURL (string url) { Debug.Log ("OpenURL " + url); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool released;
		public static bool GetMouseButtonUp (int button) => button == 0 && released;
	}

	// The host's part: what the engine does and the scripts never call.
	public static class Engine {
		public const float step = 0.02f;
		public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action> ();
		public static readonly List<GameObject> objects = new List<GameObject> ();
		public static string level, pending;
		internal static bool constructing;
		internal static readonly List<(MonoBehaviour b, IEnumerator e, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)> ();
		internal static readonly List<(Object o, float at)> doomed = new List<(Object, float)> ();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();

		public static void Load (string name) {
			objects.Clear ();
			routines.Clear ();
			doomed.Clear ();
			started.Clear ();
			level = name;
			pending = null;
			Time.timeSinceLevelLoad = 0;
			builders[name] ();
		}

		public static void Frame () {
			Time.deltaTime = step * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (MonoBehaviour b in Live ())
				if (started.Add (b))
					Call (b, "Start");
			foreach (MonoBehaviour b in Live ())
				Call (b, "Update");
			foreach (var r in routines.Where (r => r.at <= Time.timeSinceLevelLoad).ToList ()) {
				routines.Remove (r);
				Resume (r.b, r.e);
			}
			GUI.drawn.Clear ();
			foreach (MonoBehaviour b in Live ())
				Call (b, "OnGUI");
			foreach (var d in doomed.Where (d => d.at <= Time.timeSinceLevelLoad).ToList ()) {
				doomed.Remove (d);
				if (d.o is Component c)
					c.gameObject.components.Remove (c);
				else
					objects.Remove ((GameObject)d.o);
			}
			if (pending != null)
				Load (pending);
		}

		// A release of the left button at a screen point, delivered in one frame.
		public static void Click (float x, float y) {
			Input.mousePosition = new Vector3 (x, y, 0);
			Input.released = true;
			Frame ();
			Input.released = false;
		}

		static List<MonoBehaviour> Live () => objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();

		// As in the engine, a script's exception is logged and the frame goes on.
		internal static void Call (MonoBehaviour b, string method, object value = null) {
			MethodInfo m = b.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				m?.Invoke (b, m.GetParameters ().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				Debug.Log (e.InnerException);
			}
		}

		internal static void Resume (MonoBehaviour b, IEnumerator e) {
			if (e.MoveNext ())
				routines.Add ((b, e, Time.timeSinceLevelLoad + ((e.Current as WaitForSeconds)?.seconds ?? 0)));
		}
	}
}

namespace UnityEngine.AI {
	public class NavMeshAgent : Behaviour {
		public Vector3 destination;
		/// <summary>
		/// Only stores the target, while a Unity agent plans a path and moves along it.
		/// </summary>
		public bool SetDestination (Vector3 target) {
			destination = target;
			return true;
		}
	}
}

namespace UnityEngine.SceneManagement { }
