/*
 * Flies the camera around the target through four points 400 units out and slightly raised. Each
 * leg between consecutive points is slerped over two seconds, since rotationSpeed is 0.5. After
 * the last leg the camera holds at the final point, sets finishedWork and shifts its gaze from the
 * target to the car.
 */
using UnityEngine;

public class TrackShowCamera : MonoBehaviour {

	public Transform target;
	public Transform carTransform;
	private Vector3[] roundVectors = new Vector3[4];
	private int currentVector = 0;
	private float distanceFromCenter = 400.0f;
	private float rotationSpeed = 0.5f;
	private float timeElapsed = 0.0f;
	public bool finishedWork;
	private bool needToSeeCar;
	public bool isCurrent = true;
	private Vector3 currentSource = Vector3.zero;
	private Vector3 currentTarget = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		roundVectors[0] = new Vector3(-1,0.2f,-1);
		roundVectors[1] = new Vector3(1,0.2f,0);
		roundVectors[2] = new Vector3(0,0.2f,1);
		roundVectors[3] = new Vector3(-1,0.2f,0);
		
		// Normalizing before scaling puts each point exactly distanceFromCenter from the target.
		// For example, (-1, 0.2, -1) has a length of about 1.428 beforehand.
		for(int i=0;i<roundVectors.Length;i++){
			roundVectors[i].Normalize();
			roundVectors[i] *= distanceFromCenter;
		}
		
		changeTargetAndSource();
		
		
		
	}
	
	// LateUpdate is called every frame, if the MonoBehaviour is enabled.
	void LateUpdate () {
		
		if(isCurrent == false) return;
		
		timeElapsed += Time.deltaTime*rotationSpeed;
		
		Vector3 goalPos = target.position;
		
		Vector3 calcPosition;
		if(!needToSeeCar){
			calcPosition = Vector3.Slerp(currentSource, currentTarget, timeElapsed);
			if(timeElapsed >= 1.0f){
				needToSeeCar = !changeTargetAndSource();
				timeElapsed = 0.0f;
			}
		}
		else{
			
			calcPosition = currentTarget;
		}
		
		calcPosition += goalPos;
		
		Vector3 watchPosition;
		if(!needToSeeCar){	
			watchPosition = goalPos;
		}
		else{
			finishedWork = true;
			watchPosition = Vector3.Lerp(goalPos, carTransform.position, timeElapsed);
		}
		
		transform.position = calcPosition;
		transform.LookAt(watchPosition,Vector3.up);
	}

	/// <summary>
	/// Steps to the next leg and returns true while one remains. At the last point it sets the
	/// source to the current target and returns false, which switches LateUpdate to turning toward
	/// the car.
	/// </summary>
	private bool changeTargetAndSource(){
		
		if(currentVector < roundVectors.Length-1){
			currentSource = roundVectors[currentVector];
			currentVector++;
			currentTarget = roundVectors[currentVector];
			return true;
		}
		
		currentSource = currentTarget;
		return false;
	}
	
	
}
