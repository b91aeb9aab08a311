/*
 * Plays the win scene: the camera moves from its start position to destLocation over 15 seconds
 * from level load, and a hidden congratulations text slides in from above after 14 seconds. At 18
 * seconds, level 1 is loaded. Awake makes sure a GameManager exists and hides the text, then Start
 * shows the chosen hull and wheels on the car.
 */
using UnityEngine;

public class WonCameraPath : MonoBehaviour {
	public Transform destLocation;
	private Vector3 initPos = Vector3.zero;
	
	GameObject congratsText;
	
	/// <summary>
	/// Screen-fraction positions: y 1.5 is above the top edge and 0.5 is the centre, reached 3
	/// seconds after the text appears.
	/// </summary>
	private Vector3 destTextLoc = new Vector3(0.5f, 0.5f, 0.0f);
	private Vector3 srcTextLoc = new Vector3(0.5f, 1.5f, 0.0f);
	
	public Material skyboxMaterial;
	
	/// <summary>
	/// Update keeps running until the scene changes, so this flag limits the load request to one.
	/// </summary>
	private bool finished;
	
	public Transform prefabGameManager;
	
	private GameManagerScript gscript;
	
	
	void Awake() {
		
		if(GameObject.Find("GameManager") == null && prefabGameManager != null) {
			Transform instance = (Transform)Instantiate(prefabGameManager);	
			instance.name = "GameManager";
		}
		
		congratsText = GameObject.Find("CongratsText");
		
		congratsText.active = false;
		gscript = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
	}
	// Use this for initialization
	void Start () {
		
		
		initPos = transform.position;
		
		loadCarHullAndWheels();
	}
	
	// Update is called once per frame
	void Update () {
		// Lerp clamps its factor, so the camera stops at destLocation from 15 seconds onward.
		transform.position = Vector3.Lerp(initPos, destLocation.position, Time.timeSinceLevelLoad / 15.0f);
	
	
		if(Time.timeSinceLevelLoad > 14) {
			congratsText.active = true;
			congratsText.transform.position = Vector3.Lerp(srcTextLoc, destTextLoc, (Time.timeSinceLevelLoad- 14) / 3.0f);
		}
		
		if(Time.timeSinceLevelLoad > 18) {
			if(!finished) {
				finished = true;
				congratsText.guiText.text = "Loading...";
				Application.LoadLevel(1);
			}
		}
	}
	
	private void setSkybox() {
		
		Debug.Log("Setting skybox");
		if(skyboxMaterial != null) {
			Debug.Log("Material not null");
			RenderSettings.skybox = skyboxMaterial;
		}
	}
	
	private void loadCarHullAndWheels() {
		
		GameObject currHull = GameObject.Find("/RollingCar1Big/HullPattern");
		
		ReplaceCar replaceHull = currHull.GetComponent<ReplaceCar>();
		
		Debug.Log("Replacing hull with index: " + gscript.currentHullId);
		replaceHull.replaceWithIndex(gscript.currentHullId);
		
		GameObject currWheels = GameObject.Find("/RollingCar1Big/WheelPattern");
		
		ReplaceWheels replaceWheels = currWheels.GetComponent<ReplaceWheels>();
		
		Debug.Log("Replacing wheels with index: " + gscript.currentWheelsId);
		replaceWheels.replaceWithIndex(gscript.currentWheelsId);
		
	}
	
}
