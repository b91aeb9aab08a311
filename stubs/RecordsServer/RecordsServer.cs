// Stand-in for the game's records server (server_req.php): race results kept in memory. It answers
// on loopback; the game reaches it through http_proxy, so both request paths the scripts use are served.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class RecordsServer {
	record Result(string name, float time, int topspeed, int track);

	public static WebApplication Build(string[] args) {
		WebApplication app = WebApplication.CreateBuilder(args).Build();
		var results = new List<Result>();
		foreach (string path in new[] { "/server/server_req.php", "/games/gravitycars/server/server_req.php" })
			app.MapGet(path, (HttpRequest request) => { lock (results) return Answer(request.Query, results); });
		return app;
	}

	/// <summary>
	/// add stores a result; get lists a track's results, best time first, as name#time#topspeed
	/// joined by '%'; gettr answers besttime#topspeed, or -1#-1 when the track has none.
	/// </summary>
	static IResult Answer(IQueryCollection query, List<Result> results) {
		if (!int.TryParse(query["track"], out int track)) return Results.BadRequest("track?");
		var inv = CultureInfo.InvariantCulture;
		List<Result> best = results.Where(r => r.track == track).OrderBy(r => r.time).ToList();
		switch (query["action"].ToString()) {
			case "add":
				if (!float.TryParse(query["time"], NumberStyles.Float, inv, out float time) || !int.TryParse(query["tsp"], out int topspeed))
					return Results.BadRequest("time? tsp?");
				results.Add(new Result(query["ni"], time, topspeed, track));
				return Results.Text("OK");
			case "get":
				return Results.Text(string.Join("%", best.Select(r => r.name + "#" + r.time.ToString(inv) + "#" + r.topspeed)));
			case "gettr":
				return Results.Text(best.Count == 0 ? "-1#-1" : best[0].time.ToString(inv) + "#" + best.Max(r => r.topspeed));
		}
		return Results.BadRequest("action?");
	}

	public static void Main(string[] args) => Build(args).Run();
}
