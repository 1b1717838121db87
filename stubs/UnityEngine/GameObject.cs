// Stand-in for Unity's engine (UnityEngine): GameObject with Unity 3's own `active` flag, components, messages and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		bool self = true;
		internal bool asset, keep, dying;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") {
		}
		public GameObject(string name) {
			this.name = name;
			asset = Player.assetMode;
			if (!asset)
				Player.objects.Add(this);
			transform = (Transform)Add(typeof(Transform));
		}

		// In the scene (not a prefab asset) and not destroyed.
		internal bool live { get { return !asset && !destroyed; } }
		internal bool activeLive { get { return self && live; } }

		// Unity 3: the object's own flag; turning it on wakes the components (Awake the first time, OnEnable), off sends OnDisable.
		public bool active {
			get { return self; }
			set {
				if (self == value)
					return;
				self = value;
				Changed();
			}
		}
		void Changed() {
			if (!live)
				return;
			if (self)
				WakeAll();
			else
				foreach (Component c in comps.ToList())
					c.Sleep();
		}
		// All the flags are set first, then the objects are told, parent first (an object switched off meanwhile is skipped).
		public void SetActiveRecursively(bool state) {
			List<GameObject> changed = new List<GameObject>();
			SetFlags(state, changed);
			foreach (GameObject g in changed)
				if (g.self == state)
					g.Changed();
		}
		void SetFlags(bool state, List<GameObject> changed) {
			if (self != state) {
				self = state;
				changed.Add(this);
			}
			foreach (Transform child in transform)
				child.gameObject.SetFlags(state, changed);
		}
		internal void WakeAll() {
			if (activeLive)
				foreach (Component c in comps.ToList())
					c.Wake();
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public Component GetComponent(Type type) {
			return comps.FirstOrDefault(type.IsInstanceOfType);
		}
		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}
		public Component GetComponent(string type) {
			return GetComponent(Player.TypeNamed(type));
		}
		public Component[] GetComponents(Type type) {
			return comps.Where(type.IsInstanceOfType).ToArray();
		}
		// Depth first from this object; like Unity only components of active objects count.
		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}
		void Collect<T>(List<T> found) {
			if (self)
				found.AddRange(comps.OfType<T>());
			foreach (Transform child in transform)
				child.gameObject.Collect(found);
		}

		public Component AddComponent(string className) {
			return AddComponent(Player.TypeNamed(className));
		}
		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}
		// Adds the [RequireComponent] types first; on an active scene object Awake and OnEnable run at once.
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = Add(type);
			if (activeLive)
				c.Wake();
			return c;
		}
		internal Component Add(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			comps.Add(c);
			Serializer.Defaults(c, 0);
			return c;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (Deliver(methodName, value) == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		// Calls the method on every script of this object (if active); returns how many had it.
		internal int Deliver(string methodName, object value) {
			int n = 0;
			if (activeLive)
				foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>().ToList())
					if (!m.destroyed && Player.Call(m, methodName, value))
						n++;
			return n;
		}

		// Record-only: sprites are not posed.
		public void SampleAnimation(AnimationClip clip, float time) {
		}

		static IEnumerable<GameObject> Active() {
			return Player.objects.Where(g => g.activeLive);
		}
		// A name, a path "A/B" (from any object named A) or "/A/B" (from a root object A); active objects only.
		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Active().ToList())
				if (go.name == parts[0] && (!rooted || go.transform.parent == null)) {
					Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
					if (t != null && t.gameObject.active)
						return t.gameObject;
				}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) {
			return Active().FirstOrDefault(g => g.tag == tag);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Active().Where(g => g.tag == tag).ToArray();
		}
	}
}
