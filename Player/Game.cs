// The host's part: starts the game at level 0, runs frames and takes the typed commands.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public class Game {
	public bool done;

	public Game() {
		// Reset must run first, because it empties the scene. The loader must also be registered
		// before LoadLevel(0), which calls it to build level 0's objects.
		Engine.Reset();
		Engine.levelLoader = new Levels().Build;
		Engine.LoadLevel(0);
	}

	public static void Main() {
		var game = new Game();
		string line;
		while (!game.done && (line = Console.ReadLine()) != null) Console.Write(game.Do(line));
	}

	/// <summary>Carries out one command; returns what it prints.</summary>
	public string Do(string line) {
		// Only the first space splits the line, so "click Start Game" gives the command click with
		// the argument "Start Game". A command word on its own gets an empty argument.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
			case "": return "";
			case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return "";
			// These input commands break out of the switch to run exactly one frame. That frame's
			// end clears the click, typing, pick, keys and touches, so each is seen only once.
			case "click": GUI.click = arg; break;
			case "type": GUI.typed = arg; break;
			case "select": GUI.pick = int.Parse(arg); break;
			case "key" when arg == "escape": Input.pressed.Add("Escape"); break;
			case "jump": Input.pressed.Add("Jump"); break;
			case "tap": Input.touches.Add(new Touch { position = new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2) }); break;
			// These commands set state that persists and run no frame; the next command that runs
			// a frame sees them.
			case "tilt": Input.verticalAxis = float.Parse(arg, CultureInfo.InvariantCulture); return "";
			case "speed": Car().rigidbody.velocity = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0, 0); return "";
			case "air": WheelCollider.groundContact = false; return "";
			case "ground": WheelCollider.groundContact = true; return "";
			case "enter":
				GameObject trigger = GameObject.Find(arg);
				if (trigger == null) return "no object " + arg + "\n";
				Engine.TriggerEnter(trigger, Car().GetComponent<Collider>());
				return "";
			case "show": return Show();
			case "quit": done = true; return "";
			default: return "unknown command: " + line + "\n";
		}
		Frame();
		return "";
	}

	static GameObject Car() => GameObject.Find("RollingCar1Big");

	void Frame() {
		Engine.Frame();
		done |= Engine.quitRequested;
	}

	void Wait(float seconds) {
		// The frame count is the seconds divided by Time.deltaTime, rounded to even: 1 second
		// gives 50 frames, while 0.01 gives 0.5 and so none. The loop stops early once a quit is
		// requested.
		for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !done; i--) Frame();
	}

	/// <summary>The level, the GUI of the last frame, and each active GUIText with its object's name.</summary>
	public string Show() {
		var text = new StringBuilder("level " + Application.loadedLevel + "\n");
		foreach (string item in GUI.drawn) text.Append(item.Replace("\n", "\\n")).Append('\n');
		foreach (GUIText t in Engine.GUITexts()) text.Append("text " + t.name + ": " + t.text.Replace("\n", "\\n") + "\n");
		return text.ToString();
	}
}
