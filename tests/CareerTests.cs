/*
 * Checks that continuing a saved career after a visit to Practice hides the name field, and that
 * finishing track 2 saves TrackId 3.
 */
using UnityEngine;
using Xunit;

public class CareerTests : GameTest {
	[Fact]
	public void ContinuedCareerAfterPracticeRunsAsACareer() {
		SavedCareer(2, 0, 300, "click Practice", "wait 0.1", "click Back", "wait 0.1", "click Continue career", "wait 0.1");
		Assert.DoesNotContain("field ", Run("show"));
		Run("click Go!", "wait 9", "enter Finish", "wait 10.1");
		Assert.StartsWith("level 2", Run("show"));
		Assert.Equal(3, PlayerPrefs.GetInt("TrackId"));
	}
}
