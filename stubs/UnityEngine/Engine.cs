// Stand-in for the Unity player loop: scenes, frames, behaviour messages, coroutines, Invoke, Destroy, Instantiate and blank placeholders for missing scene data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	// The host's side of the engine stand-in: what the Unity player does around the scripts.
	public static class Engine {
		public static Action<string> SceneBuilder;
		public static string SceneName;
		public static bool QuitRequested;
		public static int PlaceholderCount = 8;
		public static Dictionary<string, int> PlaceholderCounts = new Dictionary<string, int>();

		internal class Call {
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Call> invokes = new List<Call>();
		static readonly List<(string obj, string method, string arg)> messages = new List<(string, string, string)>();
		internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		internal static string pendingScene;
		static readonly List<Object> destroys = new List<Object>();
		internal static List<MonoBehaviour> building;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parent is null).ToList();

		public static void KeyDown(KeyCode key) => keysNext.Add(key);

		// A native plugin's UnitySendMessage: in the next frame, the active object of that name has the method called.
		internal static void UnitySendMessage(string obj, string method, string arg) => messages.Add((obj, method, arg));

		public static void LoadScene(string name) {
			foreach (GameObject r in Roots)
				if (!r.keep) DestroyNow(r);
			SceneName = name;
			List<MonoBehaviour> added = building = new List<MonoBehaviour>();
			try {
				SceneBuilder?.Invoke(name);
				for (int i = 0; i < added.Count; i++) Fill(added[i]);
			} finally {
				building = null;
			}
			foreach (MonoBehaviour b in added) Wake(b);
		}

		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			keysNow = keysNext;
			keysNext = new HashSet<KeyCode>();
			List<MonoBehaviour> list = Behaviours.ToList();
			foreach (MonoBehaviour b in list)
				if (Live(b) && !b.started) {
					b.started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in list)
				if (Live(b) && b.started) Send(b, "Update");
			// Sent after Update and exactly once per frame, whereas Unity runs FixedUpdate before
			// Update on its own fixed timestep, zero or more times a frame.
			foreach (MonoBehaviour b in list)
				if (Live(b) && b.started) Send(b, "FixedUpdate");
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) Finish(c);
				else if (c.frame < Time.frameCount && (c.waitUntil == null || c.waitUntil())) Advance(c);
			}
			foreach (Call c in invokes.Where(c => c.due <= Time.time).ToList()) {
				invokes.Remove(c);
				if (!c.owner.destroyed) Send(c.owner, c.method, true);
			}
			foreach (var (obj, method, arg) in messages.ToList()) {
				messages.RemoveAt(0);
				foreach (MonoBehaviour b in GameObject.Find(obj)?.comps.OfType<MonoBehaviour>().ToList() ?? new List<MonoBehaviour>())
					Send(b, method, false, arg);
			}
			foreach (Object d in destroys.ToList()) {
				destroys.Remove(d);
				DestroyNow(d);
			}
			keysNow.Clear();
			if (pendingScene != null) {
				string s = pendingScene;
				pendingScene = null;
				LoadScene(s);
			}
		}

		static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		static void Send(MonoBehaviour b, string name, bool mustExist = false, params object[] args) {
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m == null) {
				if (mustExist) Debug.LogError($"Trying to Invoke method: {b.GetType().Name}.{name} couldn't be called.");
				return;
			}
			try {
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		static MethodInfo Method(Type type, string name, int count) {
			if (methods.TryGetValue((type, name, count), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(Declared).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
			return methods[(type, name, count)] = m;
		}

		internal static void Wake(MonoBehaviour b) {
			if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		internal static void Activated(GameObject g) {
			if (building != null) return;
			foreach (GameObject x in g.Below(false).ToList())
				foreach (MonoBehaviour b in x.comps.OfType<MonoBehaviour>().ToList()) Wake(b);
		}

		internal static Component Add(GameObject g, Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) return g.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.comps.Add(c);
			if (c is MonoBehaviour b) {
				Behaviours.Add(b);
				if (building != null) building.Add(b);
				else {
					if (g.placeholder) Fill(b);
					Wake(b);
				}
			}
			return c;
		}

		// Coroutines: run at once up to the first yield, then resumed once per frame when what they wait for is done.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			c.waitUntil = null;
			c.frame = Time.frameCount;
			while (c.stack.Count > 0) {
				IEnumerator e = c.stack.Peek();
				bool more;
				try {
					more = e.MoveNext();
				} catch (Exception x) {
					Debug.LogException(x);
					break;
				}
				if (!more) {
					c.stack.Pop();
					continue;
				}
				switch (e.Current) {
				case IEnumerator n:
					c.stack.Push(n);
					continue;
				case WaitForSeconds w:
					float end = Time.time + w.seconds;
					c.waitUntil = () => Time.time >= end;
					return;
				case WWW www:
					c.waitUntil = () => www.isDone;
					return;
				case Coroutine o:
					c.waitUntil = () => o.done;
					return;
				default:
					return;
				}
			}
			Finish(c);
		}

		static void Finish(Coroutine c) {
			c.done = true;
			coroutines.Remove(c);
		}

		// Destroy: at the end of the frame; DestroyNow: at once.
		internal static void Destroy(Object obj) {
			if (obj) destroys.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (!obj) return;
			if (obj is GameObject g) {
				List<GameObject> all = g.Below(true).ToList();
				foreach (GameObject x in all)
					foreach (MonoBehaviour b in x.comps.OfType<MonoBehaviour>().ToList()) Kill(b);
				g.transform.Detach();
				foreach (GameObject x in all) {
					foreach (Component c in x.comps) c.destroyed = true;
					x.destroyed = true;
					objects.Remove(x);
				}
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (obj is Component c) {
				if (c is MonoBehaviour b) Kill(b);
				c.destroyed = true;
				c.go?.comps.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void Kill(MonoBehaviour b) {
			if (!Behaviours.Remove(b)) return;
			if (b.awoken) Send(b, "OnDestroy");
			b.destroyed = true;
		}

		// Instantiate: a copy of the object with its children and components; serialized fields are copied and
		// references into the copied hierarchy point at the copies.
		internal static Object Clone(Object original) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is not GameObject && original is not Component) return original.Copy();
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var added = new List<MonoBehaviour>();
			GameObject root = CopyTree(src, null, map, added);
			root.name = src.name + "(Clone)";
			foreach (var p in map)
				if (p.Key is Component s) CopyFields(s, (Component)p.Value, map);
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (MonoBehaviour b in added) {
				Behaviours.Add(b);
				if (building != null) building.Add(b);
				else Wake(b);
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<MonoBehaviour> added) {
			GameObject d = new GameObject(s.name) { tag = s.tag, placeholder = s.placeholder, active = s.active };
			map[s] = d;
			map[s.transform] = d.transform;
			if (parent != null) d.transform.SetParent(parent, false);
			foreach (Component c in s.comps.Skip(1)) {
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = d;
				d.comps.Add(n);
				map[c] = n;
				if (n is MonoBehaviour b) added.Add(b);
			}
			foreach (Transform ch in s.transform.children) CopyTree(ch.gameObject, d.transform, map, added);
			return d;
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map) {
			for (Type t = s.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
					if (Serialized(f)) f.SetValue(d, Remap(f.GetValue(s), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map) {
			switch (v) {
			case Object o:
				return map.TryGetValue(o, out Object m) ? m : o;
			case Array a:
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			case IList l:
				IList nl = (IList)Activator.CreateInstance(l.GetType());
				foreach (object x in l) nl.Add(Remap(x, map));
				return nl;
			default:
				return v;
			}
		}

		// Unity's rule: public or [SerializeField], not [NonSerialized], of a type it can store.
		static bool Serialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Storable(f.FieldType, true);

		/// <summary>
		/// Unlike Unity, fields whose type is a custom [Serializable] class or struct count as not
		/// storable here, so an instantiated copy keeps their defaults instead of copied values.
		/// </summary>
		static bool Storable(Type t, bool outer) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			Type e = Element(t);
			return outer && e != null && Storable(e, false);
		}

		static Type Element(Type t) =>
			t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		// Blank placeholders for the scene data that is missing: see DESIGN.md.
		static void Fill(MonoBehaviour b) {
			// Unlike Unity, where an unassigned serialized reference stays null, empty reference
			// fields and empty arrays or lists get blank placeholder objects. A list gets
			// PlaceholderCounts["Type.field"] entries, trying the behaviour's type first, then the
			// declaring type, then PlaceholderCount, so an empty array with no entry gets 8
			// blanks. A count of 0 under the behaviour's own type name leaves a single reference
			// field null.
			for (Type t = b.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared)) {
					if (!Serialized(f)) continue;
					Type ft = f.FieldType, el = Element(ft);
					object v = f.GetValue(b);
					if (el != null) {
						if (!Fillable(el) && el != typeof(Color) || v is ICollection col && col.Count > 0 || Guarded(el, b.transform)) continue;
						int n = Count(b.GetType().Name + "." + f.Name) ?? Count(t.Name + "." + f.Name) ?? PlaceholderCount;
						IList list = ft.IsArray ? Array.CreateInstance(el, n) : (IList)Activator.CreateInstance(ft);
						for (int i = 0; i < n; i++) {
							object x = el == typeof(Color) ? new Color() : Blank(el, f.Name + i, b); // a scene's colour list: blank entries
							if (ft.IsArray) list[i] = x;
							else list.Add(x);
						}
						f.SetValue(b, list);
					} else if (Fillable(ft) && (v == null || !(Object)v) && !Guarded(ft, b.transform) && Count(b.GetType().Name + "." + f.Name) != 0) {
						f.SetValue(b, Blank(ft, f.Name, b));
					}
				}
		}

		static int? Count(string key) => PlaceholderCounts != null && PlaceholderCounts.TryGetValue(key, out int n) ? n : null;

		static bool Fillable(Type t) => typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Object);

		// No placeholder of a behaviour type that the owner's object or a placeholder above it already holds, so that
		// types which refer to themselves do not nest for ever.
		static bool Guarded(Type t, Transform at) {
			if (!typeof(MonoBehaviour).IsAssignableFrom(t)) return false;
			for (bool first = true; at != null && (first || at.gameObject.placeholder); at = at.parent, first = false)
				if (at.gameObject.comps.Any(c => c.GetType() == t)) return true;
			return false;
		}

		static Object Blank(Type t, string name, MonoBehaviour owner) {
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) {
				Object a = (Object)Activator.CreateInstance(t, true);
				a.name = name;
				return a;
			}
			GameObject g = Blank(name, owner.transform);
			if (t == typeof(GameObject)) return g;
			return g.GetComponent(t);
		}

		internal static GameObject Blank(string name, Transform parent) {
			GameObject g = new GameObject(name) { placeholder = true };
			g.transform.SetParent(parent, false);
			return g;
		}
	}
}
