// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objName;

		public virtual string name { get => objName; set => objName = value; }
		internal Object Copy() => (Object)MemberwiseClone();

		public static bool operator ==(Object a, Object b) {
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override string ToString() => $"{name} ({GetType().FullName})";

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
		public static void Destroy(Object obj) => Engine.Destroy(obj);
		public static void DontDestroyOnLoad(Object obj) {
			GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.keep = true;
		}
		/// <summary>
		/// Only MonoBehaviours are searched, so a Camera or other built-in component is never
		/// found. Unity finds those too.
		/// </summary>
		public static Object FindObjectOfType(Type type) => Engine.Behaviours.FirstOrDefault(b => type.IsInstanceOfType(b) && b.gameObject.activeInHierarchy);
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true, keep, placeholder;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			placeholder = Engine.building != null; // the scene's own objects: their data is missing too
			transform = new RectTransform();
			transform.go = this;
			comps.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Engine.Activated(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) => Engine.Add(this, type);

		public Component GetComponent(Type type) {
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c)) return c;
			// On a placeholder object a missing component is added and returned. Unity returns
			// null.
			return placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? AddComponent(type) : null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) {
			T found = Below(includeInactive).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
			return found == null && placeholder ? GetComponent<T>() : found;
		}

		// This object and its descendants, depth first, skipping inactive ones unless asked.
		internal IEnumerable<GameObject> Below(bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform c in transform.children.ToList())
				foreach (GameObject g in c.gameObject.Below(includeInactive)) yield return g;
		}

		public static GameObject Find(string name) {
			if (name.Contains('/')) {
				string[] parts = name.TrimStart('/').Split('/', 2);
				foreach (GameObject r in Engine.Roots)
					if (r.name == parts[0] && r.activeInHierarchy) {
						Transform t = r.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
	}

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		[SerializeField] Vector3 localPos, localScl = Vector3.one;
		[SerializeField] Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

		public Vector3 position {
			get => parentT is null ? localPos : parentT.TransformPoint(localPos);
			set => localPos = parentT is null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parentT is null ? localRot : parentT.rotation * localRot;
			set => localRot = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);
		public Vector3 lossyScale => parentT is null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 q = localRot * Vector3.Scale(localScl, p) + localPos;
			return parentT is null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 q = Quaternion.Inverse(localRot) * ((parentT is null ? p : parentT.InverseTransformPoint(p)) - localPos);
			return new Vector3(Div(q.x, localScl.x), Div(q.y, localScl.y), Div(q.z, localScl.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Transform parent { get => parentT; set => SetParent(value); }
		public Transform root => parentT is null ? this : parentT.root;
		public int childCount => children.Count;

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, parentT)) return;
			bool was = go.activeInHierarchy;
			Vector3 pos = position, scl = lossyScale;
			Quaternion rot = rotation;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p is null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			if (!was && go.activeInHierarchy) Engine.Activated(go);
		}

		internal void Detach() {
			parentT?.children.Remove(this);
			parentT = null;
		}

		/// <summary>
		/// Past the end of a placeholder's children, blank children are made up to the index. Unity
		/// throws for an index out of range.
		/// </summary>
		public Transform GetChild(int index) {
			while (go.placeholder && index >= children.Count && index >= 0) Engine.Blank("child" + children.Count, this);
			return children[index];
		}

		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform c = t.children.FirstOrDefault(x => x.name == part);
				// A missing child of a placeholder is made blank, where Unity would give null.
				if (c is null && t.go.placeholder) c = Engine.Blank(part, t).transform;
				if (c is null) return null;
				t = c;
			}
			return t;
		}
		public Transform FindChild(string n) => Find(n);


		// Like Unity's, it walks the live child list by index.
		public IEnumerator GetEnumerator() {
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}
	}

	public class RectTransform : Transform {
		public enum Axis { Horizontal, Vertical }
		public Vector2 sizeDelta = new Vector2(100, 100);
		public void SetSizeWithCurrentAnchors(Axis axis, float size) {
			if (axis == Axis.Horizontal) sizeDelta.x = size;
			else sizeDelta.y = size;
		}
	}
}
