/*
 * Runs the intro camera: it starts at startTr, makes sure a GameManager exists and plays music if
 * that setting allows, then glides to endTr after three seconds.
 */
using UnityEngine;

public class CameraIntro : MonoBehaviour {

	public  Transform  startTr  ;
	public  Transform  endTr  ;
	public  Transform  prefabGameManager  ;

	private  float  elapsedT  = 0f  ;
	 private  float  speed  = 1f  ;
	
 
	void  Start (  )  {
		iPhoneSettings.screenCanDarken  = false  ; //set the timeout to never
 		transform.position = startTr.position  ;

		// The clone is renamed because the Find below looks it up by the exact name GameManager.
		if ( GameObject.Find ( "GameManager" ) == null && prefabGameManager != null )  {
			Transform tr  = (Transform )Instantiate ( prefabGameManager )  ;
			tr.name   =   "GameManager"  ;
		}
		 GameManagerScript gmScript = GameObject.Find( "GameManager" ).GetComponent ( typeof (GameManagerScript )  ) as GameManagerScript  ;
		if ( gmScript.shouldMusicPlay () )  {
			audio.Play  (  )  ;
		}
	}
	
	 void  Update (  )  {
		 // Time.time counts from game start; with speed 1, elapsedT reaches 1 and the camera
		 // arrives about one second after moving begins.
		 if ( Vector3.Distance (transform.position,  endTr.position  ) > 0.001f  && Time.time > 3)  {
			elapsedT += speed * Time.deltaTime  ;
			transform.position = Vector3.Lerp ( startTr.position, endTr.position,  elapsedT  )  ;
 		}
	}
}
