// Stand-in for the Unity engine's objects and components (UnityEngine): GameObjects, scripts,
// transforms, bodies, box colliders, renderers, sounds, animations and the camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName = "";

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID ()
		{
			return id;
		}

		/// <summary>
		/// The first script or component of type T on an active GameObject of the loaded level.
		/// </summary>
		public static T FindObjectOfType<T> () where T : Object
		{
			List<T> found = Engine.componentsOf<T> ();
			return found.Count > 0 ? found [0] : null;
		}

		/// <summary>
		/// Copies the original's GameObject, with copies of its components, into the loaded level;
		/// gives back the copy of what was passed.
		/// </summary>
		public static Object Instantiate (Object original)
		{
			Component part = original as Component;
			GameObject source = part != null ? part.gameObject : (GameObject)original;
			GameObject copy = new GameObject (source.name + "(Clone)");
			copy.tag = source.tag;
			copy.components.Clear ();
			Object result = copy;
			for (int i = 0; i < source.components.Count; i++) {
				Component c = (Component)source.components [i].MemberwiseClone ();
				c.id = ++lastId;
				c.gameObject = copy;
				if (c is MonoBehaviour) ((MonoBehaviour)c).started = false;
				copy.components.Add (c);
				if (c is Transform) copy.transform = (Transform)c;
				if (source.components [i] == original) result = c;
			}
			for (int i = 0; i < copy.components.Count; i++) {
				Engine.awakeAdded (copy.components [i]);
			}
			return result;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeSelf {
			get { return active; }
		}

		public void SetActive (bool value)
		{
			active = value;
		}

		public Renderer renderer {
			get { return GetComponent<Renderer> (); }
		}

		public T GetComponent<T> () where T : class
		{
			for (int i = 0; i < components.Count; i++) {
				T c = components [i] as T;
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>
		/// A script added while the level is built wakes with the level; one added later wakes at
		/// once.
		/// </summary>
		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			if (transform != null) Engine.awakeAdded (c);
			return c;
		}

		/// <summary>
		/// Calls the method of that name on every script of this GameObject that has one.
		/// </summary>
		public void SendMessage (string methodName, object value)
		{
			for (int i = 0; i < components.Count; i++) {
				Engine.call (components [i], methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.GetComponent<Rigidbody> (); } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource> (); } }
		public Animation animation { get { return gameObject.GetComponent<Animation> (); } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer> (); } }

		public T GetComponent<T> () where T : class
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
	}

	/// <summary>
	/// A box of the given size around its GameObject's position, axis-aligned.
	/// </summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3 (1, 1, 1);
		public bool isTrigger;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> known = new Dictionary<string, Shader> ();

		public static Shader Find (string name)
		{
			if (!known.ContainsKey (name)) {
				Shader s = new Shader ();
				s.name = name;
				known [name] = s;
			}
			return known [name];
		}
	}

	public class Material : Object
	{
		public Shader shader;

		public Material (Shader shader)
		{
			this.shader = shader;
		}
	}

	/// <summary>
	/// A sound: only its name, since nothing is played aloud.
	/// </summary>
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void PlayOneShot (AudioClip clip)
		{
			Console.WriteLine ("sound: " + (clip != null ? clip.name : "(none)"));
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public float floatParameter;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent> ();

		public void AddEvent (AnimationEvent e)
		{
			events.Add (e);
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1;
		public float time;
		public bool enabled;

		public float length { get { return clip.length; } }
	}

	/// <summary>
	/// Plays its default clip once: time runs at deltaTime times the state's speed, and each event
	/// passed is sent to the GameObject with its float.
	/// </summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();

		public AnimationState this [string name] {
			get { return states.ContainsKey (name) ? states [name] : null; }
		}

		public void AddClip (AnimationClip clip, string newName)
		{
			AnimationState s = new AnimationState ();
			s.clip = clip;
			states [newName] = s;
		}

		AnimationState defaultState ()
		{
			foreach (AnimationState s in states.Values) {
				if (s.clip == clip) return s;
			}
			return null;
		}

		public bool Play ()
		{
			AnimationState s = defaultState ();
			if (s == null) return false;
			s.time = 0;
			s.enabled = true;
			return true;
		}

		public void Stop ()
		{
			foreach (AnimationState s in states.Values) {
				s.enabled = false;
				s.time = 0;
			}
		}

		public void Rewind ()
		{
			foreach (AnimationState s in states.Values) {
				s.time = 0;
			}
		}

		internal void advance (float deltaTime)
		{
			foreach (AnimationState s in new List<AnimationState> (states.Values)) {
				if (!s.enabled) continue;
				float from = s.time;
				s.time += deltaTime * s.speed;
				for (int i = 0; i < s.clip.events.Count; i++) {
					AnimationEvent e = s.clip.events [i];
					if (e.time > from && e.time <= s.time && s.enabled) gameObject.SendMessage (e.functionName, e.floatParameter);
				}
				if (s.time >= s.clip.length) s.enabled = false;
			}
		}
	}

	/// <summary>
	/// An orthographic camera: orthographicSize is half the height it sees, in world units.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main {
			get {
				List<Camera> cameras = Engine.componentsOf<Camera> ();
				for (int i = 0; i < cameras.Count; i++) {
					if (cameras [i].gameObject.tag == "MainCamera") return cameras [i];
				}
				return null;
			}
		}

		Vector3 right { get { return transform.rotation * new Vector3 (1, 0, 0); } }
		Vector3 up { get { return transform.rotation * new Vector3 (0, 1, 0); } }
		Vector3 forward { get { return transform.rotation * new Vector3 (0, 0, 1); } }
		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		/// <summary>
		/// z of the point is its distance in front of the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			float across = (position.x / Screen.width - 0.5f) * 2 * halfWidth;
			float high = (position.y / Screen.height - 0.5f) * 2 * orthographicSize;
			return transform.position + right * across + up * high + forward * position.z;
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 flat = new Vector3 (position.x, position.y, 0);
			return new Ray (ScreenToWorldPoint (flat), forward);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 d = position - transform.position;
			float x = (Vector3.Dot (d, right) / (2 * halfWidth) + 0.5f) * Screen.width;
			float y = (Vector3.Dot (d, up) / (2 * orthographicSize) + 0.5f) * Screen.height;
			return new Vector3 (x, y, Vector3.Dot (d, forward));
		}
	}
}
