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

	protected string Run(params string[] commands) => commands.Select(game.Do).LastOrDefault();

	protected static T Script<T>(string objectName) where T : class => GameObject.Find(objectName).GetComponent<T>();
	protected static GameManagerScript Manager => Script<GameManagerScript>("GameManager");
}
