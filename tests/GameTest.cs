using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own PlayerPrefs file and drives the Player as a user would.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string prefsFile = Path.GetTempFileName();
	protected Game game;
	/// <summary>The track tour and the camera's approach; then the race runs.</summary>
	protected const string start = "wait 9";

	protected GameTest() {
		File.Delete(prefsFile);
		PlayerPrefs.path = prefsFile;
	}

	public virtual void Dispose() => File.Delete(prefsFile);

	/// <summary>Starts the Player (level 0) and runs the commands; returns what the last one printed.</summary>
	protected string Start(params string[] commands) {
		game = new Game();
		return Run(commands);
	}

	protected string Run(params string[] commands) {
		string output = null;
		foreach (string command in commands) output = game.Do(command);
		return output;
	}

	/// <summary>Starts the Player and skips the intro to the menu.</summary>
	protected string Menu(params string[] commands) => Start(new[] { "jump", "wait 0.1" }.Concat(commands).ToArray());

	/// <summary>Starts the Player with a career saved at the given track, hull and money.</summary>
	protected string SavedCareer(int track, int hull, float money, params string[] commands) {
		Start("wait 0.1");
		Manager.persistState(track, hull, 0, money);
		return Run(new[] { "jump", "wait 0.1" }.Concat(commands).ToArray());
	}

	protected static T Script<T>(string objectName) where T : class => GameObject.Find(objectName).GetComponent<T>();
	protected static GameManagerScript Manager => Script<GameManagerScript>("GameManager");
}
