/*
 * On Start, fills a track card's text children: the name, the length, and the player's stored
 * record from the game manager, hidden when zero. In game type 1 it also shows the track's
 * position out of the total. It then starts a coroutine that asks the server for the track record.
 * If the request fails or the server has no record, it shows the default best time; otherwise it
 * stores the returned time and speed in besttime and topspeed.
 */
using UnityEngine;
using System.Collections;

public class TrackData : MonoBehaviour {

	
	public string name;
	public float lengthTrack;
	public int trackIndex;
	private float yourRecord;
	
	public float topspeed = 100.0f;
	public float besttime = 17.0f;
	public float defaulttopspeed = 100.0f;
	public float defaultbesttime = 17.0f;
	
	private string urlServ = "http://gravitycars.example/server/server_req.php?";
	private string action_get_track_record = "action=gettr&";
	
	// Use this for initialization
	void Start () {
		Transform trackNameText = transform.Find("TrackName");
		trackNameText.guiText.text = name;
		Transform trackLengthText = transform.Find("TrackLength");
		trackLengthText.guiText.text = "Length: "+ lengthTrack+" miles";
		GameManagerScript gmanager = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		yourRecord = gmanager.getStoredRecord(trackIndex);
		if(yourRecord == 0){
			Transform yourTimeText = transform.Find("TrackYourTime");
			yourTimeText.active = false;
		}
		else{
			Transform yourTimeText = transform.Find("TrackYourTime");
			yourTimeText.guiText.text = "Your record: "+formatedTimeString(yourRecord);
		}
		if(gmanager.currentGameType == 1){
			Transform trackIndexText = transform.Find("TrackInd");
			trackIndexText.guiText.text = ""+(trackIndex+1)+"/"+gmanager.totalTracksNumber;
		}
		
		
		StartCoroutine(getTrackRecord(trackIndex));
		
	}
	
	public IEnumerator getTrackRecord(int trackNumber){
		
		Debug.Log("In server request add");
		string destUrl = urlServ + action_get_track_record + "&track="+ trackNumber;
		Debug.Log("Dest url: "+destUrl);
		WWW www = new WWW(destUrl);
		yield return www;
		
		if(www.error != null){
			Debug.Log("Error from server:"+www.error);
			Transform trackBestTime = transform.Find("TrackBestTime");
			trackBestTime.guiText.text = "Track record: " +  formatedTimeString(defaultbesttime);
		}
		else{
			Debug.Log("Result sent from server: "+ www.text);
			// The reply is read as a time, a hash, then a speed, such as "15.25#120". A value of
			// -1 in either field leaves that value unchanged.
			string[] results = www.text.Split('#');
			// The invariant culture makes a dot decimal parse the same on any device locale.
			float recordTime = float.Parse(results[0], System.Globalization.CultureInfo.InvariantCulture);
			int recordSpeed = int.Parse(results[1]);
			if(recordTime == -1){
				Transform trackBestTime = transform.Find("TrackBestTime");
				trackBestTime.guiText.text = "Track record: " +  formatedTimeString(defaultbesttime);
			}
			else{
				besttime = recordTime;
				Transform trackBestTime = transform.Find("TrackBestTime");
				trackBestTime.guiText.text = "Track record: " +  formatedTimeString(recordTime);
			}
			if(recordSpeed == -1)
				yield break;
			else
				topspeed = recordSpeed;
		}
		
	}
	
	/// <summary>
	/// Formats seconds as mm:ss:mmm with zero padding. For example, 75.5 gives minute 1, second 15
	/// and 500 ms, so "01:15:500". Minutes are not capped, so 6000 seconds shows "100:00:000".
	/// </summary>
	string formatedTimeString(float input){
		int second;
		int minute = Mathf.FloorToInt(input/60);
		second = Mathf.FloorToInt(input-minute*60);
		int miliseconds = Mathf.FloorToInt((input - Mathf.FloorToInt(input)) * 1000);
		
		string value = minute<10?"0"+minute.ToString():minute.ToString();
		value += ":";
		value += second<10?"0"+second.ToString():second.ToString();
		value += ":";
		if(miliseconds < 10)
			value +="00"+miliseconds.ToString();
		else if(miliseconds < 100)
			value +="0"+miliseconds.ToString();
		else
			value+=miliseconds.ToString();
		return value;
	}
}
