/*
 * Shows the main menu: it makes sure a GameManager exists, resets its per-run settings, and draws
 * six stacked buttons. Each button sets the game type or hull in the manager and then loads a
 * scene by index. Escape quits the application, and the music button toggles playback and stores
 * the choice in the manager.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour {
	
	public GUISkin infoBoxSkin;
	
	int buttonHeight = 50;
	int buttonWidth = 300;
	int bottomMargin = 10;
	int buttonsNumber = 6;
	
	GameManagerScript gscript;
	
	ReplaceCar hullLoader;
	public Transform prefabGameManager;
	
	int defaultMargin = 5;
	bool canLoadCareer;
	bool loading;
	public Material skyboxMaterial;
	
	void Start () {
		if (GameObject.Find("GameManager")==null) {
			Transform t = (Transform)Object.Instantiate(prefabGameManager);
			t.name = "GameManager";
		}
		gscript = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		//defaults
		gscript.resetCommonSettings();
		gscript.currentHullId = -1;
		gscript.currentWheelsId = 0;
		gscript.nick = "Player";
		
		// Read once at Start; it decides whether the "Continue career" button is enabled.
		canLoadCareer = gscript.canLoadCareer();
		setSkybox();
		
		if (gscript.shouldMusicPlay()) {
			audio.Play();
		}
	}
	
	void setSkybox() {
		if (skyboxMaterial != null) {
			RenderSettings.skybox = skyboxMaterial;
		}
	}
	
	void loadLevelWithText(int lev) {
		// Switches OnGUI to the loading label for the frames left before the scene changes.
		loading = true;
		Application.LoadLevel(lev);
	}
	
	
	void OnGUI()
	{
		GUI.skin = infoBoxSkin;
		
		// Button height is three quarters of the screen split six ways, minus the gap. A 480-high
		// screen gives 360/6 − 10 = 50. It is recomputed on every OnGUI call.
		buttonHeight = Screen.height*3/4/buttonsNumber;
		buttonHeight-=bottomMargin;
		
		buttonWidth = Screen.width*4/7;
		
		if(!loading) {
			renderMenuButtons();
		} else {
			renderLoadingLabel();
		}
		
		
	}
	
	void Update() {		
		checkBack();
	}	
	void checkBack() {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();	
		}
	}
	
	void renderLoadingLabel() {
		int ltwidth = buttonWidth/2;
		int ltheight = buttonHeight;
		
		int dfltmargin = defaultMargin*2;
		GUI.Box(new Rect(Screen.width/2 - ltwidth/2 - defaultMargin, Screen.height/2 - defaultMargin - ltheight/2, ltwidth + dfltmargin, ltheight + dfltmargin), string.Empty);				
		GUI.Label(new Rect(Screen.width/2 - ltwidth/2, Screen.height/2 - ltheight/2, ltwidth, ltheight), "Loading...");
	}
		
	void renderMenuButtons() {
		// Starting a quarter down, six rows of button plus gap fill exactly the remaining three
		// quarters of the screen.
		int startY = Screen.height/4;
		int currYPos = startY;
		
		if (GUI.Button(new Rect(Screen.width/2-buttonWidth/2, currYPos, buttonWidth, buttonHeight), "Tutorial"))
		{
			gscript.currentHullId = 2;
			loadLevelWithText(11);
		} 
		currYPos += bottomMargin + buttonHeight;
		
		if (GUI.Button(new Rect(Screen.width/2-buttonWidth/2, currYPos, buttonWidth, buttonHeight), "Practice"))
		{
			gscript.currentHullId = 0;
			gscript.currentGameType = 2;
			loadLevelWithText(13);
		} 
		currYPos += bottomMargin + buttonHeight;
		
		if (GUI.Button(new Rect(Screen.width/2-buttonWidth/2, currYPos, buttonWidth, buttonHeight), "New career"))
		{
			gscript.currentHullId = -1;
			gscript.currentGameType = 1;
			loadLevelWithText(2);
		} 
		currYPos += bottomMargin + buttonHeight;
		//continue career
		GUI.enabled = canLoadCareer;
		// GUI.enabled greys out this button when no saved career exists; it is set back to true so
		// the following buttons stay active.
		if (GUI.Button(new Rect(Screen.width/2-buttonWidth/2, currYPos, buttonWidth, buttonHeight), "Continue career"))
		{
			gscript.currentGameType = 1;
			// The scene loads only when loadState reports success; otherwise the menu stays as it
			// is.
			if (gscript.loadState())
				loadLevelWithText(2);
		} 
		GUI.enabled = true;
		currYPos += bottomMargin + buttonHeight;
		
		if (GUI.Button(new Rect(Screen.width/2-buttonWidth/2, currYPos, buttonWidth, buttonHeight), "Records"))
		{
			loadLevelWithText(12);
		} 
		currYPos += bottomMargin + buttonHeight;
		
		bool isPlaying = audio.isPlaying;
		
		if (GUI.Button(new Rect(Screen.width/2-buttonWidth/2, currYPos, buttonWidth, buttonHeight), isPlaying?"Music off":"Music on"))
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
}
