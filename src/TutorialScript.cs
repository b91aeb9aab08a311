/*
 * Runs a timed tutorial scene in which Update steps through a fixed list of messages, keyed to
 * seconds since level load. Each message count triggers a staged action: turning on the car's
 * gravity, tilting an on-screen phone model while the track turns around the car, showing a swipe
 * hint, and reversing gravity. Alongside the script it tracks air time as an energy budget, plus
 * elapsed time and speed, and OnGUI draws them in a HUD. Start must run first, because it caches
 * the car and track start poses, applies GameManager values and sizes GUI elements from the
 * screen. Reaching the last message, pressing Back or pressing Escape loads level 1, after which
 * only a loading label is drawn.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour {

 	private bool flying;
	/// <summary>
	/// Seconds of the current stretch without wheel contact, capped at availableEnergy by
	/// controlEnergy.
	/// </summary>
	private float flyingTime = 0.0f;
	private float flyingStartTime;
	public GUISkin infoBoxSkin;
	public GUISkin skin2;
	private Transform carStartTransform;
	private Transform trackStartTransform;
	private Rect windowRect = new Rect(20, 20, 250, 50);
	/// <summary>
	/// Air-time budget in seconds; loadCarHullAndWheels replaces this default with the
	/// GameManager's flyingTime.
	/// </summary>
	private float availableEnergy = 3.0f;

	/// <summary>
	/// Recomputed each Update as availableEnergy minus flyingTime; renderEnergy divides it by
	/// availableEnergy to get the bar fill.
	/// </summary>
	private float currentEnergy = 100.0f;
	

	public WheelsAlignment wheelsTarget1;
	public WheelsAlignment wheelsTarget2;
	private ReversibleGravity reversibleGravity;

	private float timeFromTryStart;
	private GameObject slupy;
	private GameObject finish;
	
	private bool won;
	/// <summary>
	/// Set by onStartEnding; while true, Update stops counting energy and time, and
	/// waitUntilRestart acts after the ending delay.
	/// </summary>
	private bool neededRestart;
	
	/// <summary>
	/// Start poses recorded in Start so that restartLevel can put the track and car back.
	/// </summary>
	private Vector3 mainTrackPosition = Vector3.zero;
	private Quaternion mainTrackRotation = Quaternion.identity;
	
	private Vector3 mainCarPosition = Vector3.zero;
	private Quaternion mainCarRotation = Quaternion.identity;
	
	private float currentSpeed;
	
	/// <summary>
	/// Seconds after finishStart before a lost try restarts, or before a won try moves on.
	/// </summary>
	private float endingTimeShow = 3.0f;
	private float endingTimeWonShow = 15.0f;
	
	private float finishStart;
	
	public Texture2D progressTextureEmpty;
	public Texture2D progressTextureFull;
	
	private bool control;
	
	private int defaultLabelWidth = 150;
	private int defaultLabelHeight = 30;
	private int defaultMargin = 10;
	
	/// <summary>
	/// restartLevel writes this value back to Physics.gravity.
	/// </summary>
	private Vector3 defaultGravity = Physics.gravity;
	
	private int fontSize = 10;
	
	private bool gameStarted;
	

	private int maxAchievedSpeed;
	
	private GameManagerScript gscript;

	public Material skyboxMaterial;
	
	private Vector2 fingerStart = Vector2.zero;
	private Vector2 fingerEnd = Vector2.zero;
	
	public Transform prefabGameManager;
	
	public Texture fingerTexture;
	public Texture arrowTexture;
	
	private int arrowUpWidth;
	private int arrowUpHeight;
	
	private float fingerTime = 0.0f;
	
	private int fingerWidth;
	private int fingerHeight;
	

	/// <summary>
	/// Set just before a level load so that OnGUI draws only the loading label until the new scene
	/// replaces this one.
	/// </summary>
	private bool loading;
	
	/// <summary>
	/// Index of the next message to show; once it equals messages.Length, the scene is left.
	/// </summary>
	private int currentMessageIndex = 0;
	
	private string[] messages = new string[]{"Each car in Graviracers\nis a rigidbody and acts physically", "It will drive downwards\naccording to the steepness of the road.", 
		"So if you want to drive faster...\nJust tilt your device in this way.", "The world is rotated and car speeds up!\n",
		"Don't lose ground for too long.\nThis is indicted by your energy bar.",
		"Energy and other features\ndepend on your car upgrades.",
		"On some tracks you will take advantage of\n\"reverse gravity\" feature.", 
		"If you see yellow arrow on the right,\nyou can just swipe up on it.", "Gravity is changed\nand you can continue the race",
		"Now you are ready to master\nthe Graviracers! Good luck!", ""};
	
	/// <summary>
	/// Seconds since level load at which the message with the same index appears; handleTextsAndCar
	/// reads both arrays with one counter, so they must keep the same length and ascending order.
	/// </summary>
	private float[] messagesTimes = new float[]{1.0f, 5.0f, 9.0f, 14.0f, 19.0f, 26.0f, 30.0f, 35.0f, 42.0f, 48.0f, 54.0f};
	public GameObject tutorialText;
	/// <summary>
	/// Seconds since the last message change; the staged actions are timed from it.
	/// </summary>
	private float additionalChangeTime = 0.0f;
	
	public Transform iphone;
	
	/// <summary>
	/// Target x angle for the phone model: 0 before any tilt, 60 on the first leg, 90 on the
	/// second.
	/// </summary>
	private float destRotation = 0.0f;
	private bool rotating = false;
	private float rotationTime = 0.0f;
	
	private int buttonWidth = 10;
	private int buttonHeight = 10;
	

	private RotateWorlds trackRotate;
		
	
	
	private bool gravityChanged;
	/// <summary>
	/// When true, DoControlsWindow draws the moving finger hint.
	/// </summary>
	private bool swipe = false;
	
	
	void Start () {
		// Creates a GameManager from the prefab if the scene has none, so the Find calls below
		// succeed when this scene is loaded first.
		if(GameObject.Find("GameManager") == null && prefabGameManager != null) {
			Transform instance = (Transform)Instantiate(prefabGameManager);	
			instance.name = "GameManager";
		}
		
		reversibleGravity = this.GetComponent<ReversibleGravity>();
		
		
		trackStartTransform = GameObject.Find("MainTrack").transform;
		mainTrackPosition = trackStartTransform.position;
		mainTrackRotation = trackStartTransform.rotation;
		
		trackRotate = trackStartTransform.GetComponent<RotateWorlds>();
		
		carStartTransform = GameObject.Find("RollingCar1Big").transform;		
		mainCarPosition = carStartTransform.position;
		mainCarRotation = carStartTransform.rotation;
		
		timeFromTryStart = 0.0f;
		
		finish = GameObject.Find("Finish");
		
		control = true;
		currentEnergy = availableEnergy;
		
		// The car stays without gravity until the first message has shown for 2 seconds.
		carStartTransform.root.rigidbody.useGravity = false;
		
		gscript = GameObject.Find("GameManager").GetComponent<GameManagerScript>();

		// Set before loadCarHullAndWheels copies it into availableEnergy, so the tutorial always
		// gives 5 seconds of air time.
		gscript.flyingTime = 5.0f;
		
		loadCarHullAndWheels();
		setSkybox();
		
		
		
		// Example on a 640x960 screen: fontSize 30, margin 10, label width min(240, 150) = 150,
		// button width 213.
		fontSize = Screen.height / 32;
		
		defaultMargin = fontSize / 3;
		defaultLabelWidth = Mathf.Min(Screen.width * 3 / 8, 150);
		defaultLabelHeight = 20;
		
		buttonWidth = Screen.width / 3;
		buttonHeight = defaultLabelHeight;
		
		gscript.resetGravity();
		
		
		//finger width
		fingerWidth = Mathf.Min(Screen.width / 4, 130);
		
		//auto scale
		fingerHeight = (int)((float)fingerTexture.height / (float)fingerTexture.width * (float)fingerWidth);
		
		//scale of arrow
		arrowUpWidth = Mathf.Min(Screen.width / 10, 64);
		

		// Keeps the texture's aspect ratio; for example, a 64-wide arrow drawn from a 128x256
		// texture is 128 high.
		arrowUpHeight = (int)((float)arrowTexture.height / (float)arrowTexture.width * (float)arrowUpWidth);
		
		// GUI y grows downward, so the finger travels from just below the bottom edge to fully
		// above the top edge, with half of it off the right side.
		fingerEnd = new Vector2(Screen.width - fingerWidth / 2, -fingerHeight);
		fingerStart = new Vector2(Screen.width - fingerWidth / 2, Screen.height);
		
		
		if(gscript.shouldMusicPlay()) {
			audio.Play();
		}
		
	} 
	
	void Update () {
		checkBack();
		handleTextsAndCar();
		if(gameStarted) {
			if(!neededRestart) {
				// Both wheel sets reporting a zero normal means that no collider touches ground,
				// so air time accumulates; any contact resets it.
				if(wheelsTarget1.currentHitNormal == Vector3.zero && wheelsTarget2.currentHitNormal == Vector3.zero) {
					controlEnergy(true);
				} else {
					controlEnergy(false);
				}
				
						
				if(!won) {
					timeFromTryStart += Time.deltaTime;
				}
			}
			
			// Runs even during an ending, so the bar keeps showing the last air time.
			currentEnergy = availableEnergy - flyingTime;
			
			
			// The root body's speed, floored to a whole number; the HUD labels it mph with no
			// conversion.
			currentSpeed = Mathf.FloorToInt(carStartTransform.root.rigidbody.velocity.magnitude);
			
			if(currentSpeed > maxAchievedSpeed) {
				maxAchievedSpeed = Mathf.FloorToInt(currentSpeed);
			}
			
			waitUntilRestart();
		}
	}
		
	public void handleTextsAndCar() {
		// At most one message advances per frame; when its time has passed, the text is shown,
		// additionalChangeTime restarts and the index moves on.
		if(currentMessageIndex < messages.Length) {
			float newTime = messagesTimes[currentMessageIndex];
			if(newTime <= Time.timeSinceLevelLoad) {
				tutorialText.guiText.text = messages[currentMessageIndex];
				additionalChangeTime = 0;
				currentMessageIndex++;
			}
		}
		
		
		
		
		additionalChangeTime += Time.deltaTime;
		// Receives the count of messages shown so far, so the action for count n belongs to
		// messages[n-1] being on screen.
		handleAdditionalChangesAfterTextChange(currentMessageIndex);
	}
	
	private void loadLevelExtended(int lev) {
		loading = true;
		Application.LoadLevel(lev);
	}
	
	private void handleAdditionalChangesAfterTextChange(int currInd) {
		if(currInd ==1) {
			// Enables gravity and starts the game once the first message has been up for 2
			// seconds; the useGravity test makes this happen once.
			if(!carStartTransform.root.rigidbody.useGravity && additionalChangeTime > 2) {
				carStartTransform.root.rigidbody.useGravity = true;
				gameStarted = true;
			}
		}
		
		if(currInd == 3) {
			// Starts the phone tilt 4 seconds into the third message; the destRotation test keeps
			// it from repeating after the tilt finishes.
			if(additionalChangeTime > 4 && !rotating) {
				if(destRotation == 0) {
					destRotation = 60;
					rotating = true;
				}
			}
		}
		
		if(currInd == 4) {
			// During the fourth message, starts another tilt toward 60, which also turns the track
			// again, if nothing is rotating between 3 and 4.5 seconds.
			if(additionalChangeTime > 3 && !rotating) {
				if(additionalChangeTime < 4.5) {
					destRotation = 60;
					rotating = true;
				}
			}
		}
		
		if(currInd == 8) {
			// During the swipe message, the finger appears at 4 seconds and gravity reverses once
			// at 5.4 seconds.
			if(additionalChangeTime > 4) {
				swipe = true;
			}
			
			if(additionalChangeTime > 5.4f && !gravityChanged) {
				gravityChanged = true;
				reversibleGravity.ReverseGravity();
			}
		}
		
		// Stays true on every later frame, so the load is requested again until the scene changes.
		if(currInd == messages.Length) {
			loadLevelExtended(1);
		}
		
		if(rotating) {
			// rotationTime grows at half real time and is used as the Lerp factor from the current
			// angle, so the phone eases toward its target.
			rotationTime += Time.deltaTime / 2;
			float newX = Mathf.Lerp(iphone.eulerAngles.x, destRotation, rotationTime);
			iphone.eulerAngles = new Vector3(newX, iphone.eulerAngles.y, iphone.eulerAngles.z);
			
				
			if(destRotation == 60) {
				// Turns the track at -30 degrees per second while the phone heads for 60.
				trackRotate.rotateAroundCar(-60.0f * Time.deltaTime / 2);
			}
				
			
				
			
			// Within 1 degree of the target, the 60 leg chains into a 90 leg with rotationTime
			// reset, and reaching 90 ends the rotation.
			if(Mathf.Abs(newX - destRotation) < 1) {
				if(destRotation == 60) {
					rotationTime = 0;
					destRotation = 90;
				} else {
					rotating = false;
				}
				
			}
		}
	}
	
	
	/// <summary>
	/// Rebinds the air-detection wheel trackers to the new FrontWheels and RearWheels children, and
	/// points the track's RotateWorlds at the rear set; if "Wheels" is missing, the Find calls
	/// throw NullReferenceException.
	/// </summary>
	public void updateWheelsChanged(Transform wheelsNew) {
		Transform wheelsObj = wheelsNew.Find("Wheels");
		
		wheelsTarget1 = wheelsObj.Find("FrontWheels").GetComponent<WheelsAlignment>();
		wheelsTarget2 = wheelsObj.Find("RearWheels").GetComponent<WheelsAlignment>();
		
		Debug.Log("Found rear wheels:" + wheelsTarget2);
		
		RotateWorlds rotateWorld = GameObject.Find("MainTrack").GetComponent<RotateWorlds>();
		rotateWorld.targetWheel = wheelsTarget2;
		
		reversibleGravity = this.GetComponent<ReversibleGravity>();
	}
	
	
	/// <summary>
	/// flag means airborne. Example: leaving ground at time 10 with a 5 s budget gives flyingTime 2
	/// at time 12, and it holds at 5 from time 15 on; contact resets it to 0.
	/// </summary>
	public void controlEnergy(bool flag) {
		if(flag) {
			if(!flying) {
				flyingStartTime = Time.time;
			}
			flyingTime = Time.time - flyingStartTime;
			flying = true;
		
			if(flyingTime >= availableEnergy) {
				flyingTime = availableEnergy;
			}
		} else {
			flying = false;
			flyingTime = 0.0f;
		}
	}
	
	private void onLost() {
		onStartEnding();
	}
	
	/// <summary>
	/// finishStart starts the waitUntilRestart delay, and control, read through canControl, stays
	/// off until restartLevel.
	/// </summary>
	private void onStartEnding() {
		finishStart = Time.time;
		neededRestart = true;
		control = false;
	}
	
	public bool canControl() {
		return control;
	}
	
	
	void OnGUI () {
		GUI.skin = skin2;
		if(!loading) {
			DoControlsWindow(0);
		} else {
			GUI.skin = infoBoxSkin;
			renderLoadingLabel();
		}
	    
	}
	
	private void renderLoadingLabel() {
		
		int boxOffset = defaultMargin * 2;
		
		// The box extends one margin beyond the label on every side; a 150x20 label with margin 10
		// gives a 170x40 box.
		GUI.Box(new Rect(Screen.width / 2 - defaultLabelWidth / 2 - defaultMargin, Screen.height / 2 - defaultMargin - defaultLabelHeight / 2, defaultLabelWidth + boxOffset, defaultLabelHeight + boxOffset), "");
		
		GUI.Label(new Rect(Screen.width / 2 - defaultLabelWidth / 2, Screen.height / 2 - defaultLabelHeight / 2, defaultLabelWidth, defaultLabelHeight), "Loading...");
		
		
	}
	
	private void DoControlsWindow (int windowID) {
		
		int rowsCount = 6;
		
		// Six margins and five rows; with margin 10 and row height 20, the box is 160 high.
		int totalHeight = rowsCount * (defaultMargin) + (rowsCount - 1) * defaultLabelHeight;
		
		int totalWidth = defaultLabelWidth; 
		
		int marginY = defaultMargin;
		
		GUI.Box(new Rect(0, 0, totalWidth + 2 * defaultMargin, totalHeight), gscript.nick);
		
		//energy
		GUI.Label(new Rect(defaultMargin, marginY, defaultLabelWidth, defaultLabelHeight), "Energy");
		
		marginY += defaultMargin + defaultLabelHeight;
		renderEnergy(new Rect(defaultMargin, marginY, defaultLabelWidth, defaultLabelHeight));
		
		marginY += defaultMargin + defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin, marginY, defaultLabelWidth, defaultLabelHeight), "Time " + formatedTimeString(timeFromTryStart));
		
		marginY += defaultMargin + defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin, marginY, defaultLabelWidth, defaultLabelHeight), "Speed " + currentSpeed + " mph");
		
		marginY += defaultMargin + defaultLabelHeight;
		GUI.Label(new Rect(defaultMargin, marginY, defaultLabelWidth, defaultLabelHeight), "Money " + gscript.availableMoney + "$");
		
		//arrow up
		
		GUI.DrawTexture(new Rect(Screen.width - arrowUpWidth , Screen.height / 2 - arrowUpHeight / 2, arrowUpWidth, arrowUpHeight), arrowTexture);
		
		//finger and control
			
			if(swipe) {
				drawFinger();
			}
		
		GUI.skin = infoBoxSkin;
		
		
		// Back button in the bottom-right corner, half a label wide.
		if(GUI.Button(new Rect(Screen.width - defaultLabelWidth / 2, Screen.height - defaultLabelHeight, defaultLabelWidth / 2, defaultLabelHeight), "Back")) {
		
			loadLevelExtended(1);
		}
	}
	
	private void checkBack() {
		if(Input.GetKeyDown(KeyCode.Escape) == true) {
			loadLevelExtended(1);
		}
	}
	
	private void drawFinger() {
		
		// Half-speed factor, so the finger crosses the screen in 2 seconds; Lerp clamps the
		// factor, so it then stays at fingerEnd, off screen.
		fingerTime += Time.deltaTime / 2;
		
		Vector3 pos = Vector2.Lerp(fingerStart, fingerEnd, fingerTime);
		
		GUI.DrawTexture(new Rect(pos.x, pos.y, fingerWidth, fingerHeight), fingerTexture);
	}
	
	private void restartLevel() {
		// Resets the car pose, track pose, velocity, air time, gravity, timer and ending flags,
		// and gives control back.
		gscript.cancelCurrentLevelMoney();
		
		carStartTransform.position = mainCarPosition;
		carStartTransform.rotation = mainCarRotation;
		
		trackStartTransform.position = mainTrackPosition;
		trackStartTransform.rotation = mainTrackRotation;
		
		carStartTransform.root.rigidbody.velocity = Vector3.zero;
		
		flying = false;
		flyingTime = 0.0f;
		
		Physics.gravity = defaultGravity;
		
		timeFromTryStart = 0.0f;
		
		neededRestart = false;
		won = false;
		
		control = true;
		
	}
	
	/// <summary>
	/// Example: 75.25 seconds gives minutes 1, seconds 15 and ms 250, so "01:15:250"; minutes above
	/// 99 print more digits.
	/// </summary>
	private string formatedTimeString(float input) {
	
		int minutes = Mathf.FloorToInt(input / 60.0f);
		
		int seconds  = Mathf.FloorToInt(input - minutes * 60);
		
		int milliseconds = Mathf.FloorToInt((input - Mathf.FloorToInt(input)) * 1000);
		
		string retVal =  minutes < 10 ? "0" + minutes : "" + minutes;
		retVal += ":";
		
		retVal += seconds < 10 ? "0" + seconds : "" + seconds;
		retVal += ":";
		
		if(milliseconds < 10)  {
			retVal+="00" + milliseconds;
		} else if(milliseconds < 100) {
			retVal+="0" + milliseconds;
		} else {
			retVal +="" + milliseconds;
		}
		
		return retVal;
	} 
	
	private void waitUntilRestart() {
		if(neededRestart) {
			float timeNow = Time.time;
			
			
			// A won try waits 15 seconds, then loads level 2 with nextTrackId advanced, or reset
			// to 1 if the loaded level is the last one in the build.
			if(won) {
				if(timeNow - finishStart > endingTimeWonShow) {
					//go to the next level
					int lev = Application.loadedLevel;
					
					if(lev < Application.levelCount - 1) {
						gscript.nextTrackId = gscript.nextTrackId + 1;
						loadLevelExtended(2);
					} else {
						gscript.nextTrackId = 1;
						loadLevelExtended(2);
					}
		
				}
			} else {
				// A lost try resets in place after 3 seconds.
				if(timeNow - finishStart > endingTimeShow) {
					//restart level
					restartLevel();
				}
			}
		}
	}
	
	private void renderEnergy(Rect fullRect) {
		// Example: a 150-wide bar with 3 of 5 seconds left fills 90 pixels; the full texture's
		// group is narrowed to that width and clips it.
		float percentage = currentEnergy / availableEnergy;
		
		Rect energyRect = new Rect(fullRect.x, fullRect.y, fullRect.width * percentage, fullRect.height);
		
		GUI.BeginGroup(fullRect, progressTextureEmpty);
		
		Rect emptyRect = new Rect(0, 0, fullRect.width, fullRect.height); 
		
		GUI.DrawTexture(emptyRect, progressTextureEmpty);
		
		GUI.EndGroup();
		
		
		GUI.BeginGroup(energyRect, progressTextureFull);
		GUI.DrawTexture(emptyRect, progressTextureFull);
		GUI.EndGroup();

	}
	
	public void finished() {
		// Records a win only if no ending has begun.
		if(!won && !neededRestart) {
			won = true;
		}
	}
	
	
	
	
	/// <summary>
	/// Must run after gscript and carStartTransform are set; it swaps the hull by index, sets the
	/// root body's mass to wheels plus hull, and sets its drag and the energy budget from the
	/// GameManager.
	/// </summary>
	private void loadCarHullAndWheels() {
		
		GameObject currHull = GameObject.Find("/RollingCar1Big/HullPattern");
		
		ReplaceCar replaceHull = currHull.GetComponent<ReplaceCar>();
		
		Debug.Log("Replacing hull with index: " + gscript.currentHullId);
		replaceHull.replaceWithIndex(gscript.currentHullId);
		

		//get the mass from the other source - wheels and hull
		carStartTransform.root.rigidbody.mass = gscript.currentWheelsMass + gscript.currentHullMass;

		//set the drag
		carStartTransform.root.rigidbody.drag = gscript.currentDrag;
		
		//set the available energy
		availableEnergy = gscript.flyingTime;
		currentEnergy = availableEnergy;
		
	}

	private void setSkybox() {

		Debug.Log("Setting skybox");
		// Replaces the scene skybox only when a material is assigned.
		if(skyboxMaterial != null) {
			Debug.Log("Material not null");
			RenderSettings.skybox = skyboxMaterial;
		}
	}
	
}
