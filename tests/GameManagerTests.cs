/*
 * Tests GameManagerScript on its own, outside the Player's levels. NewManager calls Engine.Reset,
 * adds a manager to a fresh GameObject and runs one Engine.Frame before returning it. Saves
 * outlive the reset, so a later manager sees what an earlier one persisted.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests : GameTest {
	static GameManagerScript NewManager() {
		Engine.Reset();
		var manager = new GameObject("GameManager").AddComponent<GameManagerScript>();
		Engine.Frame();
		return manager;
	}

	[Fact]
	public void SavedCareerIsFoundAndRestoredByAFreshManager() {
		GameManagerScript first = NewManager();
		Assert.False(first.canLoadCareer());
		first.nextTrackId = 4; first.currentHullId = 2; first.currentWheelsId = 1; first.availableMoney = 345; first.nick = "Ann";
		first.persistCurrentState();

		GameManagerScript second = NewManager();
		Assert.True(second.canLoadCareer());
		Assert.True(second.loadState());
		Assert.Equal((4, 2, 1, 345f, "Ann"), (second.nextTrackId, second.currentHullId, second.currentWheelsId, second.availableMoney, second.nick));
	}

	[Fact]
	public void LoadStateWithoutASaveLeavesTheFieldsAlone() {
		GameManagerScript manager = NewManager();
		manager.nextTrackId = 3; manager.availableMoney = 50;
		Assert.False(manager.loadState());
		// A fresh manager's defaults are hull -1 and nick "Player", and a failed load changes none
		// of these fields.
		Assert.Equal((3, 50f, -1, "Player"), (manager.nextTrackId, manager.availableMoney, manager.currentHullId, manager.nick));
	}

	[Fact]
	public void LevelMoneyIsKeptWhenConfirmedAndTakenBackWhenCancelled() {
		GameManagerScript manager = NewManager();
		manager.increaseMoney(30);
		manager.confirmMoney();
		manager.increaseMoney(20);
		manager.cancelCurrentLevelMoney();
		// The starting 200 plus the confirmed 30 gives 230. The unconfirmed 20 is taken back, and
		// a second cancel has nothing left to take.
		Assert.Equal(230f, manager.availableMoney);
		manager.cancelCurrentLevelMoney();
		Assert.Equal(230f, manager.availableMoney);
	}

	[Fact]
	public void MusicPlaysByDefaultAndStaysOffOnceSetOff() {
		Assert.True(NewManager().shouldMusicPlay());
		// Each NewManager resets the engine, so the off setting can only come back from the save.
		NewManager().setPlaying(false);
		Assert.False(NewManager().shouldMusicPlay());
		NewManager().setPlaying(true);
		Assert.True(NewManager().shouldMusicPlay());
	}

	[Fact]
	public void ResetGravityBringsBackTheGravityOfAwake() {
		Engine.Reset();
		Physics.gravity = new Vector3(0, -5, 0);
		var manager = new GameObject("GameManager").AddComponent<GameManagerScript>();
		Engine.Frame();
		// Flipping turns (0, -5, 0) into (0, 5, 0), and resetGravity must restore the value that
		// held at the manager's Awake.
		Physics.gravity = -Physics.gravity;
		manager.resetGravity();
		Assert.Equal(new Vector3(0, -5, 0), Physics.gravity);
	}
}
