/*
 * Keeps career state across scene loads and saves it to PlayerPrefs: money, next track, chosen
 * hull and wheels, nick, per-track records and the music setting. A value of 5 under the Saved key
 * marks a stored career, and canLoadCareer and loadState both test it. Money earned in a level is
 * also tracked separately so it can be kept or taken back, and the gravity seen in Awake can be
 * restored.
 */
using UnityEngine;

public class GameManagerScript : MonoBehaviour {

	public  int  nextTrackId  = 1  ;
	public  int  currentHullId  = -1  ;
	public  int  currentWheelsId  = 0   ;
	public  float  currentHullMass  = 800f  ;
	public  float  currentWheelsMass  = 400f  ;
	public  bool  hasReverseGravity  ;
	public  float  currentDrag  = 0.03f  ;
	public  float  flyingTime  =  3f  ;
	public  Transform defaultHull;
	public  Transform defaultWheels  ;


	public  float  availableMoney  = 200f  ;
	public  int  totalTracksNumber  = 8  ;
	public  string  nick  = "Player"  ;
	public  int  currentGameType  = 1  ; //1 - career; 2 - exhibition; 3 - multiplayer
	private Vector3 defaultGravity   =   Physics.gravity ;
	private float currentLevelMoney ;
	private string trackIdKey  = "TrackId"  ;
		private string hullIdKey  = "HullId"  ;
	private string wheelsIdKey  = "WheelsId"  ;
	private string moneyKey  = "Money"  ;
		private string recordPrefix  = "Record:"  ;
	private string musicKey  = "Music"  ;
	
		private string nickKey  = "nickKey"  ;
	private string savedKey  = "Saved"  ;
	
 
 		 public  void resetCommonSettings  (  )  {
						 availableMoney  = 200f   ;
			nextTrackId  = 0  ;
		}
			

 	public float getStoredRecord ( int trackId ) {
		// Track 3 reads key Record:3; PlayerPrefs returns 0 when no record was saved.
		return PlayerPrefs.GetFloat ( recordPrefix + trackId )   ;
 	}
 
	public void setStoredRecord ( float val, int trackId )  {
		PlayerPrefs.SetFloat ( recordPrefix + trackId, val )  ;
	}

	public void persistCurrentState (  )  {
		// Only this path also saves the nick that loadState reads back.
		persistState (  nextTrackId,  currentHullId,  currentWheelsId,  availableMoney )  ;
	PlayerPrefs.SetString ( nickKey,  nick );
	}
	
	public void persistState (  int trackIdv,  int hullIdv,  int wheelsIdv,  float moneyV  )  {
			PlayerPrefs.SetInt ( savedKey, 5 )  ;
			PlayerPrefs.SetFloat (   moneyKey,  moneyV )  ;
			PlayerPrefs.SetInt (  trackIdKey,  trackIdv )  ;
			PlayerPrefs.SetInt (  hullIdKey,  hullIdv )  ;
			PlayerPrefs.SetInt (  wheelsIdKey,  wheelsIdv )  ;
			print ( "Saved data: " + this.nextTrackId  + " " + this.currentHullId + " " +  this.currentWheelsId   )  ;
	}

	public  bool  canLoadCareer (  )  {
		var check = PlayerPrefs.GetInt ( savedKey )  ;
		if ( check   ==   5 )   {
			return  true  ;
		}
		return  false   ;
	}

	 public  bool  loadState () {
 		var check = PlayerPrefs.GetInt ( savedKey )  ;
		if ( check ==  5  )  {
			this.availableMoney = PlayerPrefs.GetFloat(moneyKey )  ;
			this.nextTrackId = PlayerPrefs.GetInt(trackIdKey )  ;
			this.currentHullId =   PlayerPrefs.GetInt(hullIdKey )  ;
			this.currentWheelsId   =   PlayerPrefs.GetInt(wheelsIdKey )  ;
			nick  = PlayerPrefs.GetString(nickKey )   ;
			print ( "Loaded data: " + this.nextTrackId  + " " + this.currentHullId + " " +  this.currentWheelsId   )  ;
			return  true   ;
			}
 			return  false  ;
	}

	void Awake () {
		// Surviving scene loads keeps one manager for the scripts that find it by name.
		DontDestroyOnLoad(this.gameObject);
		
		defaultGravity =   Physics.gravity ;
	}
	
	public  void  increaseMoney (  float moneyAmount  )  {
		availableMoney += moneyAmount  ;
		// From 200 with two 10 pickups, availableMoney is 220 and currentLevelMoney 20; cancelling
		// returns 200, confirming keeps 220.
		this.currentLevelMoney += moneyAmount  ;
	} 
	
	public  void  confirmMoney (  )  {
		this.currentLevelMoney = 0  ; //confirm money up till now
	}
	public  void  cancelCurrentLevelMoney (  )  {
		this.availableMoney -=   this.currentLevelMoney  ; //cancel money 
		this.currentLevelMoney = 0   ;
	}
	
	public  void resetGravity (  )  {
		Physics.gravity = this.defaultGravity  ;
	}
	
	
		public  void  setPlaying (  bool flag  )  {
			// On is 2 and off is 1, so 0, the value of a never-set key, can mean music on.
			PlayerPrefs.SetInt ( musicKey, flag? 2:1  )  ;
		}
	
 	public bool  shouldMusicPlay (  )  {
		var check = PlayerPrefs.GetInt ( musicKey  )  ;
		return (check == 2 || check == 0) ? true:false  ;
 	}
}
