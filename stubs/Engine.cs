// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): objects, components,
// the scene, the player loop with its coroutines and 2D triggers, scenes, resources, time, input and
// logging, with only the members that the game and its host call. Engine is the host's side: Unity
// runs the frames itself, here the host calls Engine.Frame. A parent's scale is kept, not applied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;

		static bool Gone(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject go = Instantiate(original, null) as GameObject;
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go as T;
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object =>
			Clone(original as GameObject, parent, (original as GameObject).name + "(Clone)") as T;

		// Each component is made new, so its field initializers run, then takes the original's public fields.
		static GameObject Clone(GameObject original, Transform parent, string name) {
			GameObject go = new GameObject(name) { tag = original.tag };
			go.transform.SetParent(parent, false);
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			go.SetActive(original.activeSelf);
			foreach (Component c in original.components) {
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(copy, f.GetValue(c));
				go.Add(copy);
			}
			foreach (Transform child in original.transform.children) Clone(child.gameObject, go.transform, child.gameObject.name);
			return go;
		}

		public static void Destroy(Object obj) {
			// Unity destroys at the end of the frame and also accepts a component. This stub marks
			// the object and all its children destroyed at once and takes only a GameObject, so
			// passing a component gives a NullReferenceException.
			foreach (GameObject go in (obj as GameObject).Tree()) {
				go.destroyed = true;
				Engine.objects.Remove(go);
			}
		}

		public static T FindObjectOfType<T>() where T : Object => Engine.Active().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object {
		public string name;
		public string tag = "Untagged";
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes here; Unity also sends OnEnable or OnDisable, and the first Awake
		/// of an object that was never active.
		/// </summary>
		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		internal Component Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour b) b.Call("Awake");
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		internal List<GameObject> Tree() {
			List<GameObject> tree = new List<GameObject> { this };
			foreach (Transform child in transform.children) tree.AddRange(child.gameObject.Tree());
			return tree;
		}

		/// <summary>
		/// This matches the exact name only; Unity's Find also takes a path with slashes.
		/// </summary>
		public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public override string ToString() => GetType().Name;
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.Run(c);
			return c;
		}

		// Unity finds its messages by name, private ones too.
		internal void Call(string message, params object[] args) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent { get; private set; }

		public void SetParent(Transform parent, bool worldPositionStays) {
			Vector3 p = position;
			Quaternion r = rotation;
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
			if (worldPositionStays) {
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal double until;
	}

	/// <summary>
	/// The player loop, driven by the host one frame at a time: Start, Update, the coroutines, the
	/// triggers, then a scene load that was asked for.
	/// </summary>
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
		internal static double time;
		static int frame;
		internal static bool inFrame;

		internal static GameObject[] Active() => objects.Where(g => g.activeInHierarchy).ToArray();

		public static void Frame(float deltaTime) {
			inFrame = true;
			frame++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			MonoBehaviour[] behaviours = Active().SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in behaviours) {
				if (!b.started && b.gameObject.activeInHierarchy) {
					b.started = true;
					b.Call("Start");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (b.gameObject.activeInHierarchy) b.Call("Update");
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (c.frame < frame && time >= c.until && !(c.routine.Current is AsyncOperation op && !op.isDone)) {
					coroutines.Remove(c);
					Run(c);
				}
			}
			Triggers();
			Input.touches = new Touch[0];
			inFrame = false;
			if (SceneManagement.SceneManager.pending >= 0) SceneManagement.SceneManager.Load();
		}

		internal static void Run(Coroutine c) {
			if (!c.routine.MoveNext()) return;
			c.frame = frame;
			// Any other yielded value, a Coroutine included, resumes in the next frame, whereas
			// Unity waits for a yielded Coroutine to finish.
			c.until = c.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
			coroutines.Add(c);
		}

		// OnTriggerEnter2D goes to both objects of each pair of colliders that begins to overlap.
		static void Triggers() {
			// Any two active circle colliders count here, with no Rigidbody2D or isTrigger needed
			// as in Unity, and only entering is sent, with no exit or stay messages.
			CircleCollider2D[] colliders = Active().SelectMany(g => g.GetComponents<CircleCollider2D>()).ToArray();
			List<(CircleCollider2D, CircleCollider2D)> now = new List<(CircleCollider2D, CircleCollider2D)>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Vector3 d = colliders[i].center - colliders[j].center;
					d.z = 0;
					if (d.magnitude < colliders[i].radius + colliders[j].radius) now.Add((colliders[i], colliders[j]));
				}
			}
			foreach ((CircleCollider2D a, CircleCollider2D b) in now) {
				if (touching.Contains((a, b))) continue;
				Enter(a, b);
				Enter(b, a);
			}
			touching = new HashSet<(CircleCollider2D, CircleCollider2D)>(now);
		}

		static void Enter(Collider2D self, Collider2D other) {
			foreach (MonoBehaviour b in self.gameObject.GetComponents<MonoBehaviour>()) {
				if (self.gameObject.activeInHierarchy) b.Call("OnTriggerEnter2D", other);
			}
		}

		/// <summary>Forgets every object, scene, prefab and coroutine, and the time: a fresh start.</summary>
		public static void Reset() {
			objects.Clear();
			coroutines.Clear();
			touching.Clear();
			time = 0;
			frame = 0;
			Input.touches = new Touch[0];
			Resources.prefabs.Clear();
			SceneManagement.SceneManager.builders.Clear();
			SceneManagement.SceneManager.loaded = SceneManagement.SceneManager.pending = -1;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time => (float)Engine.time;
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		/// <summary>The host registers a prefab that it built; it leaves the scene.</summary>
		public static void Register(string path, GameObject prefab) {
			prefabs[path] = prefab;
			foreach (GameObject go in prefab.Tree()) Engine.objects.Remove(go);
		}

		public static Object Load(string path) => prefabs.TryGetValue(path, out Object prefab) ? prefab : null;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public static class Input {
		/// <summary>The host sets the touches of the next frame; the player loop clears them after it.</summary>
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		/// <summary>
		/// This always gives 0 here; Unity reads the axis from its input settings.
		/// </summary>
		public static float GetAxis(string axisName) => 0;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		// Stands in for the phone's browser.
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public int buildIndex { get; internal set; }
		public GameObject[] GetRootGameObjects() => Engine.objects.Where(g => g.transform.parent == null).ToArray();
	}

	public static class SceneManager {
		internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		internal static int loaded = -1, pending = -1;

		/// <summary>The host registers the builder of each build scene, as the editor's scenes would hold them.</summary>
		public static void Register(int buildIndex, Action build) => builders[buildIndex] = build;

		public static Scene GetActiveScene() => new Scene { buildIndex = loaded };

		// Asked for during a frame, the load happens at its end.
		public static void LoadScene(int sceneBuildIndex) {
			pending = sceneBuildIndex;
			if (!Engine.inFrame) Load();
		}

		internal static void Load() {
			foreach (GameObject go in Engine.objects.ToArray()) Object.Destroy(go);
			loaded = pending;
			pending = -1;
			builders[loaded]();
		}
	}
}
