/*
 * Each test starts its own RecordsServer and points http_proxy at it, so the game's WWW requests
 * reach that server. Add calls the server directly with the proxy off. Because http_proxy is
 * process-wide, these tests rely on the assembly running tests one at a time.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

/// <summary>The records level and the race's track record, with the records server stand-in reached through http_proxy.</summary>
public class RecordsTests : GameTest {
	/// <summary>
	/// Port 0 lets the system pick a free port, and server.Urls is read only after StartAsync.
	/// </summary>
	readonly WebApplication server = RecordsServer.Build(new[] { "--urls", "http://127.0.0.1:0" });

	public RecordsTests() {
		server.StartAsync().Wait();
		Environment.SetEnvironmentVariable("http_proxy", server.Urls.First());
	}

	public override void Dispose() {
		Environment.SetEnvironmentVariable("http_proxy", null);
		server.StopAsync().Wait();
		base.Dispose();
	}

	void Add(string result) =>
		new HttpClient(new HttpClientHandler { UseProxy = false }).GetStringAsync(server.Urls.First() + "/server/server_req.php?action=add&" + result).Wait();

	[Fact]
	public void FinishedRaceIsListedForItsTrackAndTheServersBestIsTheNextTrackRecord() {
		// Track 8 is the practice track. Ann's 2.5 s is listed above Player's run of about 3 s,
		// and it becomes the track record shown in Practice.
		Menu("click Practice", "wait 9", "speed 30", "wait 3", "enter Finish", "wait 10.1");
		Add("ni=Ann&time=2.5&tsp=90&track=8");
		string first = Run("click Records", "wait 0.1", "show");
		Assert.DoesNotContain("(Player)", first);
		Assert.DoesNotContain("ErrorText", first);
		string practice = Run("select 8", "wait 0.02", "show");
		Assert.Matches(@"\n  0  00:02:500    \(Ann\)\n  1  00:03:\d\d\d    \(Player\)\n", practice);
		Assert.Contains("text TrackBestTime: Track record: 00:02:500", Run("click Back", "click Practice", "wait 0.1", "show"));
	}

	[Fact]
	public void TimesCrossTheServerWholeOnADeviceWithCommaDecimals() {
		Menu();
		// German culture writes decimals with a comma. Reading back exactly 1.5 shows that times
		// keep their fraction on the way through the server.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Run("click Practice", start, "speed 30", "wait 2", "enter Finish", "wait 10.1");
		Add("ni=Ann&time=1.5&tsp=80&track=8");
		string practice = Run("click Records", "wait 0.1", "select 8", "wait 0.02", "show");
		Assert.Matches(@"\n  0  00:01:500    \(Ann\)\n  1  00:02:\d\d\d    \(Player\)\n", practice);
		Run("click Back", "click Practice", "wait 0.1");
		Assert.Equal(1.5f, Script<TrackData>("TrackData").besttime);
	}

	[Fact]
	public void WithNoServerTheRecordsLevelShowsItsErrorAndTheRaceItsDefaultRecord() {
		// Nothing listens on port 1, so the request fails, and Practice keeps its 17 s default
		// record.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:1");
		Assert.Contains("text ErrorText: Getting data...", Menu("click Records", "wait 0.02", "show"));
		Assert.Contains("text ErrorText: Connection error...", Run("wait 0.02", "show"));
		Assert.Contains("text TrackBestTime: Track record: 00:17:000", Run("click Back", "click Practice", "wait 0.1", "show"));
	}

	[Fact]
	public void TrackRecordAnswerReplacesTheDefaultsOnlyWhenTheTrackHasOne() {
		// The defaults of 17 s and 100 hold until the server has a time for track 8.
		Menu("click Practice", "wait 0.1");
		TrackData data = Script<TrackData>("TrackData");
		Assert.Equal((17f, 100f), (data.besttime, data.topspeed));
		Add("ni=Ann&time=2.5&tsp=80&track=8");
		Run("click Back", "click Practice", "wait 0.1");
		data = Script<TrackData>("TrackData");
		Assert.Equal((2.5f, 80f), (data.besttime, data.topspeed));
	}
}
