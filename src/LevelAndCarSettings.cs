/*
 * Runs one try on a level, from the opening track tour to a win or a loss and the restart. Start
 * finds the track, the car, the pillar group and the text objects by name, and saves their
 * starting poses. It loads the chosen hull and wheels from the shared game manager, then hands the
 * view to the track-show camera with the car's gravity off. Each frame, Update waits for the
 * camera intro to end, then turns airborne time into spent energy and tracks elapsed time and
 * speed, which OnGUI draws as a HUD. A loss or a call to finished sets neededRestart, and
 * waitUntilRestart then either restores the saved poses or loads another scene.
 */
using UnityEngine;

public class LevelAndCarSettings : MonoBehaviour {
	
	/// <summary>
	/// An airborne stretch is tracked here: flying marks one in progress, flyingStartTime is when
	/// it began, and flyingTime is its length in seconds, capped at availableEnergy.
	/// </summary>
	private bool flying = false;
	private float flyingTime = 0.0f;
	private float flyingStartTime;
	public GUISkin infoBoxSkin;
	public GUISkin skin2;
	
	/// <summary>
	/// Seconds of airborne time allowed per try; loadCarHullAndWheels replaces it with the game
	/// manager's value during Start.
	/// </summary>
	float availableEnergy = 3.0f;
	Transform carStartTransform;
	Transform trackStartTransform;
	/// <summary>
	/// Update polls both wheel sets, and the car counts as airborne only when both report a zero
	/// hit normal; updateWheelsChanged rebinds them.
	/// </summary>
	public WheelsAlignment wheelsTarget1;
	public WheelsAlignment wheelsTarget2;
	ReversibleGravity reversibleGravity;
	FollowingCamera followingCamera;
	TrackShowCamera trackShowCamera;
	SideCameraScript sideCamera;
	RotateWorlds rwscript;
	private float timeFromTryStart = 0.0f;
	private GameObject slupy;
	private GameObject finish;
	private GameObject wonText;
	private GameObject loseText;
	private GameObject goText;
	private bool won = false;
	/// <summary>
	/// Set by onStartEnding after a win or loss; while true, Update stops charging energy and
	/// advancing the timer, and waitUntilRestart acts.
	/// </summary>
	private bool neededRestart = false;
	private float currentSpeed = 0;
	
	private float currentEnergy = 100.0f;
	Rect windowRect = new Rect(20, 20, 250, 50);
	Vector3 mainTrackPosition = Vector3.zero;
	Quaternion mainTrackRotation = Quaternion.identity;
	Vector3 mainCarPosition = Vector3.zero;
	Quaternion mainCarRotation = Quaternion.identity;
	Vector3 slupyPosition = Vector3.zero;
	Vector3 slupyUp = Vector3.up;
	Quaternion slupyRotation = Quaternion.identity;
	
	/// <summary>
	/// Time the ending began; waitUntilRestart compares it with endingTimeShow after a loss or
	/// endingTimeWonShow after a win.
	/// </summary>
	float finishStart = 0;
	public Texture2D progressTextureEmpty;
	public Texture2D progressTextureFull;
	private float endingTimeShow = 3.0f;
	private float endingTimeWonShow = 10.0f;
	
	public Texture2D accelometrTexture;
	
	/// <summary>
	/// Read by other scripts through canControl; false during the intro and after a try ends.
	/// </summary>
	bool control;
	private bool gameStarted;
	private int maxAchievedSpeed;
	
	int defaultLabelWidth = 150;
	int defaultLabelHeight = 30;
	int defaultMargin = 10;
	
	public Material skyboxMaterial;
	
	float goTextEscapingSpeed = 0.5f;
	float defaultGoTextYPos = 0.8f;
	
	/// <summary>
	/// The pillar group is lifted to this height at Start and eased back to rememberedSlupyAllYPos
	/// once the following camera is current.
	/// </summary>
	float defaultSlupyAllYPos = 2000.0f;
	float rememberedSlupyAllYPos = 2000.0f;
	
	GameManagerScript gscript;
	
	Vector3 defaultGravity = Physics.gravity;
	public Transform prefabGameManager;
	
	// Use this for initialization
	void Awake () {
		// Awake runs before every Start, so the manager created here is the one Start finds by the
		// name "GameManager".
		if (GameObject.Find("GameManager")==null && prefabGameManager!=null) {
			Transform t = (Transform)Object.Instantiate(prefabGameManager);
			t.name = "GameManager";
		}
	}	
	
	void Start () {
		reversibleGravity = GetComponent<ReversibleGravity>();
		rwscript = GameObject.Find("MainTrack").GetComponent<RotateWorlds>();
		followingCamera = GameObject.Find("Main Camera").GetComponent<FollowingCamera>();
		trackShowCamera = GameObject.Find("Main Camera").GetComponent<TrackShowCamera>();
		sideCamera = GameObject.Find("Main Camera").GetComponent<SideCameraScript>();
		trackStartTransform = GameObject.Find("MainTrack").transform;
		//save initial position of tracks
		mainTrackPosition = trackStartTransform.position;
		mainTrackRotation = trackStartTransform.rotation;
		
		carStartTransform = GameObject.Find("RollingCar1Big").transform;
		//save initial position of transforms
		mainCarPosition = carStartTransform.position;
		mainCarRotation = carStartTransform.rotation;
		
		slupy = GameObject.Find("slupy_all");
		slupyPosition = slupy.transform.position;
		slupyUp = slupy.transform.up;
		slupyRotation = slupy.transform.rotation;
		timeFromTryStart = 0.0f;
		finish = GameObject.Find("Finish");
		wonText = GameObject.Find("WonText");
		wonText.active = false;
		loseText = GameObject.Find("LoseText");
		loseText.active = false;
		goText = GameObject.Find("GoText");
		goText.active = false;
		control = false;
		//delegate control to followingCamera, disable moving on start
		
		currentEnergy = availableEnergy;
		
		if (followingCamera!=null && trackShowCamera!=null) {
			followingCamera.isCurrent = false;
			trackShowCamera.isCurrent = true;
		}
		// With gravity off, the car stays put during the track tour; handleCameraChanges turns it
		// back on when the tour ends.
		carStartTransform.root.rigidbody.useGravity = false;
		
		// The real height is saved before the group is lifted, so handleCameraChanges knows where
		// to bring it back.
		rememberedSlupyAllYPos = slupy.transform.position.y;
		slupy.transform.position = new Vector3(slupy.transform.position.x, defaultSlupyAllYPos, slupy.transform.position.z);
		
		gscript = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		
		// Must follow the gscript lookup and carStartTransform, since it reads the manager's
		// selections and sets the car's rigidbody.
		loadCarHullAndWheels();
		
		setSkybox();
		
		gscript.resetGravity();
		
		//resize labels and texture accordingly to the screen size
		int fontSize = Screen.height/32;
		// Sizes scale with the screen. For example, a height of 640 gives fontSize 20 and a
		// margin of 6.
		defaultMargin = fontSize/3;
		
		// Label width is 3/11 of the screen width, capped at 200; a 480-wide screen gives 1440/11
		// = 130.
		defaultLabelWidth = Mathf.Min(Screen.width*3/11, 200);
		defaultLabelHeight = 20;
		
		Debug.Log("Screen width: " + Screen.width);
		
		// The dial width is the smaller of a sixth of the screen and the texture width, and its
		// height keeps the texture's aspect. A 480-wide screen with a 256x128 texture gives 80 by
		// 40, centred half a width plus half a margin from the right edge.
		arrowWidth = Mathf.Min(Screen.width/6, accelometrTexture.width);
		float aspect = (float)accelometrTexture.height/(float)accelometrTexture.width;
		arrowHeight = (int)(arrowWidth*aspect);
		rotationDetectorLocation = new Vector2(Screen.width - arrowWidth/2.0f - defaultMargin/2.0f, arrowHeight);
		
		arrowUpWidth = Mathf.Min(Screen.width/10, 64);
		arrowUpHeight = (int)((float)arrowTexture.height/(float)arrowTexture.width*arrowUpWidth);
		
		gscript.resetGravity();
		
		if (gscript.shouldMusicPlay()) {
			audio.Play();
		}
	}
	public float currentAccel = 0.0f;
	float arrowWidth;
	float arrowHeight;
	public Texture arrowTexture;
	
	int arrowUpWidth;
	int arrowUpHeight;
	
	Vector2 rotationDetectorLocation = Vector2.zero;
	void Update(){
		checkBack();
		
		handleCameraChanges();
		if (gameStarted) {
			handleGoText();
			if (!neededRestart) {
				// Energy drains only while neither wheel set touches anything.
				if (wheelsTarget1.currentHitNormal == Vector3.zero && wheelsTarget2.currentHitNormal == Vector3.zero) {
					controlEnergy(true);
				} else {
					controlEnergy(false);
				}
				// The clock freezes once won, so the shown time matches the one recorded in
				// finished.
				if (!won)
					timeFromTryStart += Time.deltaTime;
			}
			
			// This runs even after a loss, so the bar shows empty: flyingTime was capped at
			// availableEnergy.
			currentEnergy = availableEnergy - flyingTime;
			// Speed is floored to whole units for display; its running maximum feeds getMoneyBonus
			// and postResult.
			currentSpeed = Mathf.FloorToInt(carStartTransform.root.rigidbody.velocity.magnitude);
			if (currentSpeed > maxAchievedSpeed) {
				maxAchievedSpeed = Mathf.FloorToInt(currentSpeed);
			}
			waitUntilRestart();
		}
	}	
	void checkBack() {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			handleBack();	
		}
	}
	void handleCameraChanges() {	
		if (trackShowCamera == null || followingCamera == null)
			return;
		//if track show ended then enable user's control and start the game
		if (trackShowCamera!=null && trackShowCamera.finishedWork) {
			trackShowCamera.isCurrent = false;
			sideCamera.isCurrent = true;
			trackShowCamera.finishedWork = false;
			carStartTransform.root.rigidbody.useGravity = true;
	    	goText.active = true;
			control = true;
			rwscript.setDefaultRotation();
			
			hideTrackData();
		}
		//if following camera is current then lerp slupy to it's initial height
		if (followingCamera.isCurrent) {
			// Using Time.deltaTime as the lerp factor covers about that fraction of the remaining
			// gap each frame, giving an exponential ease. At 60 fps, a fall from 2000 toward 0
			// reaches about 1966.7 on the first frame.
			float lrp = Mathf.Lerp(slupy.transform.position.y, rememberedSlupyAllYPos, 1 * Time.deltaTime);
			slupy.transform.position = new Vector3(slupy.transform.position.x, lrp, slupy.transform.position.z);
		}
		// gameStarted is set only here and never cleared, so HUD updates begin once either camera
		// finishes its approach.
		if (followingCamera.finishedApproximation || sideCamera.finishedApproximation) {
			gameStarted = true;		
		}
	}
	void hideTrackData() {
		// Hides the track information labels shown during the tour.
		Transform t = GameObject.Find("/TrackData/TrackName").transform;
		if (t!=null)
			t.active = false;
		t = GameObject.Find("/TrackData/TrackLength").transform;
		if (t!=null)
			t.active = false;
		t = GameObject.Find("/TrackData/TrackBestTime").transform;
		if (t!=null)
			t.active = false;
		t = GameObject.Find("/TrackData/TrackBestSpeed").transform;
		if (t!=null)
			t.active = false;
		t = GameObject.Find("/TrackData/TrackInd").transform;
		if (t!=null)
			t.active = false;
	}
	
	void handleGoText() {
		// The Go text rises goTextEscapingSpeed units per second. From defaultGoTextYPos 0.8, it
		// passes 1.5 after about 1.4 s and is then hidden.
		if (goText.transform.position.y > 1.5f) {
			goText.active = false;
		}
		else {
			goText.transform.position = new Vector3(goText.transform.position.x, 
													goText.transform.position.y + Time.deltaTime * goTextEscapingSpeed, 
													goText.transform.position.z);
		}
	}
	
	/// <summary>
	/// Rebinds the wheel references after the wheels are swapped. The new transform needs a
	/// "Wheels" child holding "FrontWheels" and "RearWheels", and the rear set becomes the target
	/// of both the world rotation and the following camera.
	/// </summary>
	public void updateWheelsChanged(Transform wheelsNew) {
		Transform wheelsTransform = wheelsNew.Find("Wheels");
		wheelsTarget1 = wheelsTransform.Find("FrontWheels").GetComponent<WheelsAlignment>();
		wheelsTarget2 = wheelsTransform.Find("RearWheels").GetComponent<WheelsAlignment>();
		Debug.Log("Found rear wheels:" + wheelsTarget2);
		rwscript.targetWheel = wheelsTarget2;
		
		followingCamera = GameObject.Find("Main Camera").GetComponent<FollowingCamera>();
		followingCamera.targetWheel = wheelsTarget2;
		reversibleGravity = GetComponent<ReversibleGravity>();
	}
	
	
	/// <summary>
	/// Update calls this every frame with true while airborne. The first airborne frame stamps the
	/// start, and later frames measure from it. Any ground contact resets flyingTime to zero, so
	/// energy refills fully at once. With 3 s available and takeoff at 10.0 s, reaching 13.0 s caps
	/// flyingTime at 3 and triggers onLost.
	/// </summary>
	public void controlEnergy(bool flag)
	{
		if (flag)
		{
			if (!flying)
			{
				flyingStartTime = Time.time;
				flying = true;
			}
			
			flyingTime = Time.time - flyingStartTime;
			
			if (flyingTime >= availableEnergy)
			{
				flyingTime = availableEnergy;
				//energy is over and car is flying, stop the game and render "You lose"
				onLost();
			}
			
		}
		else
		{
			flying = false;
			flyingTime = 0.0f;
		}
	}
	
	void onLost() {
		loseText.active = true;
		//stop the game and wait before restart
		onStartEnding();
	}
	/// <summary>
	/// Win and loss share this: it stamps the ending time, blocks further energy and timer updates,
	/// and removes control.
	/// </summary>
	void onStartEnding() {
		finishStart = Time.time;
		neededRestart = true;
		control = false;
	}
	
	public bool canControl() {
		return control;
	}
	
	private bool loading = false;
	
	void OnGUI()
	{
		// Callers set loading just before Application.LoadLevel, so any frames left before the
		// scene changes show the loading label instead of the HUD.
		if(!loading) {
			DoControlsWindow(0);
		} else {
			GUI.skin = infoBoxSkin;				
			renderLoadingLabel();
		}
	}
	void renderLoadingLabel() {
		int ltwidth = defaultLabelWidth;
		int ltheight = defaultLabelHeight;
		
		int dfltmargin = defaultMargin*2;
		// The box is the label's rectangle grown by defaultMargin on every side.
		GUI.Box(new Rect(Screen.width/2 - ltwidth/2 - defaultMargin, Screen.height/2 - defaultMargin - ltheight/2, ltwidth + dfltmargin, ltheight + dfltmargin), string.Empty);				
		GUI.Label(new Rect(Screen.width/2 - ltwidth/2, Screen.height/2 - ltheight/2, ltwidth, ltheight), "Loading...");
	}
	void DoControlsWindow(int windowID)
	{
		// Fits five rows, each advancing the row height plus a margin, plus one leading margin.
		int boxHeight = defaultMargin*6 + defaultLabelHeight*5;
		int y = defaultMargin;
		
		GUI.skin = skin2;
		GUI.Box(new Rect(0, 0, defaultLabelWidth + defaultMargin*2, boxHeight),  gscript.nick);
		
		GUI.Label(new Rect(defaultMargin, y, defaultLabelWidth, defaultLabelHeight), "Energy");y+= defaultMargin + defaultLabelHeight;
		renderEnergy(new Rect(defaultMargin, y, defaultLabelWidth, defaultLabelHeight));y+= defaultMargin + defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin, y, defaultLabelWidth, defaultLabelHeight), "Time " + formatedTimeString(timeFromTryStart));y+= defaultMargin + defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin, y, defaultLabelWidth, defaultLabelHeight), "Speed " + currentSpeed + " mph");y+= defaultMargin + defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin, y, defaultLabelWidth, defaultLabelHeight), "Money " + gscript.availableMoney + "$");
		
		drawRotationValue(rotationDetectorLocation, accelometrTexture);
		if (gscript.hasReverseGravity)
		{
			GUI.DrawTexture(new Rect(Screen.width - arrowUpWidth, Screen.height/2 - arrowUpHeight/2, arrowUpWidth, arrowUpHeight), arrowTexture);						
		}
		
		GUI.skin = infoBoxSkin;
		if (GUI.Button(new Rect(Screen.width - defaultLabelWidth/2, Screen.height - defaultLabelHeight, defaultLabelWidth/2, defaultLabelHeight), "Back"))
		{
			handleBack();
		}
		
		// isPlaying is read before the click, so the button text and the action agree in the same
		// frame; the choice is stored in the game manager.
		bool isPlaying = audio.isPlaying;
		if (GUI.Button(new Rect(0, Screen.height - defaultLabelHeight, defaultLabelWidth, defaultLabelHeight), isPlaying?"Music off":"Music on"))
		{
			if (isPlaying) {
				audio.Stop();
				gscript.setPlaying(false);
			}
			else {
				audio.Play();
				gscript.setPlaying(true);
			}
		}
	}
	void handleBack() {	
		// Game type 1 is the career mode set by the menu; it returns to scene 2, and every other
		// type returns to scene 1.
		if (gscript.currentGameType == 1) {
			loading = true;
			Application.LoadLevel(2);
		} else {
			loading = true;
			Application.LoadLevel(1);
		}
	}
	void drawRotationValue(Vector2 centerPoint, Texture texture) {
	    // Maps accelerometer Y to degrees: 0 gives 180, 1 gives 90 and -1 gives 270. The opposite
	    // rotation afterwards keeps later GUI drawing upright.
	    float currDegs = 180.0f - rwscript.currentAccelerometrY * 90.0f;
		
		GUIUtility.RotateAroundPivot(currDegs, centerPoint);
    	
    	GUI.DrawTexture(new Rect(centerPoint.x - arrowWidth/2, 
							   	 centerPoint.y - arrowHeight/2, 
							   	 arrowWidth, 
							     arrowHeight), 
						texture);
	    GUIUtility.RotateAroundPivot(-currDegs, centerPoint);
	}
	
	/// <summary>
	/// Restores the saved poses, zeroes both velocities, resets gravity, cameras, pillars, timers
	/// and flags, and gives control back at once without replaying the track tour.
	/// </summary>
	void restartLevel() {
		gscript.cancelCurrentLevelMoney();
		
		carStartTransform.position = mainCarPosition; 
		carStartTransform.rotation = mainCarRotation;
		
		trackStartTransform.position = mainTrackPosition;
		trackStartTransform.rotation = mainTrackRotation;
		
		carStartTransform.root.rigidbody.velocity = Vector3.zero;
		carStartTransform.root.rigidbody.angularVelocity = Vector3.zero;
		
		flying = false;
		flyingTime = 0.0f;
		
		gscript.resetGravity();
		
		followingCamera.resetCamera();
		sideCamera.resetCamera();
		
		slupy.transform.up = slupyUp;
		slupy.transform.position = slupyPosition;
		slupy.transform.rotation = slupyRotation;
		
		timeFromTryStart = 0.0f;
		maxAchievedSpeed = 0;
		wonText.active = false;
		loseText.active = false;
		neededRestart = false;
		won = false;
		control = true;
		
		goText.transform.position = new Vector3(goText.transform.position.x, defaultGoTextYPos, goText.transform.position.z);
		goText.active = true;
		rwscript.setDefaultRotation();
	}
	
	/// <summary>
	/// Formats seconds as mm:ss:mmm. For example, 75.25 gives minutes 1, secs 15 and mils 250, so
	/// "01:15:250". Minutes at 100 or more simply print wider.
	/// </summary>
	string formatedTimeString(float input) {
		int minutes = Mathf.FloorToInt(input/60.0f);
		int secs = Mathf.FloorToInt(input-minutes*60.0f);
		int mils = Mathf.FloorToInt((input-Mathf.FloorToInt(input))*1000.0f);
		
		string res = minutes<10?
							 "0"+minutes.ToString() : minutes.ToString();
		res+= ":";
		res+= secs<10?
							 "0"+secs.ToString() : secs.ToString();
		res+=":";
		if (mils<10) res+="00" + mils.ToString();
		else if (mils <100) res+="0" + mils.ToString();
		else res+=mils.ToString();
		return res;
	}
	
	void waitUntilRestart() {
		if (neededRestart) {
			
			// A touch or the Jump button skips the remaining wait.
			bool gotMouseDown = Input.touchCount > 0 || Input.GetButtonDown("Jump");
			
			// The wait is 10 s after a win and 3 s after a loss, measured from finishStart.
			if (Time.time - finishStart > (won?endingTimeWonShow:endingTimeShow) || gotMouseDown) {
				neededRestart = false;
				gscript.resetGravity();
				if (won) {
					if (gscript.currentGameType == 1) {
						int lev = Application.loadedLevel;
						// While the loaded scene index is below totalTracksNumber + 2, a career
						// win bumps nextTrackId, saves state and reloads scene 2. Otherwise it
						// resets nextTrackId and loads scene 14.
						if (lev<gscript.totalTracksNumber + 2) {
							loading = true;
							gscript.nextTrackId = gscript.nextTrackId + 1;
							if (gscript.currentGameType == 1) {
								gscript.persistCurrentState();
							}
							Application.LoadLevel(2);
						}
						else {
							loading = true;
							gscript.nextTrackId = 0;
							Application.LoadLevel(14);
						}
					}
					else if (gscript.currentGameType == 2) {
						loading = true;
						Application.LoadLevel(1);
					}
				} else {
					// A loss restarts the same level in place.
					restartLevel();
				}				
			} 
		}
	}
	
	void renderEnergy(Rect fullRect) {
		// The filled group is clipped to coeff of the width, while the texture inside is drawn at
		// full size, so it is cut off rather than squashed. For example, 1.5 of 3 seconds left
		// shows half the bar.
		float coeff = currentEnergy/availableEnergy;

    	Rect partlyFilled = new Rect(fullRect.x,fullRect.y, fullRect.width*coeff, fullRect.height);
		
		GUI.BeginGroup(fullRect, progressTextureEmpty);		
		Rect localDraw = new Rect(0, 0, fullRect.width, fullRect.height);		
		GUI.DrawTexture(localDraw, progressTextureEmpty);		
		GUI.EndGroup();
		
		GUI.BeginGroup(partlyFilled, progressTextureFull); 
		GUI.DrawTexture(localDraw, progressTextureFull);
    	GUI.EndGroup();
	}
	
	public void finished() {
		// The guard makes a win count once per try and ignores the finish after a loss has already
		// started the ending.
		if (!won && !neededRestart) {
			won = true;
			TrackData tdata = GameObject.Find("/TrackData").GetComponent<TrackData>();
			string addInfo = string.Empty;
			if (gscript.currentGameType == 1) {
				addInfo = (tdata.trackIndex+1) + "/" +gscript.totalTracksNumber + "\n\n";
			}
			wonText.guiText.text = addInfo + "Level Completed!\n\nTime: " + formatedTimeString(timeFromTryStart);
			
			float moneyBonus = getMoneyBonus(tdata);
			
			wonText.guiText.text+="\n\nTrack world record: " + formatedTimeString(tdata.besttime);
			
			gscript.availableMoney += moneyBonus;
			gscript.confirmMoney();
			
			writeRecord(timeFromTryStart, tdata.trackIndex);
			
			wonText.guiText.text+="\n\nMoney bonus: +" + moneyBonus + "$";
			wonText.active = true;
			//post info to server
			postResult(timeFromTryStart, maxAchievedSpeed, tdata.trackIndex);
			
			onStartEnding();
		}
	}
	
	void writeRecord(float time, int trackId) {
		float record = gscript.getStoredRecord(trackId);
		// A stored record of zero is treated as no record yet, so the first finish always saves.
		if (time<record || record==0.0f) {
			gscript.setStoredRecord(time, trackId);
		}
	}
	
	/// <summary>
	/// The time part is 200 × (2 − time/best), floored at 0; the speed part is 50 × max speed/top
	/// speed, with no cap. With best 40, time 30, max 60 and top 80: 250 + 37.5 = 287.5, returned
	/// as 287.
	/// </summary>
	float getMoneyBonus(TrackData tdata) {
		float speedAppr = tdata.topspeed;
		float timeAppr = tdata.besttime;
		
		float currAch = timeFromTryStart/timeAppr;
		float res = 2.0f - currAch;
		if (res < 0) {
			res = 0;
		}
		res*= 200.0f;
		
		currAch = ((float)maxAchievedSpeed)/speedAppr;
		res += currAch*50.0f;
		
		//round
		return Mathf.FloorToInt(res);
	}

	/// <summary>
	/// Swaps in the hull and wheels chosen in the game manager, then sets the car's mass to their
	/// combined mass and takes its drag and energy budget from the manager.
	/// </summary>
	void loadCarHullAndWheels() {
		GameObject hullPattern = GameObject.Find("/RollingCar1Big/HullPattern");
		ReplaceCar hullLoader = hullPattern.GetComponent<ReplaceCar>();
		Debug.Log("Replacing hull with index: " + gscript.currentHullId);
		hullLoader.replaceWithIndex(gscript.currentHullId);
		
		GameObject wheelPattern = GameObject.Find("/RollingCar1Big/WheelPattern");
		ReplaceWheels wheelLoader = wheelPattern.GetComponent<ReplaceWheels>();
		Debug.Log("Replacing wheels with index: " + gscript.currentWheelsId);
		wheelLoader.replaceWithIndex(gscript.currentWheelsId);
		
		carStartTransform.root.rigidbody.mass = gscript.currentWheelsMass + gscript.currentHullMass;
		carStartTransform.root.rigidbody.drag = gscript.currentDrag;
		
		//load flying time from game manager
		availableEnergy = gscript.flyingTime;		
		//full energy
		currentEnergy = availableEnergy;
	}
	
	void postResult(float ttime, int topspeed, int trId) {
		Debug.Log("Sending request to add result");
		//send request to server - add result
		ServerRequest servReq = GetComponent<ServerRequest>();
		// The request runs as a coroutine on this object and needs a ServerRequest component on
		// the same GameObject.
		StartCoroutine(servReq.performAdd(gscript.nick, ttime, topspeed, trId));
	}
	
	void setSkybox() {
		Debug.Log("Setting skybox");
		// With no material assigned, the scene keeps its own skybox.
		if (skyboxMaterial != null) {
			Debug.Log("Material not null");
			RenderSettings.skybox = skyboxMaterial;
		}
	}
}
