// A plain stand-in for the Unity engine, not the engine itself: the members the scripts in src/ call,
// and what a host needs to drive them (levels, frames, held keys, a click, the labels drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
	}

	public class GameObject : Object {
		public string tag;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			Application.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this, name = name };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Tags are compared as plain strings, so a tag that is not defined just gives an empty
		/// array, whereas Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Application.objects.Where(g => g.activeSelf && g.tag == tag).ToArray();
		}

		internal void Send(string message, object argument) {
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray()) m.Send(message, argument);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;

		/// <summary>
		/// Always (1, 0, 0) whatever the rotation, unlike Unity, where it follows the transform's
		/// rotation.
		/// </summary>
		public Vector3 right { get { return new Vector3(1, 0, 0); } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Application.invokes.Add((this, methodName, Application.time + time, repeatRate));
		}

		// Calls a message by name, private methods included, while the object is active.
		internal void Send(string message, params object[] arguments) {
			if (gameObject.activeSelf)
				GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, arguments);
		}
	}

	public static class Application {
		public static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour by, string name, double next, double rate)> invokes = new List<(MonoBehaviour, string, double, double)>();
		internal static double time;
		static int levelToLoad = -1;
		static bool inFrame;

		public static void LoadLevel(int index) {
			levelToLoad = index;
			if (!inFrame) Load();
		}

		static void Load() {
			foreach (GameObject g in objects)
				foreach (Component c in g.components) g.destroyed = c.destroyed = true;
			objects.Clear();
			invokes.Clear();
			int index = levelToLoad;
			levelToLoad = -1;
			levels[index]();
		}

		internal static List<T> Live<T>() { return objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToList(); }

		// One frame holding these keys, with the click at a GUI point (top-left origin) if there is one.
		public static void Frame(IEnumerable<string> keys, Vector3? click = null) {
			Input.Hold(keys);
			GUI.click = click;
			GUI.labels.Clear();
			inFrame = true;
			foreach (MonoBehaviour m in Live<MonoBehaviour>())
				if (!m.started) { m.started = true; m.Send("Start"); m.Send("Main"); }
			foreach (Rigidbody body in Live<Rigidbody>()) body.Step();
			Collider.Triggers();
			time += Time.deltaTime;
			for (int i = 0; i < invokes.Count; i++)
				while (invokes[i].next <= time + 0.001) {
					var invoke = invokes[i];
					invokes[i] = (invoke.by, invoke.name, invoke.next + invoke.rate, invoke.rate);
					invoke.by.Send(invoke.name);
				}
			foreach (MonoBehaviour m in Live<MonoBehaviour>()) m.Send("Update");
			foreach (MonoBehaviour m in Live<MonoBehaviour>()) m.Send("OnGUI");
			inFrame = false;
			if (levelToLoad >= 0) Load();
		}
	}

	public static class Time {
		/// <summary>
		/// A fixed 0.02 seconds every frame, unlike Unity, where it is the measured time since the
		/// last frame.
		/// </summary>
		public const float deltaTime = 0.02f;
	}

	public static class Input {
		static HashSet<string> held = new HashSet<string>(), last = held;

		internal static void Hold(IEnumerable<string> keys) {
			last = held;
			held = new HashSet<string>(keys);
		}

		static float Held(string key, string other) { return held.Contains(key) || held.Contains(other) ? 1 : 0; }

		public static float GetAxis(string axisName) {
			// Jumps straight to -1, 0 or 1 with no smoothing, unlike Unity's keyboard axes, which
			// ramp over several frames. Any name other than "Horizontal" is read as the vertical
			// axis.
			return axisName == "Horizontal" ? Held("right", "d") - Held("left", "a") : Held("up", "w") - Held("down", "s");
		}

		public static bool GetKeyDown(string name) { return held.Contains(name) && !last.Contains(name); }

		public static bool GetKeyUp(string name) { return last.Contains(name) && !held.Contains(name); }
	}

	public static class Mathf {
		public static float Round(float f) { return (float)Math.Round(f); }

		// A critically damped spring toward target, solved exactly over one frame.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
			float omega = 2 / smoothTime, offset = current - target, k = (currentVelocity + omega * offset) * Time.deltaTime;
			float decay = (float)Math.Exp(-omega * Time.deltaTime);
			currentVelocity = (currentVelocity - omega * k) * decay;
			return target + (offset + k) * decay;
		}
	}

	public static class GUI {
		public static List<string> labels = new List<string>();
		internal static Vector3? click;

		public static void Label(Rect position, string text) { labels.Add(text); }

		public static bool Button(Rect position, string text) {
			return click is Vector3 c && c.x >= position.x && c.x <= position.x + position.width && c.y >= position.y && c.y <= position.y + position.height;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Quaternion { }

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}

		public Vector3 normalized { get { float m = (float)Math.Sqrt(x * x + y * y + z * z); return m > 0 ? this * (1 / m) : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}
}
