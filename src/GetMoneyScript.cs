/*
 * A money pickup: when the RollingCar1Big car's rigidbody enters the trigger, it adds moneyAmount
 * to the GameManager once and plays the impact clip. Then it shrinks the parent object away and
 * destroys it.
 */
using UnityEngine;

public class GetMoneyScript : MonoBehaviour {
	private  bool isGrabbed  ;
	public  AudioClip impact  ;

	public  float moneyAmount  = 10f  ;
	private  float startScale  = 1f  ;
	private  float scaleSpeed  = 5f  ;
	
	void  OnTriggerEnter ( Collider other  )  {
		if ( isGrabbed ) return ;
		GameObject go = GameObject.Find ( "RollingCar1Big" )  ;
		if ( other.attachedRigidbody )  {
			print ( "money has attached rigidbody"  )  ;
			if ( other.attachedRigidbody  ==  go.transform.root.rigidbody )  {
				  GameManagerScript gmScript = GameObject.Find( "GameManager" ).GetComponent ( typeof (GameManagerScript )  ) as GameManagerScript  ;
				gmScript.increaseMoney  ( moneyAmount )  ;
				isGrabbed = true  ;
				playSound (  )   ;
			}
		}
	}
	
	void  playSound (  )  {
		audio.PlayOneShot ( impact )  ;
	}
	
	void  Update (  )  {
		if ( isGrabbed ) {
			// At 5 per second the scale goes from 1 to 0 in 0.2 s; isGrabbed stops further
			// triggers in that time from paying again.
			startScale -= Time.deltaTime*scaleSpeed   ;
			if ( startScale > 0f )   {
				transform.parent.localScale = new Vector3 (startScale,startScale, startScale )   ;
			}  else  {
				Destroy ( transform.parent.gameObject  )  ;
			}
		}
	}
}
