/*
 * Each frame, if the game manager enables reverse gravity and the car settings allow control, a
 * Jump press or an upward swipe flips the global physics gravity. It then hands the side camera
 * the new up direction, the unit vector opposite to gravity.
 */
using UnityEngine;

public class ReversibleGravity : MonoBehaviour {

	private LevelAndCarSettings levelSetts;
	private SideCameraScript sideCamera;
	private float beginSwipeY;
	private GameManagerScript gscript;
	
	// Use this for initialization
	void Start () {
		levelSetts = GetComponent<LevelAndCarSettings>();
		gscript = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
		sideCamera = GameObject.Find("Main Camera").GetComponent<SideCameraScript>();
	}
	
	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update () {
		applyGravityChange();
	}
	
	public void ReverseGravity(){
		Physics.gravity = -Physics.gravity;
		Vector3 vectUp = -Physics.gravity;
		vectUp.Normalize();
		Debug.Log("Update up vect: "+vectUp);
		sideCamera.updateVectorUp(vectUp);
	}
	
	void applyGravityChange(){
		if(gscript.hasReverseGravity){
			// The non-short-circuit | runs the swipe check every frame, so a touch start is still
			// recorded on frames when Jump is pressed.
			bool swipeUp = Input.GetButtonDown("Jump")|determineSwipeUp();
			if(swipeUp && levelSetts.canControl()){
				ReverseGravity();
			}
		}
	}
	
	bool determineSwipeUp(){
		if(Input.touchCount > 0){
			if(Input.GetTouch(0).phase == TouchPhase.Began)
				beginSwipeY = Input.GetTouch(0).position.y;
			if(Input.GetTouch(0).phase == TouchPhase.Ended){
				// A swipe counts only if the finger ends more than half the screen height above
				// where it began; on a 1080-pixel screen that is a rise of more than 540 pixels.
				if((Input.GetTouch(0).position.y - beginSwipeY)>(Screen.height/2)){
					return true;
				}
			}
		}
		return false;	
	}
	
}
