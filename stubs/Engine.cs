// Unity engine stand-in (not Unity's code): the objects, scene, frame loop and services that src/ calls,
// behaving as Unity documents them. No physics, sound or rendering: the host reports contacts and prints.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		static bool Alive (Object o) { return !(o is null) && !o.destroyed; }
		// A destroyed object tests false and equals null.
		public static implicit operator bool (Object o) { return Alive(o); }
		public static bool operator == (Object a, Object b) { return a is null || b is null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode () { return base.GetHashCode(); }
		public static Object Instantiate (Object original) {
			// Only a GameObject can be copied here, and passing a component fails this cast.
			// Unity's Instantiate also accepts a component and clones its whole object.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.name = original.name + "(Clone)";
			Engine.Wake(copy);
			return copy;
		}
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
		public static void Destroy (Object o) { if (!(o is null)) Engine.doomed.Add(o); }
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		bool activeSelf = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}
		public bool active {
			get { return activeSelf && (transform.parent is null || transform.parent.gameObject.active); }
			set { activeSelf = value; }
		}
		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent (System.Type type) {
			Component c = (Component)System.Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (Engine.scene.Contains(this)) Engine.Wake(c);
			return c;
		}
		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T> () where T : Component { return components.OfType<T>().ToArray(); }
		public Component GetComponent (System.Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponentInChildren<T> () where T : Component {
			T c = GetComponent<T>();
			foreach (Transform t in transform) if (!c) c = t.gameObject.GetComponentInChildren<T>();
			return c;
		}
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public static GameObject Find (string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }
		public static GameObject FindGameObjectWithTag (string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Engine.Live().Where(g => g.tag == tag).ToArray(); }
		public void SendMessage (string methodName, object value = null) {
			// A message that no component answers is dropped silently here, whereas Unity's
			// SendMessage by default logs an error when there is no receiver.
			if (active) foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
		}
		internal GameObject Copy (Transform parent) {
			GameObject g = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			g.transform.parent = parent;
			g.transform.localPosition = transform.localPosition;
			g.transform.localRotation = transform.localRotation;
			g.transform.localScale = transform.localScale;
			foreach (Component c in components) g.components.Add(c.Clone(g));
			foreach (Transform t in transform) t.gameObject.Copy(g.transform);
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent (System.Type type) { return gameObject.GetComponent(type); }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		internal Component Clone (GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			if (c is Behaviour) ((Behaviour)c).started = false;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke (string methodName, float time) { Engine.invokes.Add((this, methodName, Time.time + time)); }
		public void CancelInvoke (string methodName) { Engine.invokes.RemoveAll(i => i.b == this && i.method == methodName); }
		public static void print (object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		// Setting the parent keeps the world pose.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (!(parentTransform is null)) parentTransform.children.Remove(this);
				parentTransform = value;
				if (!(value is null)) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		// The parents' scales multiplied, as long as nothing is rotated between them.
		internal Vector3 scale { get { return parent is null ? localScale : Vector3.Scale(parent.scale, localScale); } }
		public Vector3 position {
			get { return parent is null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.scale, localPosition); }
			set { localPosition = parent is null ? value : parent.Local(value); }
		}
		internal Vector3 Local (Vector3 world) { Vector3 v = rotation.Inverse * (world - position), s = scale; return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z); }
		public Quaternion rotation {
			get { return parent is null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent is null ? value : parent.rotation.Inverse * value; }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// Only a direct child with exactly this name matches here. Unity's Transform.Find also
		/// takes a slash-separated path to deeper children.
		/// </summary>
		public Transform Find (string name) { return children.FirstOrDefault(t => t.name == name); }
		public IEnumerator GetEnumerator () { return children.ToList().GetEnumerator(); }
	}

	// The host's side of the stand-in: the scenes in build order, the frame loop, the input it holds.
	public static class Engine {
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<(MonoBehaviour b, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		public static List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
		public static HashSet<string> keys = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> down = new HashSet<string>();
		static HashSet<string> held = new HashSet<string>();
		internal static int pending = -1;
		public static bool quit;

		public static List<GameObject> Live () { return scene.Where(g => g.active).ToList(); }
		static List<MonoBehaviour> Behaviours () { return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList(); }

		internal static void Wake (Component c) {
			Call(c, "Awake", null);
			Call(c, "OnEnable", null);
		}
		internal static void Wake (GameObject g) {
			foreach (Component c in g.components) Wake(c);
			foreach (Transform t in g.transform) Wake(t.gameObject);
		}
		// Unity logs an exception from a script and goes on.
		internal static void Call (Component c, string method, object arg) {
			MonoBehaviour b = c as MonoBehaviour;
			// This stub skips a disabled behaviour for every call. Unity's SendMessage still
			// reaches a disabled script; only the frame callbacks such as Update stop.
			if (!b || !b.enabled || !b.gameObject.active) return;
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m is null) return;
			try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
		}
		internal static void Unscene (GameObject g) {
			scene.Remove(g);
			foreach (Transform t in g.transform) Unscene(t.gameObject);
		}

		public static void Frame (float step) {
			down = new HashSet<string>(keys.Except(held));
			held = new HashSet<string>(keys);
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			// Start runs before a behaviour's first update, also for what another Start makes.
			for (bool any = true; any; ) {
				any = false;
				foreach (MonoBehaviour b in Behaviours()) if (!b.started) { b.started = any = true; Call(b, "Start", null); }
			}
			if (Time.timeScale > 0) {
				Send("FixedUpdate");
				foreach (GameObject g in Live()) {
					Rigidbody r = g.GetComponent<Rigidbody>();
					if (r) g.transform.position += r.velocity * Time.fixedDeltaTime;
				}
			}
			Send("Update");
			Send("OnGUI");
			foreach (var i in invokes.Where(i => i.time <= Time.time).ToList()) {
				invokes.Remove(i);
				if (i.b) Call(i.b, i.method, null);
			}
			foreach (Object o in doomed.ToList()) Remove(o);
			doomed.Clear();
			if (pending >= 0) Load(pending);
		}
		static void Send (string method) {
			foreach (MonoBehaviour b in Behaviours()) if (b.started && !b.destroyed) Call(b, method, null);
		}
		static void Remove (Object o) {
			GameObject g = o as GameObject;
			o.destroyed = true;
			if (g is null) { ((Component)o).gameObject.components.Remove((Component)o); return; }
			foreach (Transform t in g.transform) Remove(t.gameObject);
			foreach (Component c in g.components) c.destroyed = true;
			g.transform.destroyed = true;
			if (!(g.transform.parent is null)) g.transform.parent.children.Remove(g.transform);
			scene.Remove(g);
		}
		// Every scene object leaves, then the scene's own code builds the new one.
		public static void Load (int index) {
			pending = -1;
			foreach (GameObject g in scene.ToList()) if (!g.destroyed) Remove(g);
			invokes.Clear();
			Application.loadedLevel = index;
			Time.timeSinceLevelLoad = 0;
			scenes[index].build();
			foreach (GameObject g in scene.ToList()) g.SendMessage("OnLevelWasLoaded", index);
		}
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return Engine.scenes[loadedLevel].name; } }
		public static void LoadLevel (int index) { Engine.pending = index; }
		/// <summary>
		/// An unknown name makes FindIndex give -1, which Frame treats as no pending load, so
		/// nothing happens. Unity logs an error for a scene that is not in the build.
		/// </summary>
		public static void LoadLevel (string name) { Engine.pending = Engine.scenes.FindIndex(s => s.name == name); }
		public static void Quit () { Engine.quit = true; }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum KeyCode { C, E, Q, Escape }

	public static class Input {
		public static bool GetKey (KeyCode key) { return Engine.keys.Contains(key.ToString()); }
		public static bool GetKeyDown (KeyCode key) { return Engine.down.Contains(key.ToString()); }
		/// <summary>
		/// Here a name never given reads as not pressed, and an axis never set reads as 0. Unity
		/// throws an ArgumentException for a button or axis that is not defined in its input
		/// settings.
		/// </summary>
		public static bool GetButton (string name) { return Engine.keys.Contains(name); }
		public static float GetAxis (string name) { float v; Engine.axes.TryGetValue(name, out v); return v; }
	}

	public static class Resources {
		static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		public static Object Load (string path) { Object o; prefabs.TryGetValue(path, out o); return o; }
		// For the host: keeps a prefab out of the scene under its path.
		public static void Add (string path, GameObject prefab) { Engine.Unscene(prefab); prefabs[path] = prefab; }
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt (string key) { int v; ints.TryGetValue(key, out v); return v; }
		public static void SetInt (string key, int value) { ints[key] = value; }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 by 720 and writable here; Unity's Screen.width and Screen.height are
		/// read-only and follow the actual display.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public class Camera : Behaviour {
		public float nearClipPlane = 0.3f;
		public static Camera main { get { GameObject g = GameObject.FindGameObjectWithTag("MainCamera"); return g ? g.GetComponent<Camera>() : null; } }
		// Perspective with a 60 degree vertical field of view; pixels from the bottom left, z the depth.
		public Vector3 WorldToScreenPoint (Vector3 p) {
			Vector3 v = transform.rotation.Inverse * (p - transform.position);
			float f = Screen.height / 2 / (float)System.Math.Tan(30 / Mathf.Rad2Deg);
			return new Vector3(Screen.width / 2 + v.x / v.z * f, Screen.height / 2 + v.y / v.z * f, v.z);
		}
	}

	public class Rigidbody : Component {
		public float mass = 1;
		public Vector3 velocity, centerOfMass;
		public void AddForce (Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	public class Collider : Component {}

	public class Collision {
		public GameObject gameObject;
		public Collider collider;
		public Vector3 relativeVelocity;
	}

	public struct JointSpring { public float spring, damper; }
	public struct WheelFrictionCurve { public float extremumSlip, asymptoteSlip, asymptoteValue, stiffness; }
	public struct WheelHit { public Vector3 point; }

	// No wheel physics: the wheels never touch ground and never turn.
	public class WheelCollider : Collider {
		public float motorTorque, brakeTorque, steerAngle, radius, suspensionDistance, mass, rpm;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		public bool GetGroundHit (out WheelHit hit) { hit = new WheelHit(); return false; }
	}

	// No sound device: state only.
	public class AudioSource : Behaviour {
		public float pitch = 1;
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1;
	}

	public class SpriteRenderer : Component {
		public bool enabled = true;
	}

	public class Texture2D : Object {}

	public static class GUI {
		public static void DrawTexture (Rect position, Texture2D image) {}
	}

	public static class Debug {
		public static void Log (object message) { System.Console.WriteLine(message); }
	}
}
