/*
 * Each test reads the start of show output as "level N". The levels seen here are 0 for the intro,
 * 1 for the menu, 2 for the garage, 3 and 4 for career tracks 0 and 1, 11 for the tutorial, 12 for
 * records, 13 for practice and 14 for the won level.
 */
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, driven through the Player's levels and commands.</summary>
public class JobTests : GameTest {
	[Fact]
	public void IntroFliesInThenReachesTheMenuByTheFallTriggerOrAtOnceByJump() {
		// At 2.9 s the camera is still at (0, 20, -60). The fall trigger is entered at 4.1 s, and
		// 2.2 s later the camera is within 0.01 of (0, 5, -20) while level 0 still holds. The menu
		// is loaded 0.2 s after that.
		Start("wait 2.9");
		Transform camera = GameObject.Find("Main Camera").transform;
		Assert.True(camera.position == new Vector3(0, 20, -60));
		Assert.StartsWith("level 0", Run("wait 1.2", "enter FallTrigger", "wait 2.2", "show"));
		Assert.True(Vector3.Distance(camera.position, new Vector3(0, 5, -20)) < 0.01f);
		Assert.StartsWith("level 1", Run("wait 0.2", "show"));
		Assert.StartsWith("level 1", Start("jump", "show"));
	}

	/// <summary>
	/// The columns are the button, the expected level, the game type and the hull id. A hull id of
	/// -1 is a fresh manager's value.
	/// </summary>
	[Theory]
	[InlineData("Tutorial", 11, 1, 2)]
	[InlineData("Practice", 13, 2, 0)]
	[InlineData("New career", 2, 1, -1)]
	[InlineData("Records", 12, 1, -1)]
	public void MenuButtonLoadsItsLevelWithItsGameTypeAndHull(string button, int level, int type, int hull) {
		Assert.StartsWith("level " + level, Menu("click " + button, "show"));
		Assert.Equal((type, hull), (Manager.currentGameType, Manager.currentHullId));
	}

	[Fact]
	public void MenuKeepsMusicAndContinuesOnlyASavedCareerAndEscapeQuits() {
		// With no save, Continue career is disabled. The Music off label turns to Music on, and it
		// stays that way in the new Game that SavedCareer starts.
		Assert.Contains("button Continue career (disabled)", Menu("click Continue career", "show"));
		Assert.Contains("button Music on", Run("click Music off", "wait 0.02", "show"));
		Assert.Contains("button Music on", SavedCareer(3, 1, 120, "show"));
		Assert.StartsWith("level 2", Run("click Continue career", "show"));
		Assert.Equal((3, 1, 120f), (Manager.nextTrackId, Manager.currentHullId, Manager.availableMoney));
		Run("key escape", "key escape");
		Assert.True(game.done);
	}

	[Fact]
	public void GarageBuysOnlyAffordableHullsAndGoStartsTheTrack() {
		// A new career shows 200$ and a disabled Go!. Buying the first hull costs 100, which
		// enables Go! and saves HullId 0 and Money 100 at once.
		string garage = Menu("click New career", "wait 0.02", "show");
		Assert.Contains("button Go! (disabled)", garage);
		Assert.Contains("text Money: Money: 200$", garage);
		string bought = Run("click Buy hull", "wait 0.02", "show");
		Assert.Contains("text Money: Money: 100$", bought);
		Assert.Contains("button Go!\n", bought);
		Assert.True(Manager.canLoadCareer());
		Assert.Equal((0, 100f), (PlayerPrefs.GetInt("HullId"), PlayerPrefs.GetFloat("Money")));
		// Two Next hull clicks show a 500$ hull, which costs more than the 100$ left. Buy stays
		// disabled and the owned hull stays 0.
		string dear = Run("click Next hull", "click Next hull", "click Buy hull", "show");
		Assert.Contains("text PriceText: Price: 500$", dear);
		Assert.Contains("button Buy hull (disabled)", dear);
		Assert.Equal(0, Manager.currentHullId);
		Assert.StartsWith("level 3", Run("click Go!", "show"));
	}

	[Fact]
	public void FinishedCareerRaceKeepsTheRecordAndOpensTheGarageOnTheNextTrack() {
		// Driving at speed 20 for 2 s finishes track 1 of 8 in 00:02:xxx and stores a record of 2
		// to 3 s for track 0.
		Menu("click New career", "click Buy hull", "click Go!", start, "speed 20", "wait 2");
		string won = Run("enter Finish", "show");
		Assert.Contains("text WonText: 1/8\\n\\nLevel Completed!\\n\\nTime: 00:02:", won);
		Assert.Contains("Money bonus: +", won);
		Assert.InRange(Manager.getStoredRecord(0), 2f, 3f);
		// The result screen holds for 9.9 s and gives way to the garage by 10.1 s. TrackId is then
		// 1, so Go! loads level 4.
		Assert.StartsWith("level 3", Run("wait 9.9", "show"));
		Assert.StartsWith("level 2", Run("wait 0.2", "show"));
		Assert.Equal(1, PlayerPrefs.GetInt("TrackId"));
		Assert.StartsWith("level 4", Run("click Go!", "show"));
	}

	[Fact]
	public void FinishedPracticeOpensTheMenu() {
		Menu("click Practice", start, "enter Finish");
		Assert.StartsWith("level 1", Run("wait 10.1", "show"));
	}

	[Fact]
	public void TooLongInTheAirLosesAndTheRestartTakesTheTrysMoneyBack() {
		// The coin adds 10 to 200. After 3.1 s in the air the race is lost, and the lose text
		// stays 2.8 s after landing. By 0.3 s later the restart has taken the coin's 10 back and
		// zeroed the spin.
		Menu("click Practice", start, "enter Coin", "air");
		Assert.Equal(210f, Manager.availableMoney);
		Rigidbody car = Script<Rigidbody>("RollingCar1Big");
		car.angularVelocity = new Vector3(0, 0, 5);
		string lost = Run("wait 3.1", "show");
		Assert.Contains("text LoseText: You lose!", lost);
		Assert.Contains("text LoseText", Run("ground", "wait 2.8", "show"));
		string restarted = Run("wait 0.3", "show");
		Assert.DoesNotContain("LoseText", restarted);
		Assert.Contains("label Money 200$", restarted);
		Assert.True(car.angularVelocity == Vector3.zero);
	}

	[Fact]
	public void JumpReversesGravityOnlyWithAHullThatHasIt() {
		// Practice uses hull 0, whose jump leaves gravity pointing down, while the hull one Next
		// hull click away flips it upward.
		Menu("click Practice", start, "jump");
		Assert.True(Physics.gravity.y < 0);
		Menu("click New career", "click Next hull", "click Buy hull", "click Go!", start, "jump");
		Assert.True(Physics.gravity.y > 0);
	}

	[Fact]
	public void TutorialReversesGravityAtItsStepAndEndsInTheMenu() {
		// Gravity still points down at 40.1 s and points up at 41.1 s. Level 11 holds at 53.9 s,
		// and the menu is loaded by 54.1 s.
		Assert.Contains("text TutorialText: Each car", Menu("click Tutorial", "wait 1.1", "show"));
		Run("wait 39");
		Assert.True(Physics.gravity.y < 0);
		Run("wait 1");
		Assert.True(Physics.gravity.y > 0);
		Assert.StartsWith("level 11", Run("wait 12.8", "show"));
		Assert.StartsWith("level 1", Run("wait 0.2", "show"));
	}

	[Fact]
	public void LastCareerTrackOpensTheWonLevelWhichOpensTheMenu() {
		// Track 7 ends the career. At 23.6 s after the finish, level 14 shows no congratulations
		// text, the text appears by 24.6 s, and the menu is back by 28.2 s.
		SavedCareer(7, 0, 500, "click Continue career", "click Go!", start, "enter Finish", "wait 10.1");
		Assert.StartsWith("level 14", Run("wait 13.5", "show"));
		Assert.DoesNotContain("CongratsText", Run("show"));
		Assert.Contains("text CongratsText: Congratulations!", Run("wait 1", "show"));
		Assert.StartsWith("level 1", Run("wait 3.6", "show"));
	}
}
