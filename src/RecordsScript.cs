/*
 * Shows a track list and, for the selected track, a best-times list fetched from a web server.
 * Start resets the manager's hull, wheels and nick, then requests track 0; a new selection in
 * OnGUI hides the shown list and starts another request. Each reply is checked against the current
 * selection, split into records on '%' and fields on '#', and formatted as a time with its first
 * field. A status text shows "Getting data..." while loading and an error message on failure.
 */
using UnityEngine;
using System.Collections;

public class RecordsScript : MonoBehaviour {
	
	private int buttonHeight = 50;
	private int buttonWidth = 300;
	private int bottomMargin = 10;
	
	private int defaultMargin = 5;
	
	int buttonsNumber = 5;
	
	public GUISkin infoBoxSkin;
	public GUISkin infoBoxSkin2;
	GameManagerScript gscript;
	
	bool recordsDownloaded;
	
	public string mySelectedItem;
	Vector2 scrollPosition;
	Vector2 scrollPosition2;
	int prevSelect;
	
	private string[] trackNames = {"Sweet Simple Way","Mountain of Darkness","Over The Freaky Wall","Two Jumps In Cave","Through Holes In Walls","Gravity Fun","Jump The Buses","Hard Times","Practice Area"};
	private string[] records = new string[]{};
	
	//To server
	
	private string urlServ="http://records.example/games/gravitycars/server/server_req.php?";
	private string action_get = "action=get&";
	public Transform prefabGameManager;
	
	private GameObject textObj;
	public Material skyboxMaterial;
	void Start () {
		if(GameObject.Find("GameManager")==null){
			Transform instance = (Transform)Instantiate(prefabGameManager);
			instance.name="GameManager";
		}
		gscript = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		// Hull id -1 means no hull, which ReplaceCar.replaceWithIndex skips.
		gscript.currentHullId = -1;
		gscript.currentWheelsId = 0;
		gscript.nick = "Player";
		
		textObj = GameObject.Find("ErrorText");
		
		setGettingDataText();
		setSkybox();
		
		if(gscript.shouldMusicPlay()){
			audio.Play();
		}
		
		StartCoroutine(getTracksRecord(0));
	}
	
	private void setGettingDataText(){
		textObj.active = true;
		textObj.guiText.text = "Getting data...";
	}
	
	private void setErrorDataText(){
		textObj.active = true;
		textObj.guiText.text = "Connection error...\nCheck your connection and\ntry again";
	}
	
	private void hideText(){
		textObj.active = false;
	}
	
	private void setSkybox(){
		if(skyboxMaterial!=null){
			RenderSettings.skybox = skyboxMaterial;
		}
	}
	
	void OnGUI(){
		GUI.skin = infoBoxSkin;
		
		// Integer division: screen height 800 gives 800*3/4/5 = 120, minus bottomMargin 10 gives
		// 110.
		int backButtonHeight = Screen.height*3/4/buttonsNumber;
		
		
		backButtonHeight-=bottomMargin;
		
		buttonWidth=Screen.width*4/7;
		
		showSelectionTrack();
		
		GUI.skin = infoBoxSkin2;
		if(GUI.Button(new Rect(Screen.width-buttonWidth/3,0,buttonWidth/3,backButtonHeight),"Back")){
			Application.LoadLevel(1);
		}
	}
	
	private void showSelectionTrack(){
		int selected=0;
		
		GUILayout.BeginArea(new Rect(Screen.width / 2 - buttonWidth*3/4,Screen.height/8,buttonWidth*3/2,buttonHeight));
		scrollPosition = GUILayout.BeginScrollView (scrollPosition);
    	// prevSelect holds the last selection, so a differing return value means the player
    	// clicked another track.
    	selected = GUILayout.SelectionGrid (prevSelect, trackNames, 1);
		
		//Scroll
		if(selected!=prevSelect){//if changed - request server
			prevSelect=selected;
			// Hides the old track's records until the new reply arrives.
			recordsDownloaded = false;
			
			setGettingDataText();
			
			StartCoroutine(getTracksRecord(selected));
		}
		mySelectedItem = trackNames[selected];
		GUILayout.EndScrollView ();
		GUILayout.EndArea();
		if(recordsDownloaded){
			
			GUI.skin = infoBoxSkin2;
			GUILayout.BeginArea(new Rect(Screen.width / 2 - buttonWidth*3/4,Screen.height*2/5,buttonWidth*3/2,Screen.height*3/5-defaultMargin));
			scrollPosition2 = GUILayout.BeginScrollView (scrollPosition2);
	    	// The returned index is not kept; the grid only lists the records.
	    	selected = GUILayout.SelectionGrid (selected, records, 1);
			GUILayout.EndScrollView ();
			GUILayout.EndArea();
		}
	}
	
	/*	Get records */
	public IEnumerator getTracksRecord (int trackNumber){
		Debug.Log("In server request get records");
		string destUrl = urlServ+action_get+"&track="+trackNumber;
		Debug.Log("Dest url: "+destUrl);
		
		WWW www = new WWW(destUrl);
	    yield return www;
		// A later pick has made this answer stale.
		if(trackNumber!=prevSelect) yield break;
 
	    if(www.error != null){
	        Debug.Log("Error from server: "+www.error);
			setErrorDataText();
	    }
	    else{
	        Debug.Log("Result sent from server: "+www.text);
			// Each '%'-separated record needs more than two '#' fields; fields[1] is seconds
			// parsed with the invariant culture, so "A#75.5#x" becomes "01:15:500    (A)". A
			// record with fewer fields leaves its slot in records null.
			string[] results = www.text.Split('%');
			records = new string[results.Length];
			int i=0;
			foreach(string result in results){
				string[] fields = result.Split('#');
				if(fields.Length>2){
					float time = float.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture);
					records[i]=formatedTimeString(time)+"    ("+fields[0]+")";
				}
				i++;
			}
			recordsDownloaded = true;
			hideText();
		}
	}
	
	/// <summary>
	/// Same mm:ss:mmm format as the race screen: 75.5 seconds gives "01:15:500".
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
}
