/*
 * Runs one attempt on a track: saves the start poses of track and car, loads the bought hull and
 * wheels with their mass, drag and flight allowance from GameManagerScript, then each frame tracks
 * airborne time, elapsed time and speed. The car counts as airborne when both wheel targets report
 * a zero hit normal, and staying airborne for availableEnergy seconds ends the attempt as lost;
 * finished() ends it as won. After the ending delay, a loss restores the saved poses and resets
 * state in place, while a win advances nextTrackId and loads scene 2. canControl tells other
 * components whether input is currently allowed.
 */
using UnityEngine;

public class ProgressScript : MonoBehaviour {
	private bool flying = false;
	private float flyingTime;
	private float flyingStartTime;
	
	public GUISkin infoBoxSkin;
	
	private Transform carStartTransform;
	private Transform trackStartTransform;
	public WheelsAlignment wheelsTarget1;
	public WheelsAlignment wheelsTarget2;
	private ReversibleGravity reversibleGravity;
	
	/// <summary>
	/// Seconds of the current attempt; advances only while the attempt has not ended and has not
	/// been won, and restartLevel sets it back to 0.
	/// </summary>
	private float timeFromTryStart = 0f;
	
	private Rect windowRect = new Rect(20,20,250,50);
	private Vector3 mainTrackPosition = Vector3.zero;
	private Quaternion mainTrackRotation = Quaternion.identity;
	
	private Vector3 mainCarPosition = Vector3.zero;
	private Quaternion mainCarRotation = Quaternion.identity;
	
	private GameObject slupy, finish, wonText, loseText, goText;
	private bool won = false;
	/// <summary>
	/// Set by onStartEnding; while true, energy and time stop updating and waitUntilRestart counts
	/// toward the reset or next scene.
	/// </summary>
	private bool neededRestart;
	
	/// <summary>
	/// Seconds the lose text stays before restartLevel; the won delay below is used instead after a
	/// win.
	/// </summary>
	private float endingTimeShow = 3;
	private float endingTimeWonShow = 15f;
	private float currentSpeed;
	
	private float finishStart;
	
	public Texture2D progressTextureEmpty;
	public Texture2D progressTextureFull;
	
	private bool control = false;
	
	private bool gameStarted = false;
	
	private int maxAchievedSpeed = 0;
	
	private int defaultLabelWidth = 150;
	private int defaultLabelHeight = 30;
	private int defaultMargin = 10;
	
	GameManagerScript gscript;
	
	/// <summary>
	/// Captured at field initialisation so restartLevel can put back the gravity in effect when
	/// this component was created.
	/// </summary>
	private Vector3 defaultGravity = Physics.gravity;
	
	private int fontSize=10;
	
	public Material skyboxMaterial;
	
	public Transform prefabGameManager;
	
	private string[] messages = {
		"Each car in Graviracers\nis a rigidbody and acts physically",
		"It will drive downwards\naccording to the steepness of the road.",
		"So if you want to drive faster...\nJust tilt your device in this way.",
		"The world is rotated and car speeds up!\nThus you can overcome\nall the hills on the track.",
		"But be careful!\nDon't lose ground for too long.\nThis is indicted by your energy bar.",
		"Energy depends on wheels you use.\nHull type indicates driving properties.\nSome hulls have \"reverse gravity\" feature.",
		"It would be very useful on some tracks.\nNow you are ready to drive Graviracer!\nGood luck!",
		""
	};
	/// <summary>
	/// Times in seconds, one per entry in messages at the same index; both arrays hold eight
	/// entries.
	/// </summary>
	private float[] messagesTimes = {
		1f,
		5f,
		9f,
		14f,
		19f,
		26f,
		40f,
		46f
	};
	private int currentMessageIndex;
	private float additionalChangeTime;
	
	public GameObject tutorialText;
	
	private float destRotation;
	
	private bool rotating;
	private float rotationTime;
	private RotateWorlds trackRotate;
	
	private bool gravityChanged;
	
	private int buttonWidth = 10;
	private int buttonHeight = 10;
	
	void Start () {
		if(GameObject.Find("GameManager")==null && prefabGameManager!=null){
			Transform instance = (Transform)Instantiate(prefabGameManager);
			instance.name="GameManager";
		}
		
		reversibleGravity = GetComponent<ReversibleGravity>();
		
		// These start poses are what restartLevel restores after a loss.
		trackStartTransform = GameObject.Find("MainTrack").transform;
		mainTrackPosition = trackStartTransform.position;
		mainTrackRotation = trackStartTransform.rotation;
		trackRotate = trackStartTransform.GetComponent<RotateWorlds>();
		
		carStartTransform = GameObject.Find("RollingCar1Big").transform;
		mainCarPosition = carStartTransform.position;
		mainCarRotation = carStartTransform.rotation;
		
		timeFromTryStart = 0;
		finish = GameObject.Find("Finish");
		wonText = GameObject.Find("WonText");
		wonText.active = false;
		loseText = GameObject.Find("LoseText");
		loseText.active = false;
		goText = GameObject.Find("GoText");
		goText.active = false;
		
		control = true;
		
		currentEnergy = availableEnergy;
		
		// The car's root rigidbody ignores Physics.gravity from here on.
		carStartTransform.root.rigidbody.useGravity = false;
		
		gscript = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		
		// Written before loadCarHullAndWheels copies it into availableEnergy, so attempts in this
		// scene get 5 seconds of flight whatever the wheels stored.
		gscript.flyingTime = 5f;
		
		loadCarHullAndWheels();
		setSkybox();
		
		// Layout scales with the screen: height 720 gives fontSize 22, margin 7 and label height
		// 33; width 1280 gives label width 256 and button width 320.
		fontSize = Screen.height/32;
		defaultMargin = fontSize / 3;
		defaultLabelWidth = Screen.width/5;
		defaultLabelHeight = (int)(fontSize * 1.5f);
		
		tutorialText.guiText.fontSize = (int)(fontSize*1.5f);
		
		buttonWidth = Screen.width/4;
		buttonHeight = defaultLabelHeight;
		gscript.resetGravity();
	}
	
	private void setSkybox(){
		Debug.Log("Setting skybox");
		if(skyboxMaterial!=null){
			Debug.Log("Material not null");
			RenderSettings.skybox = skyboxMaterial;
		}
	}

	void Update () {
		handleTextsAndCar();
		if(gameStarted){
			if(!neededRestart){//if won or lose somewhere midway the track
				// Only both wheels being off the ground counts as flying; one touching wheel
				// counts as grounded.
				if((wheelsTarget1.currentHitNormal==Vector3.zero && wheelsTarget2.currentHitNormal==Vector3.zero)){//not touching the ground
					controlEnergy(true);
				
				}
				else{
					controlEnergy(false);
				}
				if(!won){
					timeFromTryStart+=Time.deltaTime;
				}
			}
			// Remaining flight seconds: availableEnergy 5 after 2 seconds airborne leaves 3.
			currentEnergy = availableEnergy - flyingTime;
			
			// Speed is the velocity magnitude floored to whole units.
			currentSpeed = Mathf.FloorToInt(carStartTransform.root.rigidbody.velocity.magnitude);
			
			if(currentSpeed>maxAchievedSpeed){
				maxAchievedSpeed = Mathf.FloorToInt(currentSpeed);
			}
			
			waitUntilRestart();
		}
	}
	
	public void handleTextsAndCar(){
		
	}
	
	/// <summary>
	/// Rebinds the wheel targets after the wheels object has been replaced, and points the track's
	/// RotateWorlds at the new rear wheels.
	/// </summary>
	public void updateWheelsChanged(Transform wheelsNew){
		Transform wheelsTransform = wheelsNew.Find("Wheels");
		wheelsTarget1 = wheelsTransform.Find("FrontWheels").GetComponent<WheelsAlignment>();
		wheelsTarget2 = wheelsTransform.Find("RearWheels").GetComponent<WheelsAlignment>();
		Debug.Log("Found rear wheels:" + wheelsTarget2);
		RotateWorlds rw = GameObject.Find("MainTrack").GetComponent<RotateWorlds>();
		rw.targetWheel = wheelsTarget2;
		
		reversibleGravity = GetComponent<ReversibleGravity>();
	}
	
	/// <summary>
	/// flyingStartTime is taken on the first airborne frame; airborne from t=10 with
	/// availableEnergy 5 reaches the limit at t=15, clamps flyingTime to 5 and calls onLost. After
	/// that neededRestart stops Update from calling here again.
	/// </summary>
	public void controlEnergy(bool flag){
		if(flag){//flying
			if(!flying){//if previously not flying count new flyingStartTime
				flyingStartTime = Time.time;
				flying=true;
			}
			flyingTime = Time.time - flyingStartTime;
			if(flyingTime >= availableEnergy){
				flyingTime = availableEnergy;
				onLost();
			}
		}
		else{//grounded
			// A single grounded frame resets the airborne time fully.
			flying=false;
			flyingTime = 0f;
		}
	}
	
	private void onLost(){
		loseText.active = true;
		onStartEnding();
	}
	
	/// <summary>
	/// finishStart marks the start of the ending delay measured in waitUntilRestart.
	/// </summary>
	private void onStartEnding(){
		finishStart = Time.time;
		neededRestart = true;
		control = false;
	}
	
	public bool canControl(){
		return control;
	}
	//Now it's not a window...
	void OnGUI(){
	}
	
	void DoControlsWindow (int windowID) {
		GUI.skin.label.fontSize = fontSize;
		GUI.skin.box.fontSize = fontSize;
		GUI.skin.button.fontSize = fontSize;
		// Height for five rows: six margins plus five label heights, so margin 7 and height 33
		// give 207.
		int whole = 6*defaultMargin+5*defaultLabelHeight;
		int h=defaultMargin;
		GUI.Box(new Rect(0,0,defaultLabelWidth+2*defaultMargin,whole),gscript.nick);
		GUI.Label(new Rect(defaultMargin,h,defaultLabelWidth,defaultLabelHeight),"Energy");
		
		h = h+defaultMargin+defaultLabelHeight;
		renderEnergy(new Rect(defaultMargin,h,defaultLabelWidth,defaultLabelHeight));
		h = h+defaultMargin+defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin,h,defaultLabelWidth,defaultLabelHeight),"Time "+formatedTimeString(timeFromTryStart));
		
		
		h = h+defaultMargin+defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin,h,defaultLabelWidth,defaultLabelHeight),"Speed "+currentSpeed+" mph");
		
		h = h+defaultMargin+defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin,h,defaultLabelWidth,defaultLabelHeight),"Money "+gscript.availableMoney+"$");
		
		if(currentMessageIndex==6){
			if(GUI.Button(new Rect(Screen.width/2-buttonWidth/2,defaultMargin,buttonWidth,buttonHeight),"Reverse gravity")){
			}	
		}
	}
	
	
	/// <summary>
	/// Drops the money earned this attempt through the manager, puts car and track back at their
	/// saved poses, and zeroes both velocities so the car does not keep its momentum.
	/// </summary>
	private void restartLevel(){
		gscript.cancelCurrentLevelMoney();
		carStartTransform.position = mainCarPosition;
		carStartTransform.rotation = mainCarRotation;
		trackStartTransform.position = mainTrackPosition;
		trackStartTransform.rotation = mainTrackRotation;
		carStartTransform.root.rigidbody.velocity = Vector3.zero;
		carStartTransform.root.rigidbody.angularVelocity = Vector3.zero;
		flying = false;
		flyingTime = 0;
		Physics.gravity = defaultGravity;
		timeFromTryStart = 0;
		loseText.active = false;
		neededRestart = false;
		
		won = false;
		control = true;
	}
	
	/// <summary>
	/// Formats seconds as mm:ss:mmm; 75.5 gives min 1, sek 15 and mili 500, so "01:15:500". Minutes
	/// of 100 or more are not cut to two digits.
	/// </summary>
	private string formatedTimeString(float input){
		int min = Mathf.FloorToInt(input/60);
		int sek = Mathf.FloorToInt(input - min*60);
		
		int mili = Mathf.FloorToInt((input - Mathf.FloorToInt(input))*1000);
		
		string str = min<10?"0"+min.ToString():min.ToString();
		str=str+(":")+(sek<10?"0"+sek.ToString():sek.ToString());
		str += ":";
		if(mili<10){
			str += "00"+mili.ToString();
		}
		else if(mili<100){
			str += "0"+mili.ToString();
		}
		else{
			str += mili.ToString();
		}
		return str;
	}
	
	/// <summary>
	/// Default only; loadCarHullAndWheels overwrites it from the manager during Start.
	/// </summary>
	private float availableEnergy = 3f;//sekund now
	private float currentEnergy = 100f;
	
	private void waitUntilRestart(){
		if(neededRestart){
			// The delay is 15 seconds after a win and 3 after a loss.
			if(Time.time-finishStart>(won?endingTimeWonShow:endingTimeShow)){
				if(won){//Proper call for next level!
					int thisLevelID = Application.loadedLevel;
					// Unless this is the last scene in the build, nextTrackId is advanced; on the
					// last scene it goes back to 1. Both paths load scene 2.
					if(thisLevelID<Application.levelCount-1){
						gscript.nextTrackId++;
						Application.LoadLevel(2);
					}
					else{
						gscript.nextTrackId=1;
						Application.LoadLevel(2);
					}
				}
				else{
					restartLevel();
				}
			}
		}
	}
	
	private void renderEnergy(Rect fullRect){
		// Fraction of energy left; 3 of 5 gives 0.6, so the full texture covers the left 60
		// percent because its group clips the texture drawn at full width.
		float perc = currentEnergy/availableEnergy;
		Rect progressRect = new Rect(fullRect.x,fullRect.y,fullRect.width*perc,fullRect.height);
		
		GUI.BeginGroup(fullRect, progressTextureEmpty);
		Rect srcTexRect = new Rect(0, 0, fullRect.width,fullRect.height);
		GUI.DrawTexture(srcTexRect, progressTextureEmpty);
		GUI.EndGroup();
		
		GUI.BeginGroup(progressRect, progressTextureFull);
		GUI.DrawTexture(srcTexRect, progressTextureFull);
		GUI.EndGroup();
	}
	
	public void finished(){
		// A win counts only once, and never after the attempt was already lost.
		if(!won && !neededRestart){
			won = true;
			wonText.active = true;
			onStartEnding();
		}
	}
	
	private void loadCarHullAndWheels(){
		GameObject hullPattern = GameObject.Find("/RollingCar1Big/HullPattern");
		ReplaceCar hullLoader = hullPattern.GetComponent<ReplaceCar>();
		Debug.Log("Replacing hull with index: "+gscript.currentHullId);
		hullLoader.replaceWithIndex(gscript.currentHullId);
		
		GameObject wheelPattern = GameObject.Find("/RollingCar1Big/WheelPattern");
		ReplaceWheels wheelLoader = wheelPattern.GetComponent<ReplaceWheels>();
		Debug.Log("Replacing wheels with index: "+gscript.currentWheelsId);
		wheelLoader.replaceWithIndex(gscript.currentWheelsId);
		
		
		
		// Total mass is the sum of the bought wheels' and hull's masses.
		carStartTransform.root.rigidbody.mass = gscript.currentWheelsMass + gscript.currentHullMass;
		carStartTransform.root.rigidbody.drag = gscript.currentDrag;
		availableEnergy = gscript.flyingTime;
	}
}
