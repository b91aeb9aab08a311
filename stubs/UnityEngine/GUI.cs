// Stand-in for the Unity engine's immediate-mode GUI: nothing is drawn; each frame records what
// was put on screen, and the host's clicks, typing and grid picks come back as the controls' results.
using System.Collections.Generic;

namespace UnityEngine {

public class GUIStyle {
	public int fontSize;
}

public class GUISkin : Object {
	public GUIStyle label = new GUIStyle(), box = new GUIStyle(), button = new GUIStyle();
}

public static class GUI {
	/// <summary>What the last frame put on screen, one line an item.</summary>
	public static List<string> drawn = new List<string>();
	static List<string> drawing = new List<string>();
	/// <summary>Input from the host for the next frame: a button's label, typed text, a grid item.</summary>
	public static string click, typed;
	public static int? pick;

	public static GUISkin skin { get; set; }
	public static bool enabled { get; set; } = true;

	internal static void Clear() { drawn = new List<string>(); drawing = new List<string>(); click = typed = null; pick = null; enabled = true; }
	internal static void BeginFrame() => drawing = new List<string>();
	internal static void EndFrame() { drawn = drawing; click = typed = null; pick = null; }
	internal static void Record(string item) => drawing.Add(item);

	public static bool Button(Rect position, string text) {
		Record("button " + text + (enabled ? "" : " (disabled)"));
		if (!enabled || click != text) return false;
		click = null;
		return true;
	}

	public static void Label(Rect position, string text) => Record("label " + text);
	public static void Box(Rect position, string text) => Record("box " + text);

	public static string TextField(Rect position, string text) {
		if (typed != null) { text = typed; typed = null; }
		Record("field " + text);
		return text;
	}

	public static void DrawTexture(Rect position, Texture image) { }
	public static void BeginGroup(Rect position, Texture image) { }
	public static void EndGroup() { }
}

public static class GUILayout {
	public static void BeginArea(Rect screenRect) { }
	public static void EndArea() { }
	public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;
	public static void EndScrollView() { }

	public static int SelectionGrid(int selected, string[] texts, int xCount) {
		if (GUI.pick is int p && p >= 0 && p < texts.Length) { selected = p; GUI.pick = null; }
		GUI.Record("grid");
		for (int i = 0; i < texts.Length; i++) GUI.Record("  " + i + (i == selected ? "* " : "  ") + texts[i]);
		return selected;
	}
}

public static class GUIUtility {
	public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
}
}
