// Stand-in for the Unity engine, which does not run here: only the members the project calls, with
// Unity's semantics where the game relies on them. Time.Pass is the host's one entry: it lets time
// pass in frames of 1/30 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static implicit operator bool (Object _object)
		{
			return _object != null && !_object.destroyed;
		}

		/// <summary>
		/// Shallow copy: a cloned component shares lists with the original and keeps references to
		/// the original's objects, whereas Unity's Instantiate copies serialized lists and remaps
		/// references inside the cloned hierarchy.
		/// </summary>
		internal Object Clone ()
		{
			return (Object)MemberwiseClone ();
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			// Only GameObjects can be cloned here; passing a component fails, while Unity clones
			// that component's object and returns the copied component.
			GameObject _clone = (original as GameObject).Copy (null);
			_clone.name = original.name + "(Clone)";
			_clone.Wake ();
			return _clone as T;
		}

		public static void Destroy (Object _object)
		{
			GameObject _go = _object as GameObject;
			// Destruction happens at once: the object leaves the scene and its components get
			// OnDisable now, whereas Unity waits until the end of the frame.
			if (_go) {
				_go.transform.parent = null;
				_go.Remove (true);
			} else if (_object) {
				Component _component = (Component)_object;
				_component.gameObject.components.Remove (_component);
				_component.Leave ();
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		bool _active = true;

		public GameObject (string name, params Type[] components)
		{
			this.name = name;
			scene.Add (this);
			Type _transform = components.FirstOrDefault (t => typeof(Transform).IsAssignableFrom (t)) ?? typeof(Transform);
			Attach ((Component)Activator.CreateInstance (_transform));
			foreach (Type _type in components.Where (t => t != _transform)) {
				AddComponent (_type);
			}
		}

		public Transform transform { get { return (Transform)components [0]; } }

		public bool activeSelf { get { return _active; } }

		public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public static GameObject Find (string name)
		{
			return scene.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}

		public void SetActive (bool value)
		{
			// No OnEnable or OnDisable is sent here, so SetActive(false) never runs OnDisable,
			// unlike Unity.
			_active = value;
			Wake ();
		}

		public Component AddComponent (Type type)
		{
			Component _component = Attach ((Component)Activator.CreateInstance (type));
			Wake ();
			return _component;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component GetComponent (Type type)
		{
			return components.FirstOrDefault (c => type.IsInstanceOfType (c));
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponentsInChildren<T> ()
		{
			// Inactive children are included, unlike Unity's default, which skips them.
			return components.OfType<T> ().Concat (transform.children.SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray ();
		}

		Component Attach (Component _component)
		{
			_component.gameObject = this;
			components.Add (_component);
			return _component;
		}

		internal void Wake ()
		{
			if (!activeInHierarchy || destroyed)
				return;
			foreach (Component _component in components.Where (c => !c.awoken).ToArray ()) {
				_component.awoken = true;
				_component.Send ("Awake");
			}
			foreach (Transform _child in transform.children.ToArray ()) {
				_child.gameObject.Wake ();
			}
		}

		internal GameObject Copy (Transform parent)
		{
			GameObject _copy = new GameObject (name);
			_copy._active = _active;
			_copy.transform.parent = parent;
			_copy.transform.position = transform.position;
			_copy.transform.localScale = transform.localScale;
			foreach (Component _component in components.Skip (1)) {
				Component _clone = _copy.Attach ((Component)_component.Clone ());
				_clone.awoken = _clone.started = false;
			}
			foreach (Transform _child in transform.children) {
				_child.gameObject.Copy (_copy.transform);
			}
			return _copy;
		}

		internal void Remove (bool destroy)
		{
			scene.Remove (this);
			foreach (Transform _child in transform.children.ToArray ()) {
				_child.gameObject.Remove (destroy);
			}
			if (destroy) {
				destroyed = true;
				foreach (Component _component in components) {
					_component.Leave ();
				}
			}
		}
	}

	public class Component : Object
	{
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return gameObject.GetComponentsInChildren<T> ();
		}

		internal object Send (string message)
		{
			MethodInfo _method;
			if (!methods.TryGetValue ((GetType (), message), out _method)) {
				_method = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				methods [(GetType (), message)] = _method;
			}
			return _method == null ? null : _method.Invoke (this, null);
		}

		internal void Leave ()
		{
			destroyed = true;
			if (awoken)
				Send ("OnDisable");
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine (IEnumerator routine)
		{
			new Routine { owner = this, steps = routine }.Step ();
		}

		public void StartCoroutine (string methodName)
		{
			new Routine { owner = this, steps = (IEnumerator)Send (methodName), method = methodName }.Step ();
		}

		public void StopCoroutine (string methodName)
		{
			Routine.list.RemoveAll (r => r.owner == this && r.method == methodName);
		}

		public static void print (object message)
		{
			Console.WriteLine (message);
		}
	}

	class Routine
	{
		internal static List<Routine> list = new List<Routine> ();
		internal MonoBehaviour owner;
		internal IEnumerator steps;
		internal string method;
		float due;
		int frame;

		internal void Step ()
		{
			if (!steps.MoveNext ())
				return;
			WaitForSeconds _wait = steps.Current as WaitForSeconds;
			// Anything other than WaitForSeconds, WaitForEndOfFrame included, resumes on the next
			// frame; Unity resumes WaitForEndOfFrame later in the same frame.
			due = _wait == null ? 0f : Time.time + _wait.seconds;
			frame = Time.frame;
			list.Add (this);
		}

		internal static void Resume ()
		{
			foreach (Routine _routine in list.ToArray ()) {
				// A routine stopped by one resumed earlier in this frame is no longer in the list.
				if (!list.Contains (_routine))
					continue;
				// A routine stops only when its owner is destroyed; Unity also stops coroutines
				// when the owner's object is deactivated.
				if (!_routine.owner) {
					list.Remove (_routine);
				} else if (_routine.frame < Time.frame && Time.time >= _routine.due - 0.001f) {
					list.Remove (_routine);
					_routine.Step ();
				}
			}
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		Vector3 _local;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);

		public Vector3 position {
			// Position is the parent's position plus an offset, so parent rotation and scale are
			// ignored, unlike Unity.
			get { return _parent == null ? _local : _parent.position + _local; }
			set { _local = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent {
			get { return _parent; }
			set {
				Vector3 _position = position;
				if (_parent != null)
					_parent.children.Remove (this);
				_parent = value;
				if (value != null)
					value.children.Add (this);
				position = _position;
			}
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToArray ().GetEnumerator ();
		}
	}

	public class RectTransform : Transform
	{
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }

		public static Vector3 operator + (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d)
		{
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp (t, 0f, 1f);
		}
	}

	public static class Mathf
	{
		public static float Abs (float f)
		{
			return Math.Abs (f);
		}

		public static float Clamp (float value, float min, float max)
		{
			return Math.Min (Math.Max (value, min), max);
		}

		public static int Clamp (int value, int min, int max)
		{
			return Math.Min (Math.Max (value, min), max);
		}

		public static float MoveTowards (float current, float target, float maxDelta)
		{
			return Math.Abs (target - current) <= maxDelta ? target : current + Math.Sign (target - current) * maxDelta;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}
	}

	public static class Time
	{
		internal static int frame;
		public static float deltaTime = 1f / 30f;

		public static float time { get { return frame / 30f; } }

		public static void Pass (float seconds)
		{
			for (int i = 0; i < Math.Round (seconds * 30f); i++) {
				frame++;
				Send ("Update");
				Routine.Resume ();
				Send ("LateUpdate");
				Input.keyDown = KeyCode.None;
			}
		}

		internal static void Send (string message)
		{
			foreach (GameObject _go in GameObject.scene.ToArray ()) {
				foreach (Behaviour _behaviour in _go.components.OfType<Behaviour> ().ToArray ()) {
					if (_behaviour && _behaviour.enabled && _go.activeInHierarchy) {
						if (!_behaviour.started) {
							_behaviour.started = true;
							_behaviour.Send ("Start");
						}
						_behaviour.Send (message);
					}
				}
			}
		}
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public static class Input
	{
		public static Vector3 acceleration, mousePosition;
		public static bool mouseHeld;
		public static KeyCode keyDown;

		public static bool GetKeyDown (KeyCode key)
		{
			return keyDown == key;
		}

		public static bool GetMouseButton (int button)
		{
			return mouseHeld;
		}
	}

	public static class Screen
	{
		public static int width = 1080;
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo ().TotalAvailableMemoryBytes / 1048576); } }
	}

	public static class Application
	{
		public static bool isPlaying = true;

		public static void Quit ()
		{
			isPlaying = false;
			Time.Send ("OnApplicationQuit");
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key)
		{
			int _value;
			ints.TryGetValue (key, out _value);
			return _value;
		}

		public static void SetInt (string key, int value)
		{
			ints [key] = value;
		}

		/// <summary>
		/// Values live only in memory for this process; Unity writes them to storage.
		/// </summary>
		public static void Save ()
		{
		}

		public static void DeleteAll ()
		{
			ints.Clear ();
		}
	}

	public enum LightShadows
	{
		None,
		Soft
	}

	public class Light : Behaviour
	{
		public LightShadows shadows = LightShadows.Soft;
	}

	public class Animator : Behaviour
	{
		public string state;

		public void Play (string stateName)
		{
			state = stateName;
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class HideInInspector : Attribute
	{
	}

	public static class Resources
	{
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> ();

		public static void Add (string path, GameObject prefab)
		{
			prefab.Remove (false);
			prefabs [path] = prefab;
		}

		public static Object Load (string path)
		{
			GameObject _prefab;
			prefabs.TryGetValue (path, out _prefab);
			return _prefab;
		}

		public static T Load<T> (string path) where T : Object
		{
			return Load (path) as T;
		}

		public static void UnloadUnusedAssets ()
		{
		}

		/// <summary>
		/// Returns only scene GameObjects; Unity also returns loaded assets such as prefabs, and
		/// component types, which give an empty array here.
		/// </summary>
		public static T[] FindObjectsOfTypeAll<T> ()
		{
			return GameObject.scene.OfType<T> ().ToArray ();
		}
	}

	public static class Social
	{
		public static SocialPlatforms.ISocialPlatform Active;

		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			Active.ReportScore (score, board, callback);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportScore (long score, string board, Action<bool> callback);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene (string sceneName)
		{
			// Destroys the current root objects at once and loads nothing; Unity finishes a load
			// on the next frame from the scene's contents.
			foreach (GameObject _go in GameObject.scene.ToArray ()) {
				if (_go && _go.transform.parent == null)
					Object.Destroy (_go);
			}
			Console.WriteLine ("scene: " + sceneName);
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		UnityAction calls;

		public void AddListener (UnityAction call)
		{
			calls += call;
		}

		public void Invoke ()
		{
			if (calls != null)
				calls ();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class Image : Behaviour
	{
		public float alpha = 1f;

		public void CrossFadeAlpha (float alpha, float duration, bool ignoreTimeScale)
		{
			// The alpha jumps to the target at once, and the duration is ignored.
			this.alpha = alpha;
		}
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent ();
	}
}
