// Stand-in for the Unity engine: the frame loop, level loading, and the engine's static services
// (Time, Input, Screen, Application, PlayerPrefs, Debug).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

/// <summary>
/// The engine's part: runs frames over the objects in the scene and loads levels through the
/// loader that the host registers.
/// </summary>
public static class Engine {
	internal static readonly List<Transform> roots = new List<Transform>();
	internal static readonly List<Object> destroyQueue = new List<Object>();
	static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
	static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
	internal static int pendingLevel = -1;
	static int frameCount;

	/// <summary>Builds the objects of a level; registered by the host.</summary>
	public static Action<int> levelLoader;
	public static bool quitRequested;

	/// <summary>Empties the scene and puts time, input, gravity and the GUI back to their start.</summary>
	public static void Reset() {
		// Sets the invariant culture for the whole process, which Unity does not do, so numbers
		// written as text here always use a dot.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		roots.Clear(); destroyQueue.Clear(); routines.Clear();
		pendingLevel = -1; frameCount = 0; quitRequested = false;
		Time.time = 0; Time.levelStart = 0;
		Application.loadedLevel = 0;
		Physics.gravity = new Vector3(0, -9.81f, 0);
		WheelCollider.groundContact = true;
		Input.Clear(); Input.verticalAxis = 0; Input.acceleration = Vector3.zero;
		GUI.Clear();
	}

	/// <summary>Takes an object out of the scene: it stays as a template for Instantiate.</summary>
	public static void MakePrefab(GameObject go) => roots.Remove(go.transform);

	public static void LoadLevel(int level) {
		foreach (Transform root in roots.ToArray())
			if (!root.gameObject.keepOnLoad) Kill(root.gameObject);
		Application.loadedLevel = level;
		Time.levelStart = Time.time;
		levelLoader?.Invoke(level);
	}

	public static void Frame() {
		frameCount++;
		Time.time = frameCount * Time.deltaTime;
		foreach (MonoBehaviour b in Behaviours()) if (Live(b)) Awake(b);
		foreach (MonoBehaviour b in Behaviours())
			if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
		Phase("Update");
		foreach (var r in routines.ToArray()) {
			if (r.frame == frameCount || !routines.Contains(r)) continue;
			routines.Remove(r);
			if (!Live(r.owner)) continue;
			// A yielded WWW is waited out right here and the routine resumes in this same frame.
			// Unity resumes it only once the download has finished, which may be many frames
			// later.
			if (r.routine.Current is WWW www) www.Wait();
			Resume(r.owner, r.routine);
		}
		Phase("LateUpdate");
		foreach (Transform t in Walk(true))
			if (t.gameObject.activeInHierarchy && t.rigidbody) t.position += t.rigidbody.velocity * Time.deltaTime;
		GUI.BeginFrame();
		foreach (MonoBehaviour b in Behaviours()) if (Live(b) && b.started) { GUI.enabled = true; Call(b, "OnGUI"); }
		GUI.EndFrame();
		foreach (Object o in destroyQueue.ToArray()) {
			if (o is GameObject g) Kill(g);
			else if (o is Component c && !c.destroyed) { c.gameObject.components.Remove(c); c.destroyed = true; }
		}
		destroyQueue.Clear();
		Input.Clear();
		if (pendingLevel >= 0) { int level = pendingLevel; pendingLevel = -1; LoadLevel(level); }
	}

	/// <summary>Sends a trigger entry to every script on the object and its children.</summary>
	public static void TriggerEnter(GameObject trigger, Collider other) {
		foreach (Component c in ComponentsIn(trigger).ToArray())
			if (c is MonoBehaviour b && Live(b)) Call(b, "OnTriggerEnter", other);
	}

	internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) => Resume(owner, routine);

	static void Resume(MonoBehaviour owner, IEnumerator routine) {
		try {
			if (routine.MoveNext()) routines.Add((owner, routine, frameCount));
		} catch (Exception e) { Debug.Log(e); }
	}

	internal static void Awake(Component c) {
		if (c.awoken || !c.gameObject.activeInHierarchy) return;
		c.awoken = true;
		if (c is MonoBehaviour b) Call(b, "Awake");
	}

	static void Phase(string method) {
		foreach (MonoBehaviour b in Behaviours()) if (Live(b) && b.started) Call(b, method);
	}

	static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

	// A script's exception is logged and the frame goes on, as in the engine.
	static void Call(MonoBehaviour b, string name, params object[] args) {
		var key = (b.GetType(), name);
		if (!methods.TryGetValue(key, out MethodInfo m))
			methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m == null) return;
		try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
		catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
	}

	static void Kill(GameObject g) {
		if (g.destroyed) return;
		if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform); else roots.Remove(g.transform);
		foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
		foreach (Component c in g.components) c.destroyed = true;
		g.destroyed = true;
	}

	/// <summary>Every transform of the scene, depth first; only the roots when rootsOnly.</summary>
	internal static IEnumerable<Transform> Walk(bool rootsOnly) {
		foreach (Transform r in roots.ToArray()) {
			if (rootsOnly) yield return r;
			else foreach (Transform t in Tree(r)) yield return t;
		}
	}

	static IEnumerable<Transform> Tree(Transform t) {
		yield return t;
		foreach (Transform c in t.children.ToArray()) foreach (Transform d in Tree(c)) yield return d;
	}

	internal static IEnumerable<Component> ComponentsIn(GameObject g) =>
		Tree(g.transform).SelectMany(t => t.gameObject.components.ToArray());

	static List<MonoBehaviour> Behaviours() =>
		Walk(false).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();

	/// <summary>Every active GUIText in the scene, in scene order.</summary>
	public static IEnumerable<GUIText> GUITexts() =>
		Walk(false).Where(t => t.gameObject.activeInHierarchy).Select(t => t.guiText).Where(g => g).ToList();

	internal static GameObject GameObjectOf(Object o) => o is Component c ? c.gameObject : (GameObject)o;
}

public static class Time {
	public const float frameTime = 0.02f;
	public static float time { get; internal set; }
	internal static float levelStart;
	/// <summary>
	/// Every frame lasts exactly 0.02 s here, whereas in Unity deltaTime varies from frame to
	/// frame.
	/// </summary>
	public static float deltaTime => frameTime;
	public static float timeSinceLevelLoad => time - levelStart;
}

public static class Input {
	/// <summary>Keys and buttons pressed for this frame only, set by the host ("Escape", "Jump").</summary>
	public static readonly HashSet<string> pressed = new HashSet<string>();
	public static readonly List<Touch> touches = new List<Touch>();
	public static float verticalAxis;
	public static Vector3 acceleration { get; set; }
	internal static void Clear() { pressed.Clear(); touches.Clear(); }
	public static bool GetKeyDown(KeyCode key) => pressed.Contains(key.ToString());
	public static bool GetButtonDown(string button) => pressed.Contains(button);
	/// <summary>
	/// Any axis other than Vertical reads 0 here, while Unity reads the device for Horizontal and
	/// throws for an axis that is not set up.
	/// </summary>
	public static float GetAxisRaw(string axis) => axis == "Vertical" ? verticalAxis : 0;
	public static int touchCount => touches.Count;
	public static Touch GetTouch(int index) => touches[index];
}

public static class Screen {
	/// <summary>
	/// The screen is a fixed 960 by 640, unlike Unity, which reports the real size.
	/// </summary>
	public static int width = 960, height = 640;
}

public static class Application {
	public static int loadedLevel { get; internal set; }
	/// <summary>
	/// Fixed at 15, the number of levels that the host's Levels.Build knows, whereas Unity counts
	/// the scenes in the build.
	/// </summary>
	public static int levelCount => 15;
	public static void LoadLevel(int level) => Engine.pendingLevel = level;
	public static void Quit() => Engine.quitRequested = true;
}

/// <summary>Settings kept in a plain file (the PLAYERPREFS_FILE setting), read and written on each call.</summary>
public static class PlayerPrefs {
	public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

	static Dictionary<string, string> Read() {
		var values = new Dictionary<string, string>();
		if (File.Exists(path))
			foreach (string line in File.ReadAllLines(path)) {
				int tab = line.IndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
			}
		return values;
	}

	static void Write(string key, string value) {
		var values = Read();
		values[key] = value;
		File.WriteAllLines(path, values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
	}

	static string Get(string key) => Read().TryGetValue(key, out string v) ? v : null;
	public static int GetInt(string key) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;
	public static float GetFloat(string key) => float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;
	public static string GetString(string key) => Get(key) ?? "";
	public static void SetInt(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
	public static void SetFloat(string key, float value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));
	public static void SetString(string key, string value) => Write(key, value);
}

public static class Debug {
	public static void Log(object message) => Console.Error.WriteLine(message);
}
}
