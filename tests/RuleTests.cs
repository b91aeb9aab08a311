/*
 * Races are driven from the menu or a saved career, and their results are read from show output
 * and from the manager.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, through the scripts as the Player joins them.</summary>
public class RuleTests : GameTest {
	/// <summary>
	/// Turns "Time: MM:SS:mmm" into seconds, so "01:01:250" gives 60 + 1 + 0.25 = 61.25.
	/// </summary>
	static float ShownTime(string show) {
		Match m = Regex.Match(show, @"Time: (\d\d):(\d\d):(\d\d\d)");
		return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value) + int.Parse(m.Groups[3].Value) / 1000f;
	}

	[Fact]
	public void MoneyBonusAddsATimePartFlooredPastTwiceTheBestTimeAndASpeedPart() {
		string quick = Menu("click Practice", start, "speed 40", "wait 1.5", "enter Finish", "show");
		float time = ShownTime(quick);
		// The time part is (2 - time / 17) * 200 and the speed part is 40 / 100 * 50 = 20. At 1.5
		// s that gives 382.35 + 20, which floors to 402.
		int bonus = Mathf.FloorToInt((2 - time / 17) * 200 + 40 / 100f * 50);
		Assert.Contains("Money bonus: +" + bonus + "$", quick);
		Assert.Equal(200f + bonus, Manager.availableMoney);

		// At 61.5 s the time is past twice the 17 s record, so only the speed part's 20 remains.
		string slow = Menu("click Practice", start, "speed 40", "wait 61.5", "enter Finish", "show");
		Assert.Matches(@"Time: 01:01:\d\d\d\\n\\nTrack world record: 00:17:000\\n\\nMoney bonus: \+20\$", slow);

		// The bonus uses speed 20, not the 60 of the lost try.
		string afterFastLoss = Menu("click Practice", start, "speed 60", "air", "wait 3.1", "ground", "wait 3.1", "speed 20", "wait 1.5", "enter Finish", "show");
		time = ShownTime(afterFastLoss);
		Assert.Contains("Money bonus: +" + Mathf.FloorToInt((2 - time / 17) * 200 + 20 / 100f * 50) + "$", afterFastLoss);
	}

	[Fact]
	public void FinishAfterALossHasBegunCountsForNothing() {
		// The finish is entered after 3.1 s in the air. That earns no won text, no record for
		// track 8 and no money.
		string lost = Menu("click Practice", start, "air", "wait 3.1", "enter Finish", "show");
		Assert.DoesNotContain("WonText", lost);
		Assert.Contains("LoseText", lost);
		Assert.Equal(0f, Manager.getStoredRecord(8));
		Assert.Equal(200f, Manager.availableMoney);
	}

	[Fact]
	public void RecordIsKeptOnlyWhenItBeatsTheStoredOne() {
		Menu();
		// A stored 2 s beats a run of about 3 s, so it stays. A stored 5 s is replaced by the
		// run's time, and the 0.001 range covers the shown time's cut to milliseconds.
		Manager.setStoredRecord(2f, 8);
		Run("click Practice", start, "wait 3", "enter Finish");
		Assert.Equal(2f, Manager.getStoredRecord(8));
		Manager.setStoredRecord(5f, 8);
		float time = ShownTime(Run("wait 10.1", "click Practice", start, "wait 3", "enter Finish", "show"));
		Assert.InRange(Manager.getStoredRecord(8), time, time + 0.001f);
	}

	[Fact]
	public void YourRecordIsHiddenUntilARecordIsStored() {
		Assert.DoesNotContain("TrackYourTime", Menu("click Practice", "wait 0.1", "show"));
		Run(start, "wait 2", "enter Finish", "wait 10.1");
		string next = Run("click Practice", "wait 0.1", "show");
		Assert.Matches(@"text TrackYourTime: Your record: 00:02:\d\d\d", next);
	}

	[Fact]
	public void ANewLevelStartsWithTheGravityOfTheManagersAwake() {
		Menu("click New career", "click Next hull", "click Buy hull", "click Go!", start, "jump");
		Assert.True(Physics.gravity.y > 0);
		Run("click Back", "wait 0.1", "click Go!", "wait 0.1");
		Assert.True(Physics.gravity == new Vector3(0, -9.81f, 0));
	}

	[Fact]
	public void NameFieldOnlyOnTheFirstTrackOrInPractice() {
		// The field shows on a new career and typing sets the nick. A career continued at track 3
		// hides the field until the game type is set to 2, Practice's type.
		Assert.Contains("field Player", Menu("click New career", "wait 0.02", "show"));
		Run("type Ann", "wait 0.02");
		Assert.Equal("Ann", Manager.nick);
		Assert.DoesNotContain("field ", SavedCareer(3, 0, 100, "click Continue career", "wait 0.02", "show"));
		Manager.currentGameType = 2;
		Assert.Contains("field ", Run("wait 0.02", "show"));
	}

	[Fact]
	public void BuyButtonsFollowTheMoneyAndAnExactBalanceBuys() {
		// With 100 saved, both Buy buttons are enabled, so neither price is above 100. Buying the
		// 100 hull leaves 0$ and disables both.
		string exact = SavedCareer(1, -1, 100, "click Continue career", "wait 0.02", "show");
		Assert.Contains("button Buy hull\n", exact);
		Assert.Contains("button Buy wheel\n", exact);
		string spent = Run("click Buy hull", "wait 0.02", "show");
		Assert.Contains("text Money: Money: 0$", spent);
		Assert.Contains("button Buy hull (disabled)", spent);
		Assert.Contains("button Buy wheel (disabled)", spent);
	}

	[Fact]
	public void CarIsAirborneOnlyWhenNeitherWheelPairTouchesAndLandingRefillsTheEnergy() {
		// With Front and FrontTop off, the other pair keeps the car grounded for 4 s. Two 2 s
		// flights split by a landing do not lose because landing refills the allowance, but 1.1 s
		// more makes 3.1 s in the air and loses.
		Menu("click Practice", start);
		GameObject.Find("WheelPattern/WheelColliders/Front").active = false;
		GameObject.Find("WheelPattern/WheelColliders/FrontTop").active = false;
		Assert.DoesNotContain("LoseText", Run("wait 4", "show"));
		Assert.DoesNotContain("LoseText", Run("air", "wait 2", "ground", "wait 0.02", "air", "wait 2", "show"));
		Assert.Contains("LoseText", Run("wait 1.1", "show"));
	}
}
