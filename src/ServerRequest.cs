/*
 * A coroutine sends a nickname, time, top speed and track number to the game server as GET query
 * parameters, waits for the reply and only logs the error or the response text.
 */
using UnityEngine;
using System.Collections;

public class ServerRequest : MonoBehaviour {
	
	private string urlServ = "http://gravitycars.example/server/server_req.php?";
	private string action_add = "action=add&";
	private string action_get = "action=get&";
	private string action_get_track_record = "action=gettr&";
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update () {
	}
	
	public IEnumerator performAdd(string nick, float time, int topspeed, int trackNumber){
		Debug.Log("In server request add");
		// The nickname is escaped, with null sent as empty. The time uses the invariant culture,
		// so its decimal separator does not depend on the device locale.
		string destUrl = urlServ + action_add + "ni="+WWW.EscapeURL(nick ?? "")+"&time="+time.ToString(System.Globalization.CultureInfo.InvariantCulture)+"&tsp="+topspeed+"&track="+trackNumber;
		Debug.Log("Dest url: "+destUrl);
		WWW www = new WWW(destUrl);
		yield return www;
		if(www.error != null)
			Debug.Log("Error from server:"+www.error);
		else
			Debug.Log("Result sending to server: "+ www.text);
		
	}

	
}
