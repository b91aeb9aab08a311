/*
 * When a collider belonging to the RollingCar1Big car's root rigidbody enters this trigger, tells
 * the car's LevelAndCarSettings, if it has one, that the level is finished.
 */
using UnityEngine;

public class CheckFinishScript : MonoBehaviour {

	void  OnTriggerEnter ( Collider other )  {
		GameObject go = GameObject.Find( "RollingCar1Big" );
		LevelAndCarSettings lvlCarSettings = go.GetComponent(typeof (LevelAndCarSettings)) as LevelAndCarSettings  ;
		if ( other.attachedRigidbody )  {
			print ( "Collider has attached rigidbody"  )  ;
			if ( other.attachedRigidbody  ==  go.transform.root.rigidbody &&  lvlCarSettings != null)  {
 					lvlCarSettings.finished(  )   ;
				}
		}
	}
}
