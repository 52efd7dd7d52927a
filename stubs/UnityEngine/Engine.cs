// Stand-in for the Unity engine's player loop (UnityEngine): the levels the host registers, the
// scripts' message methods found by name, and the frame: Start, FixedUpdate with the physics step,
// Update, animations, LateUpdate, then a level load asked for during the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameStep = 1f / 60f;
		public static List<GameObject> objects = new List<GameObject> ();
		public static int level = -1;
		public static int nextLevel = -1;
		static Dictionary<int, Action> builders = new Dictionary<int, Action> ();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static bool building;

		public static void register (int index, Action builder)
		{
			builders [index] = builder;
		}

		/// <summary>
		/// Replaces the level's GameObjects with the ones its builder makes, then wakes and starts
		/// their scripts.
		/// </summary>
		public static void loadLevel (int index)
		{
			objects = new List<GameObject> ();
			level = index;
			nextLevel = -1;
			building = true;
			builders [index] ();
			building = false;
			foreach (MonoBehaviour script in componentsOf<MonoBehaviour> ()) {
				call (script, "Awake", null);
			}
			startScripts ();
		}

		/// <summary>
		/// A GameObject that is not in the level, for Instantiate to copy.
		/// </summary>
		public static GameObject prefab (string name)
		{
			GameObject go = new GameObject (name);
			objects.Remove (go);
			return go;
		}

		public static void frame ()
		{
			Time.frameCount++;
			Time.deltaTime = frameStep * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.beginFrame ();
			startScripts ();
			if (Time.timeScale > 0) {
				broadcast ("FixedUpdate");
				Physics.step (Time.deltaTime);
			}
			broadcast ("Update");
			foreach (Animation a in componentsOf<Animation> ()) {
				if (a.enabled) a.advance (Time.deltaTime);
			}
			broadcast ("LateUpdate");
			if (nextLevel >= 0) loadLevel (nextLevel);
		}

		public static List<T> componentsOf<T> () where T : class
		{
			List<T> found = new List<T> ();
			foreach (GameObject go in objects.ToArray ()) {
				if (!go.activeSelf) continue;
				foreach (Component c in go.components.ToArray ()) {
					T t = c as T;
					if (t != null) found.Add (t);
				}
			}
			return found;
		}

		internal static void awakeAdded (Component c)
		{
			if (!building && objects.Contains (c.gameObject)) call (c, "Awake", null);
		}

		static void startScripts ()
		{
			foreach (MonoBehaviour script in componentsOf<MonoBehaviour> ()) {
				if (script.started || !script.enabled) continue;
				script.started = true;
				call (script, "Start", null);
			}
		}

		static void broadcast (string methodName)
		{
			foreach (MonoBehaviour script in componentsOf<MonoBehaviour> ()) {
				if (script.started && script.enabled && script.gameObject.activeSelf) call (script, methodName, null);
			}
		}

		/// <summary>
		/// Calls the script's own or inherited method of that name, private or public, with value
		/// when it takes one argument. An exception is printed, as Unity's console would, and the
		/// frame goes on.
		/// </summary>
		public static void call (Component c, string methodName, object value)
		{
			MethodInfo m = find (c.GetType (), methodName);
			if (m == null) return;
			object[] args = m.GetParameters ().Length == 0 ? null : new object[] { value };
			try {
				m.Invoke (c, args);
			} catch (TargetInvocationException e) {
				Console.WriteLine (e.InnerException.GetType ().Name + ": " + e.InnerException.Message + " in " + c.GetType ().Name + "." + methodName);
			}
		}

		static MethodInfo find (Type type, string methodName)
		{
			string key = type.FullName + ":" + methodName;
			if (methods.ContainsKey (key)) return methods [key];
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == methodName && m.GetParameters ().Length <= 1) found = m;
				}
			}
			methods [key] = found;
			return found;
		}
	}

	/// <summary>
	/// Moves the non-kinematic bodies each fixed step and reports what their boxes enter: solid
	/// boxes bounce them and send OnCollisionEnter, trigger boxes send OnTriggerEnter to both sides.
	/// A box crossed between two steps counts as entered.
	/// </summary>
	public static class Physics
	{
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);
		public static float bounciness = 0.6f;
		public static float restSpeed = 1f;
		static HashSet<long> touching = new HashSet<long> ();

		internal static void step (float deltaTime)
		{
			HashSet<long> now = new HashSet<long> ();
			List<Collider> colliders = Engine.componentsOf<Collider> ();
			foreach (Rigidbody body in Engine.componentsOf<Rigidbody> ()) {
				Collider own = body.GetComponent<Collider> ();
				Vector3 from = body.transform.position;
				Vector3 to = from;
				Collider hit = null;
				Vector3 normal = Vector3.zero;
				if (!body.isKinematic) {
					if (body.useGravity) body.velocity = body.velocity + gravity * deltaTime;
					to = from + body.velocity * deltaTime;
					float first = 2;
					for (int i = 0; own != null && !own.isTrigger && i < colliders.Count; i++) {
						Collider other = colliders [i];
						if (other.isTrigger || other.gameObject == body.gameObject) continue;
						Vector3 n;
						float t = sweep (from, to, own, other, out n);
						if (t >= 0 && t < first) {
							first = t;
							hit = other;
							normal = n;
						}
					}
					if (hit != null) to = from + (to - from) * first;
					body.transform.position = to;
				}
				if (own == null) continue;
				if (hit != null) {
					bounce (body, normal);
					if (enters (now, own, hit)) body.gameObject.SendMessage ("OnCollisionEnter", contact (hit, to, normal));
				}
				for (int i = 0; i < colliders.Count; i++) {
					Collider other = colliders [i];
					if (other.gameObject == body.gameObject || !(other.isTrigger || own.isTrigger)) continue;
					Vector3 n;
					if (sweep (from, to, own, other, out n) < 0 || !enters (now, own, other)) continue;
					body.gameObject.SendMessage ("OnTriggerEnter", other);
					other.gameObject.SendMessage ("OnTriggerEnter", own);
				}
			}
			touching = now;
		}

		/// <summary>
		/// True only when the pair was not in contact in the step before.
		/// </summary>
		static bool enters (HashSet<long> now, Collider a, Collider b)
		{
			long key = (long)a.GetInstanceID () * 1000000L + b.GetInstanceID ();
			now.Add (key);
			return !touching.Contains (key);
		}

		static void bounce (Rigidbody body, Vector3 normal)
		{
			float into = Vector3.Dot (body.velocity, normal);
			if (into < 0) body.velocity = body.velocity - normal * (into * (1 + bounciness));
			float away = Vector3.Dot (body.velocity, normal);
			if (away < restSpeed) body.velocity = body.velocity - normal * away;
		}

		static Collision contact (Collider other, Vector3 at, Vector3 normal)
		{
			ContactPoint p = new ContactPoint ();
			p.normal = normal;
			p.point = at;
			Vector3 c = other.transform.position;
			if (normal.x != 0) p.point.x = c.x + normal.x * other.size.x / 2;
			if (normal.y != 0) p.point.y = c.y + normal.y * other.size.y / 2;
			if (normal.z != 0) p.point.z = c.z + normal.z * other.size.z / 2;
			Collision col = new Collision ();
			col.gameObject = other.gameObject;
			col.contacts = new ContactPoint[] { p };
			return col;
		}

		/// <summary>
		/// The share of the move from a to b at which box own first touches box other, 0 when it
		/// already does; -1 when it does not, or only touches it while leaving. normal is the face
		/// of other that is entered.
		/// </summary>
		static float sweep (Vector3 a, Vector3 b, Collider own, Collider other, out Vector3 normal)
		{
			normal = Vector3.zero;
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			float[] from = { a.x, a.y, a.z };
			float[] move = { b.x - a.x, b.y - a.y, b.z - a.z };
			Vector3 c = other.transform.position;
			float[] centre = { c.x, c.y, c.z };
			float[] reach = { (own.size.x + other.size.x) / 2, (own.size.y + other.size.y) / 2, (own.size.z + other.size.z) / 2 };
			for (int i = 0; i < 3; i++) {
				float min = centre [i] - reach [i];
				float max = centre [i] + reach [i];
				if (Mathf.Abs (move [i]) < 1e-7f) {
					// A box that lies against a face and moves along it slides: a ball stopped at a
					// wall still falls.
					if (from [i] < min + 1e-4f || from [i] > max - 1e-4f) return -1;
					continue;
				}
				float t1 = ((move [i] > 0 ? min : max) - from [i]) / move [i];
				float t2 = ((move [i] > 0 ? max : min) - from [i]) / move [i];
				if (t1 > enter) {
					enter = t1;
					float[] face = { 0, 0, 0 };
					face [i] = move [i] > 0 ? -1 : 1;
					normal = new Vector3 (face [0], face [1], face [2]);
				}
				if (t2 < exit) exit = t2;
			}
			if (enter > exit || enter > 1) return -1;
			if (exit <= 0 && !float.IsPositiveInfinity (exit)) return -1;
			return Mathf.Clamp (enter, 0f, 1f);
		}
	}
}
