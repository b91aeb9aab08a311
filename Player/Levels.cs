// The host's part: builds each level (0-14) with the objects, names and wired fields that its
// scripts look up, and the prefabs they instantiate. Art is left out; textures are blank.
using UnityEngine;

/// <summary>
/// Game builds one Levels object. Its constructor makes the prefabs that every level shares, and
/// Build, registered as Engine.levelLoader, fills the freshly cleared scene for one level number.
/// </summary>
public class Levels {
	/// <summary>
	/// Indexes 0-7 are the races of levels 3-10; index 8 is the track of level 13.
	/// </summary>
	static readonly string[] trackNames = {"Sweet Simple Way","Mountain of Darkness","Over The Freaky Wall","Two Jumps In Cave","Through Holes In Walls","Gravity Fun","Jump The Buses","Hard Times","Practice Area"};
	// Car hulls: price, mass, aero resistance, reverse gravity.
	static readonly (float price, float mass, float aero, bool reverse)[] hullStats = { (100, 800, 0.03f, false), (180, 900, 0.05f, true), (500, 700, 0.02f, false) };
	// Wheel sets: price, mass, flying time.
	static readonly (float price, float mass, float flying)[] wheelStats = { (50, 400, 3), (150, 300, 4) };

	readonly Transform gameManager;
	/// <summary>
	/// There is one prefab for each row of hullStats and wheelStats, since the arrays are sized
	/// from those tables, so adding a row adds a hull or a wheel set.
	/// </summary>
	readonly Transform[] hulls = new Transform[hullStats.Length];
	readonly Transform[] wheels = new Transform[wheelStats.Length];
	readonly Transform[] hullChoices = new Transform[hullStats.Length];
	readonly Transform[] wheelChoices = new Transform[wheelStats.Length];
	readonly Transform crateParts;

	public Levels() {
		gameManager = Prefab(Obj("GameManager").AddComponent<GameManagerScript>().gameObject);
		// Each hull stores this same array in ReplaceCar.hulls while the array is still being
		// filled. Because the array is shared, every hull sees all the hulls once the loop ends.
		for (int i = 0; i < hulls.Length; i++) hulls[i] = Prefab(Hull("Hull" + i).gameObject);
		for (int i = 0; i < wheels.Length; i++) wheels[i] = Prefab(WheelSet("Wheels" + i).gameObject);
		for (int i = 0; i < hullChoices.Length; i++) {
			GameObject choice = Obj("HullChoice" + i);
			var data = choice.AddComponent<HullData>();
			data.hullIndex = i;
			(data.price, data.massval, data.aresist, data.reverseGravity) = hullStats[i];
			choice.AddComponent<ReplaceCar>();
			Transform rotating = Obj("RotatingHull", choice.transform).transform;
			Hull("HullPattern").parent = rotating;
			hullChoices[i] = Prefab(choice);
		}
		for (int i = 0; i < wheelChoices.Length; i++) {
			GameObject choice = Obj("WheelsChoice" + i);
			var data = choice.AddComponent<WheelsData>();
			data.wheelsIndex = i;
			(data.price, data.massval, data.flyingTime) = wheelStats[i];
			choice.AddComponent<ReplaceCar>();
			wheelChoices[i] = Prefab(choice);
		}
		// Links each choice to the next one and wraps at the end: hulls go 0→1, 1→2, 2→0 and
		// wheels 0→1, 1→0. This runs after both loops because the last choice points back to the
		// first.
		for (int i = 0; i < hullChoices.Length; i++) hullChoices[i].GetComponent<ReplaceCar>().prefab = hullChoices[(i + 1) % hullChoices.Length];
		for (int i = 0; i < wheelChoices.Length; i++) wheelChoices[i].GetComponent<ReplaceCar>().prefab = wheelChoices[(i + 1) % wheelChoices.Length];
		crateParts = Prefab(Obj("CrateParts"));
	}

	/// <summary>
	/// MakePrefab takes the object out of the scene roots, so frames neither run its scripts nor
	/// move it, but any level can still instantiate it.
	/// </summary>
	static Transform Prefab(GameObject go) { Engine.MakePrefab(go); return go.transform; }

	static GameObject Obj(string name, Transform parent = null, Vector3 position = default) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	static GameObject Text(string name, Transform parent = null, Vector3 position = default) {
		GameObject go = Obj(name, parent, position);
		go.AddComponent<GUIText>();
		return go;
	}

	/// <summary>
	/// Textures only need to exist because nothing is drawn, so each one is a blank 64 by 64 image.
	/// </summary>
	static Texture2D Blank() => new Texture2D(64, 64);

	/// <summary>
	/// Every hull object, whether a prefab or in a level, carries a ReplaceCar that holds the
	/// shared hull prefab array.
	/// </summary>
	Transform Hull(string name) {
		var hull = Obj(name).AddComponent<ReplaceCar>();
		hull.hulls = hulls;
		return hull.transform;
	}

	/// <summary>A wheel set: visual wheel pairs aligned to their colliders, normal and upside down.</summary>
	Transform WheelSet(string name) {
		var set = Obj(name).AddComponent<ReplaceWheels>();
		set.wheels = wheels;
		Transform visual = Obj("Wheels", set.transform).transform, colliders = Obj("WheelColliders", set.transform).transform;
		foreach (string pair in new[] { "Front", "Rear" }) {
			var align = Obj(pair + "Wheels", visual).AddComponent<WheelsAlignment>();
			align.CorrespondingCollider = Obj(pair, colliders).AddComponent<WheelCollider>();
			align.CorrespondingTopCollider = Obj(pair + "Top", colliders).AddComponent<WheelCollider>();
			// Turning 180 degrees about z flips the top collider's up vector from (0, 1, 0) to (0,
			// -1, 0), so the upside-down pair faces the opposite way to the normal one.
			align.CorrespondingTopCollider.transform.rotation = Quaternion.Euler(0, 0, 180);
		}
		return set.transform;
	}

	GameObject Car() {
		GameObject car = Obj("RollingCar1Big");
		car.AddComponent<Rigidbody>();
		car.AddComponent<Collider>();
		Hull("HullPattern").parent = car.transform;
		WheelSet("WheelPattern").parent = car.transform;
		return car;
	}

	/// <summary>
	/// The path must match the names that WheelSet gives and the WheelPattern name used in Car, so
	/// renaming any of them breaks this lookup.
	/// </summary>
	static T Pair<T>(Transform car, string pair) where T : Component => car.Find("WheelPattern/Wheels/" + pair + "Wheels").GetComponent<T>();

	/// <summary>
	/// Level numbers: 0 is the intro, 1 the menu, 2 the garage, and 3-10 are races on tracks 0-7
	/// (level 7 gives track 4, Through Holes In Walls). 11 is the tutorial, 12 the records, 13 the
	/// Practice Area track and 14 the finale; any other number builds an empty scene.
	/// </summary>
	public void Build(int level) {
		if (level == 0) Intro();
		else if (level == 1) WithAudio("Menu").AddComponent<MenuScript>().prefabGameManager = gameManager;
		else if (level == 2) Garage();
		else if (level >= 3 && level <= 10) Race(level - 3);
		else if (level == 11) Tutorial();
		else if (level == 12) Records();
		else if (level == 13) Race(8);
		else if (level == 14) Won();
	}

	static GameObject WithAudio(string name) {
		GameObject go = Obj(name);
		go.AddComponent<AudioSource>();
		return go;
	}

	void Intro() {
		GameObject camera = WithAudio("Main Camera");
		camera.AddComponent<Camera>();
		var intro = camera.AddComponent<CameraIntro>();
		intro.startTr = Obj("CameraStart", null, new Vector3(0, 20, -60)).transform;
		intro.endTr = Obj("CameraEnd", null, new Vector3(0, 5, -20)).transform;
		intro.prefabGameManager = gameManager;
		// Frames move a root Rigidbody only by its velocity, so this car stays 30 units up until
		// something sets its velocity.
		GameObject car = Obj("RollingCar1Big", null, new Vector3(0, 30, 0));
		car.AddComponent<Rigidbody>();
		car.AddComponent<Collider>();
		// The host's "enter FallTrigger" command sends OnTriggerEnter to CheckFallTextIntro,
		// passing the car's collider.
		GameObject trigger = Obj("FallTrigger");
		trigger.AddComponent<Collider>();
		var fall = trigger.AddComponent<CheckFallTextIntro>();
		fall.bannerToMove = Obj("Banner", null, new Vector3(0.5f, 1.5f, 0)).transform;
		fall.finalBannerPlace = Obj("BannerPlace", null, new Vector3(0.5f, 0.6f, 0)).transform;
	}

	void Garage() {
		WithAudio("Garage").AddComponent<PickObject>().prefabGameManager = gameManager;
		Transform scene = Obj("RotationScene").transform;
		scene.gameObject.AddComponent<SceneRotator>();
		// Unlike the race car, the garage car has no Rigidbody, so the host's speed command finds
		// no body to set here.
		Transform car = Obj("RollingCar1Big", scene).transform;
		Hull("HullPattern").parent = car;
		WheelSet("WheelPattern").parent = car;
		((Transform)Object.Instantiate(hullChoices[0])).name = "HullChoice";
		((Transform)Object.Instantiate(wheelChoices[0])).name = "WheelsChoice";
		// Texts holds the hull stat labels and TextsWheels holds the wheel labels. MassText and
		// PriceText exist under both, so a lookup by name alone cannot tell the two apart.
		Transform texts = Obj("Texts").transform, wheelTexts = Obj("TextsWheels").transform;
		foreach (string name in new[] { "MassText", "PriceText", "AeroText", "ReversibleText" }) Text(name, texts);
		foreach (string name in new[] { "MassText", "PriceText", "FlyingText" }) Text(name, wheelTexts);
		Text("Money", Obj("CurrentInfo").transform);
	}

	void Race(int track) {
		GameObject car = Car();
		car.AddComponent<AudioSource>();
		var settings = car.AddComponent<LevelAndCarSettings>();
		settings.prefabGameManager = gameManager;
		settings.wheelsTarget1 = Pair<WheelsAlignment>(car.transform, "Front");
		settings.wheelsTarget2 = Pair<WheelsAlignment>(car.transform, "Rear");
		settings.progressTextureEmpty = Blank();
		settings.progressTextureFull = Blank();
		settings.accelometrTexture = Blank();
		settings.arrowTexture = Blank();
		car.AddComponent<ReversibleGravity>();
		car.AddComponent<ServerRequest>();

		// TrackAndCamera must run before the Find below because it creates MainTrack; without it,
		// Find returns no object and the .transform access fails.
		GameObject camera = TrackAndCamera(car, settings.wheelsTarget2);
		camera.AddComponent<FollowingCamera>().target = car.transform;
		var show = camera.AddComponent<TrackShowCamera>();
		show.target = GameObject.Find("MainTrack").transform;
		show.carTransform = car.transform;
		Obj("slupy_all", null, new Vector3(0, 10, 0));
		Text("WonText", null, new Vector3(0.5f, 0.5f, 0));
		Text("LoseText", null, new Vector3(0.5f, 0.5f, 0)).guiText.text = "You lose!";
		Text("GoText", null, new Vector3(0.5f, 0.8f, 0)).guiText.text = "GO!";

		var data = Obj("TrackData").AddComponent<TrackData>();
		data.name = trackNames[track];
		// The length grows by 0.5 per track: track 0 gives 1.5, track 4 gives 3.5, and track 8 of
		// level 13 gives 5.5.
		data.lengthTrack = 1.5f + track * 0.5f;
		data.trackIndex = track;
		foreach (string name in new[] { "TrackName", "TrackLength", "TrackBestTime", "TrackYourTime", "TrackInd" }) Text(name, data.transform);
		Obj("TrackBestSpeed", data.transform);

		// Along x, the race places the coin at 50, the crate at 150, the arrow at 300 and the
		// finish at 500. Frames check no collisions, so the host reaches them with commands such
		// as "enter CoinTrigger" or "enter Finish".
		GameObject coin = Obj("Coin", null, new Vector3(50, 0, 0));
		GameObject coinTrigger = Obj("CoinTrigger", coin.transform);
		coinTrigger.AddComponent<Collider>();
		coinTrigger.AddComponent<GetMoneyScript>();
		coinTrigger.AddComponent<AudioSource>();
		var crate = Obj("Crate", null, new Vector3(150, 0, 0)).AddComponent<ReplaceCrates>();
		crate.prefab = crateParts;
		crate.car = car.transform;
		Obj("Arrow", null, new Vector3(300, 5, 0)).AddComponent<ArrowUpScript>();
	}

	void Tutorial() {
		GameObject car = Car();
		car.AddComponent<AudioSource>();
		var tutorial = car.AddComponent<TutorialScript>();
		tutorial.prefabGameManager = gameManager;
		tutorial.wheelsTarget1 = Pair<WheelsAlignment>(car.transform, "Front");
		tutorial.wheelsTarget2 = Pair<WheelsAlignment>(car.transform, "Rear");
		tutorial.tutorialText = Text("TutorialText", null, new Vector3(0.5f, 0.9f, 0));
		tutorial.iphone = Obj("iPhone", null, new Vector3(0, 8, -10)).transform;
		tutorial.fingerTexture = Blank();
		tutorial.arrowTexture = Blank();
		tutorial.progressTextureEmpty = Blank();
		tutorial.progressTextureFull = Blank();
		car.AddComponent<ReversibleGravity>();
		// The tutorial needs no handle to the camera, so the returned camera is dropped. Unlike a
		// race, it gets no FollowingCamera or TrackShowCamera.
		TrackAndCamera(car, tutorial.wheelsTarget2);
	}

	/// <summary>The track that tilting turns around the car, its finish, and the side camera.</summary>
	static GameObject TrackAndCamera(GameObject car, WheelsAlignment rearWheels) {
		GameObject camera = Obj("Main Camera", null, new Vector3(0, 5, -30));
		camera.AddComponent<Camera>();
		camera.AddComponent<SideCameraScript>().target = car.transform;
		var rotate = Obj("MainTrack").AddComponent<RotateWorlds>();
		rotate.target = car.transform;
		rotate.targetWheel = rearWheels;
		GameObject finish = Obj("Finish", null, new Vector3(500, 0, 0));
		finish.AddComponent<Collider>();
		finish.AddComponent<CheckFinishScript>();
		return camera;
	}

	void Records() {
		WithAudio("Records").AddComponent<RecordsScript>().prefabGameManager = gameManager;
		Text("ErrorText", null, new Vector3(0.5f, 0.3f, 0));
	}

	void Won() {
		var path = Obj("Main Camera", null, new Vector3(0, 10, -40)).AddComponent<WonCameraPath>();
		path.destLocation = Obj("CameraDest", null, new Vector3(0, 3, -12)).transform;
		path.prefabGameManager = gameManager;
		// The text holds a newline, which Game.Show prints as \n so the report keeps one line per
		// text.
		Text("CongratsText").guiText.text = "Congratulations!\nYou have finished the career!";
		Car();
	}
}
