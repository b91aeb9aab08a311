/*
 * Bobs the object along its local y axis between two endpoints set in Start. It moves up in state
 * 1 and down in state 2, switching when an end is reached.
 */
using UnityEngine;

public class ArrowUpScript : MonoBehaviour {

	private  float  moveTime ;
	private  Vector3  posMax  = Vector3.zero ;
	private  Vector3  posMin  = Vector3.zero  ;
	public  float  move  = 3f  ;
	public  float  speedFactor  = 10f  ;
	private  int  state  = 1  ;
	
	void  Start (  )  {
		 posMax  =  new  Vector3 (  transform.localPosition.x,  transform.localPosition.y + move,  transform.localPosition.z );
		 posMin  =  new  Vector3 (  transform.localPosition.x,  transform.localPosition.y - move,  transform.localPosition.z  );
	}
	
	void  Update (  )  {
 
		// With speedFactor 10, t reaches 1 after about 0.1 s; Lerp clamps t there, so the object
		// rests on the endpoint until the distance test switches state and restarts t at 0.
		moveTime += Time.deltaTime * speedFactor  ;
		if ( state == 1 )  {
			transform.localPosition = Vector3.Lerp ( posMin,  posMax,  moveTime  );
			if ( Vector3.Distance (transform.localPosition,  posMax ) < 0.01f )   {
				moveTime = 0f  ;
				state  = 2  ;
			}
		}  else if ( state  == 2 )  {
			transform.localPosition = Vector3.Lerp ( posMax,  posMin,  moveTime  );
			if ( Vector3.Distance (transform.localPosition,  posMin ) < 0.01f )   {
				state = 1  ;
				moveTime = 0f  ;
			}
		}
	}
}
