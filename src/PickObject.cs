/*
 * Runs a garage screen where the player previews hull and wheel choices, buys them with money held
 * by the shared GameManagerScript, views or edits their nick, and starts a track. Start makes sure
 * a GameManager object exists, then rebuilds the displayed car from the stored hull and wheel
 * indices. Each OnGUI pass rechecks whether the previewed HullChoice and WheelsChoice items are
 * affordable before drawing their Buy buttons, so button states follow money changes in the same
 * frame. A purchase subtracts the price, swaps the displayed part, copies its stats into the
 * manager and persists them. Go, Back or Escape set a loading flag that replaces all controls with
 * a centred label.
 */
using UnityEngine;

public class PickObject : MonoBehaviour {
	private int buttonHeight = 30;
	private int labelHeight = 20;
	private int buttonWidth = 110;
	private int bottomMargin = 5;
	private int defaultMargin = 5;
	public GUISkin infoBoxSkin;
	public GUISkin smallButtonSkin;
	
	GameManagerScript gscript;
	ReplaceCar hullLoader;
	private bool canBuyHull = true;
	private bool canBuyWheel = true;
	private bool hasWheels = true;
	/// <summary>
	/// Gates the Go button; false while the stored hull id is -1 and set true by a hull purchase.
	/// </summary>
	private bool hasHull;
	/// <summary>
	/// Once set by loadLevelExtended it is never cleared here, so OnGUI draws only the loading
	/// label until the scene changes.
	/// </summary>
	private bool loading;
	public Transform prefabGameManager;
	public Material skyboxMaterial;
	private GameObject carHull;
	private GameObject carWheels;
	
	void Start(){
		// The manager is found by name, so the new instance is renamed to exactly "GameManager"
		// for the Find calls below to succeed.
		if(GameObject.Find("GameManager")==null){
			Transform instance = (Transform)Instantiate(prefabGameManager);
			instance.name="GameManager";
		}
		
		GameObject hullPattern = GameObject.Find("/RotationScene/RollingCar1Big/HullPattern");
		hullLoader = hullPattern.GetComponent<ReplaceCar>();
		gscript = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		// ReplaceCar.replaceWithIndex ignores negative ids, so with currentHullId -1 the pattern
		// hull stays and hasHull stays false.
		hullLoader.replaceWithIndex(gscript.currentHullId);
		hasHull = gscript.currentHullId!=-1;
		
		GameObject wheelPattern = GameObject.Find("/RotationScene/RollingCar1Big/WheelPattern");
		ReplaceWheels wheelLoader = wheelPattern.GetComponent<ReplaceWheels>();
		Debug.Log("Replacing wheels with index: "+gscript.currentWheelsId);
		wheelLoader.replaceWithIndex(gscript.currentWheelsId);
		
		// Sets the buy flags once before the first OnGUI; renderNormalControls refreshes them
		// every pass after that.
		disableBuyHull();
		disableBuyWheels();
		
		updateMoneyText();
		setSkybox();
		
		if(gscript.shouldMusicPlay()){
			audio.Play();
		}
	}
	
	private void setSkybox(){
		if(skyboxMaterial!=null){
			RenderSettings.skybox = skyboxMaterial;
		}
	}
	
	void Update () {
		checkBack();
	}
	
	void Awake () {
	
	}
	/// <summary>
	/// The pattern is looked up again by path because ReplaceCar.Replace destroys the object it
	/// sits on and puts a new, same-named instance under the same parent. The picked choice's
	/// "RotatingHull/HullPattern" child becomes the prefab copied onto the big car.
	/// </summary>
	private void replaceCarHull(GameObject pickedHull){
		GameObject hullPattern = GameObject.Find("/RotationScene/RollingCar1Big/HullPattern");
		hullLoader = hullPattern.GetComponent<ReplaceCar>();
		Transform hullPatternT = pickedHull.transform.Find("RotatingHull/HullPattern");
		hullLoader.replaceWith(hullPatternT);
	}
	
	private void replaceWheels(GameObject pickedWheels){
		GameObject wheelPattern = GameObject.Find("/RotationScene/RollingCar1Big/WheelPattern");
		ReplaceWheels wheelLoader = wheelPattern.GetComponent<ReplaceWheels>();
		WheelsData wheelsDataComponent = pickedWheels.GetComponent<WheelsData>();
		wheelLoader.replaceWithIndex(wheelsDataComponent.wheelsIndex);
	}
	
	void OnGUI(){
		GUI.skin = infoBoxSkin;
		
		if(loading){
			renderLoadingLabel();
			return;
		}
		
		renderNormalControls();
		
	}
	
	/// <summary>
	/// With buttonWidth 110, buttonHeight 30 and defaultMargin 5, the box is 120 by 40 centred on
	/// screen and the 110 by 30 label sits inside it with a 5 pixel border.
	/// </summary>
	private void renderLoadingLabel(){
		int lw,lh,lm;
		lw = buttonWidth;
		lh = buttonHeight;
		lm = defaultMargin * 2;
		GUI.Box(new Rect(Screen.width/2-lw/2-defaultMargin,Screen.height/2-defaultMargin-lh/2,lw+lm,lh+lm),string.Empty);
		GUI.Label(new Rect(Screen.width/2-lw/2,Screen.height/2-lh/2,lw,lh),"Loading...");
	}
	private void loadLevelExtended(int lev){
		loading=true;
		Application.LoadLevel(lev);
	}
	
	private void renderNormalControls(){
		GUI.enabled = hasHull;
		// Track ids map to build indices offset by three, so nextTrackId 0 loads scene 3.
		if(GUI.Button(new Rect(Screen.width / 2 - buttonWidth/2, Screen.height - buttonHeight - bottomMargin, buttonWidth, buttonHeight), "Go!")){
			loadLevelExtended(gscript.nextTrackId+3);
		}
		
		disableBuyHull();
		disableBuyWheels();
		// The small skin applies only to controls drawn after this point in the pass.
		GUI.skin = smallButtonSkin;
		GUI.enabled = canBuyHull;
		if(GUI.Button(new Rect(10, Screen.height - buttonHeight-bottomMargin, buttonWidth, buttonHeight), "Buy hull")){
			buyHull();
			
		}
		GUI.enabled = canBuyWheel;
		if(GUI.Button(new Rect(Screen.width - 10 - buttonWidth, Screen.height-buttonHeight-bottomMargin, buttonWidth, buttonHeight), "Buy wheel")){
			buyWheels();
		}
		
		// Preview cycling is always allowed, whatever the money.
		GUI.enabled = true;
		if(GUI.Button(new Rect(10, Screen.height-2*buttonHeight-2*bottomMargin, buttonWidth, buttonHeight), "Next hull")){
			setNextHull();
		}
		if(GUI.Button(new Rect(Screen.width - 10 - buttonWidth, Screen.height-2*buttonHeight-2*bottomMargin, buttonWidth, buttonHeight), "Next wheel")){
			setNextWheels();
		}
		
		//Label for nick
		GUI.Label(new Rect(Screen.width / 2 - buttonWidth, Screen.height-buttonHeight-2*labelHeight-3*bottomMargin, buttonWidth*2, labelHeight), "Player name:");
		
		//if track zero, then text field, otherwise just label
		if(gscript.nextTrackId==0 || gscript.currentGameType==2){
			// The nick is editable only when nextTrackId is 0 or currentGameType is 2; otherwise
			// it is shown read-only.
			gscript.nick = GUI.TextField(new Rect(Screen.width/2-buttonWidth/2,Screen.height-buttonHeight-labelHeight-2*bottomMargin,buttonWidth,labelHeight),gscript.nick);
		}
		else{
			GUI.Label(new Rect(Screen.width/2-buttonWidth/2,Screen.height-buttonHeight-labelHeight-2*bottomMargin,buttonWidth,labelHeight),gscript.nick);
		}
		
		if(GUI.Button(new Rect(Screen.width/2-buttonWidth/2,0,buttonWidth,buttonHeight),"Back")){
			loadLevelExtended(1);
		}
	}
	
	void checkBack(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			loadLevelExtended(1);
		}
	}
	
	/// <summary>
	/// HullChoice is the currently previewed hull. With too little money nothing changes; otherwise
	/// persistCurrentState runs last so the saved state holds every copied stat.
	/// </summary>
	private void buyHull(){
		GameObject hull = GameObject.Find("HullChoice");
		HullData hullData = hull.GetComponent<HullData>();
		
		// Equal money is enough: 100 money and price 100 buys the hull and leaves 0.
		if(gscript.availableMoney>=hullData.price){
			gscript.availableMoney-=hullData.price;
			replaceCarHull(hull);
			hasHull = true;
			updateMoneyText();
			gscript.currentHullId = hullData.hullIndex;
			gscript.currentHullMass = hullData.massval;
			gscript.hasReverseGravity = hullData.reverseGravity;
			gscript.currentDrag = hullData.aresist;
			
			gscript.persistCurrentState();
		}
	}
	
	/// <summary>
	/// Calls Replace on the WheelsChoice object, which destroys it and instantiates its prefab
	/// under the same name, so later Find("WheelsChoice") calls reach the new object.
	/// </summary>
	private void setNextWheels(){
		GameObject wheels = GameObject.Find("WheelsChoice");
		ReplaceCar rc = wheels.GetComponent<ReplaceCar>();
		rc.Replace();
	}
	
	private void buyWheels(){
		GameObject wheels = GameObject.Find("WheelsChoice");
		WheelsData wheelsData = wheels.GetComponent<WheelsData>();
		
		if(gscript.availableMoney >= wheelsData.price){
			gscript.availableMoney-=wheelsData.price;
			replaceWheels(wheels);
			hasWheels = true;
			updateMoneyText();
			
			gscript.currentWheelsId = wheelsData.wheelsIndex;
			gscript.currentWheelsMass = wheelsData.massval;
			gscript.flyingTime = wheelsData.flyingTime;
			
			gscript.persistCurrentState();
		}
	}
	
	private void setNextHull(){
		GameObject hull = GameObject.Find("HullChoice");
		ReplaceCar rc = hull.GetComponent<ReplaceCar>();
		rc.Replace();
	}
	
	/// <summary>
	/// Uses the same rule as buyHull, so the button is enabled exactly when buyHull would succeed.
	/// </summary>
	private void disableBuyHull(){
		GameObject hull = GameObject.Find("HullChoice");
		HullData hullData = hull.GetComponent<HullData>();
		if(gscript.availableMoney < hullData.price){
			canBuyHull = false;
		}
		else{
			canBuyHull = true;
		}
	}
	
	private void disableBuyWheels(){
		GameObject wheels = GameObject.Find("WheelsChoice");
		WheelsData wheelsData = wheels.GetComponent<WheelsData>();
		if(gscript.availableMoney < wheelsData.price){
			canBuyWheel = false;
		}
		else{
			canBuyWheel = true;
		}
	}
	
	private void updateMoneyText(){
		GameObject textMoney = GameObject.Find("CurrentInfo/Money");
		// FloorToInt drops the fraction, so 12.9 shows as "Money: 12$".
		textMoney.guiText.text = "Money: "+Mathf.FloorToInt(gscript.availableMoney)+"$";
	}
}
