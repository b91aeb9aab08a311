// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public class Object {
	internal bool destroyed;
	string objectName = "";
	public virtual string name { get => objectName; set => objectName = value; }

	// A destroyed object compares equal to null, as in the engine.
	public static bool operator ==(Object a, Object b) {
		bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
		return an || bn ? an && bn : ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
	/// <summary>
	/// Equals only compares references, so a destroyed object's Equals(null) is false here, while
	/// in Unity it is true, as with ==.
	/// </summary>
	public override bool Equals(object o) => ReferenceEquals(this, o);
	public override int GetHashCode() => base.GetHashCode();
	/// <summary>
	/// Unity's ToString adds the type in parentheses after the name, but this stub gives the name
	/// alone.
	/// </summary>
	public override string ToString() => name;

	public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
	public static void DontDestroyOnLoad(Object o) { if (o) Engine.GameObjectOf(o).transform.root.gameObject.keepOnLoad = true; }

	public static Object Instantiate(Object original) {
		Transform t = Engine.GameObjectOf(original).transform;
		return Instantiate(original, t.position, t.rotation);
	}

	/// <summary>
	/// Clones the original's whole hierarchy with its components' field values; references to parts
	/// inside the hierarchy point at the clone's own parts. The clone's Awake runs at once.
	/// </summary>
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		GameObject source = Engine.GameObjectOf(original);
		var map = new Dictionary<Object, Object>();
		GameObject copy = CloneTree(source, null, map);
		copy.name = source.name + "(Clone)";
		copy.transform.localScale = source.transform.localScale;
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		foreach (var pair in map) {
			if (!(pair.Key is Component from) || from is Transform) continue;
			// Every field declared below MonoBehaviour is copied here, private and unserialized
			// ones too, while Unity copies only serialized fields into a clone.
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(pair.Value, Remap(f.GetValue(from), map));
		}
		foreach (Component c in Engine.ComponentsIn(copy)) Engine.Awake(c);
		return map[original];
	}

	static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
		var copy = new GameObject(source.name);
		copy.active = source.active;
		map[source] = copy;
		map[source.transform] = copy.transform;
		if (parent != null) {
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
		}
		foreach (Component c in source.components)
			if (!(c is Transform)) {
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(nc);
				map[c] = nc;
			}
		foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, copy.transform, map);
		return copy;
	}

	static object Remap(object value, Dictionary<Object, Object> map) {
		if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
		if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
			var copy = (Array)a.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
			return copy;
		}
		return value;
	}
}

public sealed class GameObject : Object {
	internal readonly List<Component> components = new List<Component>();
	internal bool keepOnLoad;
	public Transform transform { get; }
	public bool active { get; set; } = true;
	internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public GameObject(string name) {
		this.name = name;
		transform = new Transform();
		Attach(transform);
		Engine.roots.Add(transform);
	}

	internal void Attach(Component c) { c.owner = this; components.Add(c); }
	public T AddComponent<T>() where T : Component, new() { var c = new T(); Attach(c); return c; }
	public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
	public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public AudioSource audio => GetComponent<AudioSource>();
	public GUIText guiText => GetComponent<GUIText>();
	public Camera camera => GetComponent<Camera>();

	/// <summary>
	/// Finds an active object by name, or by path when the name holds '/'; a leading '/' starts
	/// at the scene's root objects.
	/// </summary>
	public static GameObject Find(string name) {
		bool fromRoot = name.StartsWith("/");
		string[] parts = name.TrimStart('/').Split('/');
		foreach (Transform t in Engine.Walk(fromRoot)) {
			if (t.gameObject.name != parts[0] || !t.gameObject.activeInHierarchy) continue;
			Transform found = Transform.Descend(t, parts, 1, true);
			if (found != null) return found.gameObject;
		}
		return null;
	}
}

public class Component : Object {
	internal GameObject owner;
	internal bool awoken, started;
	public GameObject gameObject => owner;
	public Transform transform => owner.transform;
	public override string name { get => owner.name; set => owner.name = value; }
	public bool active { get => owner.active; set => owner.active = value; }
	public Component GetComponent(Type type) => owner.GetComponent(type);
	public T GetComponent<T>() where T : class => owner.GetComponent<T>();
	public Rigidbody rigidbody => owner.rigidbody;
	public AudioSource audio => owner.audio;
	public GUIText guiText => owner.guiText;
	public Camera camera => owner.camera;
}

public class Behaviour : Component { }

public class Coroutine { }

public class MonoBehaviour : Behaviour {
	public static void print(object message) => Debug.Log(message);
	/// <summary>
	/// The returned Coroutine is a new empty object with no link to the routine, unlike Unity's
	/// handle, which can be yielded on or passed to StopCoroutine.
	/// </summary>
	public Coroutine StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); return new Coroutine(); }
}

public class Transform : Component {
	internal readonly List<Transform> children = new List<Transform>();
	Transform parentTransform;
	public Vector3 localPosition = Vector3.zero;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;

	public Transform parent { get => parentTransform; set => SetParent(value, true); }

	internal void SetParent(Transform value, bool keepWorldPose) {
		Vector3 pos = position; Quaternion rot = rotation;
		if (parentTransform != null) parentTransform.children.Remove(this); else Engine.roots.Remove(this);
		parentTransform = value;
		if (value != null) value.children.Add(this); else Engine.roots.Add(this);
		if (keepWorldPose) { position = pos; rotation = rot; }
	}

	public Transform root => parentTransform == null ? this : parentTransform.root;
	public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

	public Vector3 position {
		get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
		set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
	}

	public Quaternion rotation {
		get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
		set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
	}

	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

	public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

	public Vector3 InverseTransformPoint(Vector3 p) {
		Vector3 s = lossyScale, local = Quaternion.Inverse(rotation) * (p - position);
		return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
	}

	public void LookAt(Vector3 target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target - position, worldUp);

	public void RotateAround(Vector3 point, Vector3 axis, float angle) {
		Quaternion q = Quaternion.AngleAxis(angle, axis);
		position = point + q * (position - point);
		rotation = q * rotation;
	}

	public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

	/// <summary>Finds a child by path, inactive ones too; a leading '/' starts at the scene's roots.</summary>
	public Transform Find(string path) {
		if (path.StartsWith("/")) { GameObject g = GameObject.Find(path); return g != null ? g.transform : null; }
		return Descend(this, path.Split('/'), 0, false);
	}

	internal static Transform Descend(Transform from, string[] parts, int index, bool activeOnly) {
		if (index == parts.Length) return from;
		foreach (Transform child in from.children)
			if (child.gameObject.name == parts[index] && !child.destroyed && (!activeOnly || child.gameObject.active)) {
				Transform found = Descend(child, parts, index + 1, activeOnly);
				if (found != null) return found;
			}
		return null;
	}
}
}
