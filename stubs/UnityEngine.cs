// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which no registry serves: not Unity,
// only the members the game's scripts call, with Unity's meaning, and Host.Step, which plays one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		// The copy is a root object at the original's world position.
		public static GameObject Instantiate (GameObject original) {
			// Only the transform tree, tags and active flags are copied, not the other components,
			// unlike Unity, whose Instantiate clones every component with its fields.
			GameObject copy = original.Copy (original.name + "(Clone)");
			copy.transform.position = original.transform.position;
			return copy;
		}
		// Takes effect at the end of the frame, as in Unity.
		public static void Destroy (Object obj) {
			// Only a GameObject can be passed here, since any other Object fails the cast, unlike
			// Unity, which also destroys single components.
			Host.destroyed.Add ((GameObject)obj);
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		internal readonly List<Component> components = new List<Component> ();
		public Transform transform { get; }
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject (string name) {
			this.name = name;
			transform = Add (new Transform ());
			Host.roots.Add (transform);
		}

		T Add<T> (T component) where T : Component {
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		/// <summary>
		/// Awake is never sent in this stub, unlike Unity, which calls Awake before OnEnable on a
		/// component added to an active object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			T component = Add (new T ());
			if (activeInHierarchy)
				(component as MonoBehaviour)?.Send ("OnEnable");
			return component;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		/// <summary>
		/// Turning an object off sends no OnDisable in this stub, unlike Unity, which calls
		/// OnDisable on its enabled scripts.
		/// </summary>
		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy)
				foreach (var b in Tree ().Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ())
					b.Send ("OnEnable");
		}

		/// <summary>
		/// A message that no script handles is silently dropped in this stub, unlike Unity's
		/// default SendMessage, which logs an error when there is no receiver.
		/// </summary>
		public void SendMessage (string methodName, object value) {
			foreach (var b in components.OfType<MonoBehaviour> ().ToList ())
				b.Send (methodName, value);
		}

		public static GameObject Find (string name) => Host.Scene ().FirstOrDefault (g => g.name == name && g.activeInHierarchy);

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) => Host.Scene ().Where (g => g.tag == tag && g.activeInHierarchy).ToArray ();

		internal IEnumerable<GameObject> Tree () => new[] { this }.Concat (transform.children.SelectMany (c => c.gameObject.Tree ()));

		internal GameObject Copy (string copyName) {
			var copy = new GameObject (copyName) { tag = tag, activeSelf = activeSelf };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.eulerAngles = transform.eulerAngles;
			copy.transform.localScale = transform.localScale;
			foreach (var child in transform.children)
				child.gameObject.Copy (child.gameObject.name).transform.SetParent (copy.transform, false);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	// A parent's rotation and scale are left out: the world position is the parent's plus the local one.
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform> ();
		public Transform parent { get; private set; }
		public Vector3 localPosition, eulerAngles, localScale = Vector3.one;
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
		public Vector3 up {
			get {
				double x = eulerAngles.x * Math.PI / 180, y = eulerAngles.y * Math.PI / 180, z = eulerAngles.z * Math.PI / 180;
				return new Vector3 ((float)(Math.Cos (z) * Math.Sin (x) * Math.Sin (y) - Math.Sin (z) * Math.Cos (y)),
					(float)(Math.Cos (z) * Math.Cos (x)), (float)(Math.Sin (z) * Math.Sin (y) + Math.Cos (z) * Math.Sin (x) * Math.Cos (y)));
			}
		}
		public int childCount => children.Count;
		public Transform GetChild (int index) => children [index];

		public void SetParent (Transform p, bool worldPositionStays = true) {
			Vector3 world = position;
			Detach ();
			parent = p;
			(p == null ? Host.roots : p.children).Add (this);
			if (worldPositionStays)
				position = world;
		}

		internal void Detach () => (parent == null ? Host.roots : parent.children).Remove (this);

		public void LookAt (Transform target) {
			Vector3 d = target.position - position;
			eulerAngles = new Vector3 ((float)(-Math.Atan2 (d.y, Math.Sqrt (d.x * d.x + d.z * d.z)) * 180 / Math.PI),
				(float)(Math.Atan2 (d.x, d.z) * 180 / Math.PI), 0);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal object Send (string method, params object[] args) {
			MethodInfo m = GetType ().GetMethod (method, Any);
			return m?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : args, null);
		}

		public void StartCoroutine (string methodName) {
			StartCoroutine ((IEnumerator)Send (methodName));
		}

		// Runs to the first yield at once, as Unity does.
		public void StartCoroutine (IEnumerator routine) {
			var r = new Host.Routine { body = routine };
			if (r.MoveNext ())
				Host.routines.Add (r);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / m);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static Color black => new Color { a = 1 };
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class Collider : Component { }

	public class Collision { }

	public class Canvas : Behaviour { }

	public class Animator : Behaviour {
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public void SetBool (string name, bool value) => bools [name] = value;
		public bool GetBool (string name) => bools.GetValueOrDefault (name);
	}

	public class AnimationState {
		public bool enabled;
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();
		/// <summary>
		/// An unknown name creates a new state here, unlike Unity, whose Animation indexer gives
		/// null for a clip it does not hold. CrossFade below likewise only enables the state and
		/// fades nothing out.
		/// </summary>
		public AnimationState this [string name] => states.TryGetValue (name, out var s) ? s : states [name] = new AnimationState ();
		public void CrossFade (string animation) => this [animation].enabled = true;
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();
		public static int GetInt (string key) => ints.GetValueOrDefault (key);
		public static void SetInt (string key, int value) => ints [key] = value;
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	// There is no renderer: nothing is drawn.
	public static class GL {
		public static void Clear (bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine (message);
	}

	public static class Application {
		public static string loadedLevelName { get; private set; }
		// Nothing is opened: the last URL is kept here.
		public static string openedURL { get; private set; }

		// Loading a scene clears the current one: its objects, coroutines and pending destroys.
		public static void LoadLevel (string name) {
			loadedLevelName = name;
			Host.roots.Clear ();
			Host.routines.Clear ();
			Host.destroyed.Clear ();
		}

		public static void OpenURL (string url) => openedURL = url;
	}

	// The stand-in's own part: the scene it holds, and Step.
	public static class Host {
		internal sealed class Routine {
			public IEnumerator body;
			public float wait;
			public bool MoveNext () {
				if (!body.MoveNext ())
					return false;
				wait = body.Current is WaitForSeconds w ? w.seconds : 0;
				return true;
			}
		}

		internal static readonly List<Transform> roots = new List<Transform> ();
		internal static readonly List<Routine> routines = new List<Routine> ();
		internal static readonly List<GameObject> destroyed = new List<GameObject> ();

		internal static IEnumerable<GameObject> Scene () => roots.ToList ().SelectMany (t => t.gameObject.Tree ());

		static List<MonoBehaviour> Live () => Scene ().Where (g => g.activeInHierarchy)
			.SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();

		// One frame: Start for scripts not yet started, FixedUpdate, Update, due coroutines, destroys.
		public static void Step (float deltaTime) {
			Time.deltaTime = deltaTime;
			List<Routine> due = routines.ToList ();
			foreach (Routine r in due)
				r.wait -= deltaTime;
			foreach (MonoBehaviour b in Live ().Where (b => !b.started)) {
				b.started = true;
				b.Send ("Start");
			}
			foreach (MonoBehaviour b in Live ())
				b.Send ("FixedUpdate");
			foreach (MonoBehaviour b in Live ())
				b.Send ("Update");
			foreach (Routine r in due)
				if (r.wait <= 0 && routines.Contains (r) && !r.MoveNext ())
					routines.Remove (r);
			foreach (GameObject g in destroyed)
				g.transform.Detach ();
			destroyed.Clear ();
		}
	}
}

namespace UnityEngine.UI {
	public class Button : MonoBehaviour {
		public class ButtonClickedEvent {
			Action calls;
			public void AddListener (Action call) => calls += call;
			public void Invoke () => calls?.Invoke ();
		}
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}
}
