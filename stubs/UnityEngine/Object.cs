// Stand-in for the Unity engine: objects, components and transforms, only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		private string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return name; }

		public static void Destroy(Object o) { Engine.toDestroy.Add(o); }
		public static void DontDestroyOnLoad(Object o) { Engine.kept.Add(o is Component c ? c.gameObject : (GameObject)o); }
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static Object FindObjectOfType(Type t) { return Engine.Components().FirstOrDefault(c => t.IsInstanceOfType(c)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Components().OfType<T>().ToArray(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var copy = Instantiate(original);
			var t = copy is GameObject g ? g.transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Copies the object's tree with every component's serialized fields; references into the
		/// tree point at the copies.
		/// </summary>
		public static Object Instantiate(Object original) {
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			Engine.building++;
			var copy = CopyTree(source, null, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Engine.building--;
			copy.name = source.name + "(Clone)";
			Engine.Wake(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject(source.name) { tag = source.tag };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
			foreach (var c in source.components)
				map[c] = c is Transform ? copy.transform : copy.AddComponent(c.GetType());
			CopyFields(source.transform, copy.transform, map);
			copy.transform.parentTransform = parent;
			parent?.children.Add(copy.transform);
			foreach (var child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map) {
			for (var t = source.GetType(); t != typeof(Component); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				// Only public fields of game types are copied, so a private field marked
				// SerializeField keeps its default in the clone, whereas Unity copies it.
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine ? f.Name != "parentTransform" && f.Name != "children" : f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false))
						f.SetValue(copy, CopyValue(f.GetValue(source), map));
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (v is Array a) {
				var n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType) {
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) n.Add(CopyValue(x, map));
				return n;
			}
			// A class that is no engine Object, array or generic list is returned as is, so clone
			// and original share one instance, whereas Unity gives the clone its own copy of a
			// Serializable class.
			if (v == null || !v.GetType().IsValueType || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			var s = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			foreach (var f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				f.SetValue(s, CopyValue(f.GetValue(v), map));
			return s;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		private bool active = true;
		public string tag = "Untagged";
		public Transform transform { get; internal set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) {
			active = value;
			if (value) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			if (transform == null) transform = (Transform)c;
			else if (c is RectTransform r) {
				// A RectTransform takes the place of the plain Transform, keeping its place in the hierarchy.
				var old = transform;
				r.localPosition = old.localPosition;
				r.parentTransform = old.parentTransform;
				r.children = old.children;
				foreach (var child in r.children) child.parentTransform = r;
				if (r.parentTransform != null) r.parentTransform.children[r.parentTransform.children.IndexOf(old)] = r;
				components[components.IndexOf(old)] = r;
				transform = r;
				return r;
			}
			components.Add(c);
			if (c != transform) Engine.Wake(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() {
			var found = new List<T>();
			if (activeInHierarchy) {
				found.AddRange(components.OfType<T>());
				foreach (var child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public static GameObject Find(string name) {
			return Engine.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object {
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field: changing it runs no OnEnable or OnDisable, as Unity would.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Vector3 position {
			// World position here ignores each ancestor's localScale, while Unity scales a child's
			// offset by its parent's scale: a parent at (1,0,0) scaled by 2 with a child at local
			// (1,0,0) gives (2,0,0) here and (3,0,0) in Unity.
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}
		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Transform root { get { return parent == null ? this : parent.root; } }
		public int childCount { get { return children.Count; } }
		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }
	}

	public class RectTransform : Transform {
		/// <summary>
		/// These are independent fields here, whereas in Unity offsetMin and offsetMax derive from
		/// the anchors, anchoredPosition and sizeDelta, so setting one changes the others.
		/// </summary>
		public Vector2 anchorMin, anchorMax, anchoredPosition, sizeDelta, offsetMin, offsetMax;
	}

	public class HideInInspector : Attribute { }
}
