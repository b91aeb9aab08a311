/*
 * Follows a target from the side in LateUpdate, only while isCurrent is set. Its position springs
 * toward an offset from the target with a velocity look-ahead. updateVectorUp picks an end
 * rotation and starts a state machine: state 1 turns to look at the target with the new up, state
 * 2 eases rotationModifier to plus or minus one, and state 3 slerps to the end rotation before
 * returning to state 0. RotateWorlds also reads rotationModifier.
 */
using UnityEngine;

public class SideCameraScript : MonoBehaviour {

	public bool isCurrent = false;
	public Transform target;
	private bool targetLock = false;
	public bool finishedApproximation;
	
	private float currentRotationZ = 0.0f;
	
	private int rotationState;
	
	private float rotationTime;
	
	private float heightOffset = 5.0f;
	private float distanceModifier = 1.0f;
	private float velocityLookAhead = 0.2f;
	
	private Vector2 maxLookAhead = new Vector2(0.2f, 0.2f);
	
	private float distance = 30.0f;
	private float springiness = 4.0f;
	
	Quaternion rotationVect = Quaternion.identity;
	
	private Vector3 startPosition = Vector3.zero;
	
	private Vector3 currentVectorUp = Vector3.zero;
	private Vector3 destVectorUp = Vector3.zero;
	
	
	private Vector3 targetPos = Vector3.zero;
	
	
	public float rotationModifier = 1.0f;
	private float destRotationModifier = 1.0f;
	
	private float startRot = 10.0f;
	private float rotX = 10.0f;
	private float rotY = 30.0f;
	
	Quaternion sourceRotation = Quaternion.identity;
	
	// Use this for initialization
	void Start () {	
		rotationVect = Quaternion.Euler(rotX,rotY,currentRotationZ);
		startPosition = transform.position;
		
		
		destVectorUp = Vector3.up;
		destRotationModifier = 1f;
		
		
		
	}
	
	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update () {
			
	}
	
	void LateUpdate () {
		
		if(isCurrent == false) return;
		
		
		Vector3 goalPos = GetGoalPosition();
		
		// Lerping by deltaTime times springiness closes a share of the gap each frame, about 7% at
		// 60 fps, so the camera trails and settles.
		transform.position = Vector3.Lerp(transform.position, goalPos, Time.deltaTime * springiness);
		if(rotationState == 0){
			if(Vector3.Distance(transform.eulerAngles, rotationVect.eulerAngles) > 0.001f){
				transform.rotation = Quaternion.Slerp(transform.rotation, rotationVect, Time.deltaTime*springiness);
			}
			else finishedApproximation = true;
		}
		
		updateUpVector();
		
	}
	
	public void resetCamera(){
		transform.position = startPosition;
		updateVectorUp(Vector3.up);
		rotationModifier = 1.0f;
		rotationState = 0;
	}
	
	Vector3 GetGoalPosition() {
		if(!target)
			return transform.position;
		
		// The offset is (-4, 5, -30) when upright. With rotationModifier -1 it becomes (-4, -5,
		// 30), which puts the camera below and on the other side.
		Vector3 goalPosition = target.position + new Vector3(-4,(heightOffset * rotationModifier),-distance*distanceModifier*rotationModifier);
		Vector3 vel = Vector3.zero;
		Rigidbody rigidBody = target.GetComponent<Rigidbody>();
		if(rigidBody){
			vel = rigidBody.velocity;
		}
		Vector3 lookAhead = vel*velocityLookAhead;
		// Zeroing z keeps the look-ahead in the screen plane, so speed does not change the
		// camera's depth.
		lookAhead.z = 0;
		goalPosition += lookAhead;
		
		return goalPosition;
	}
	
	public void updateVectorUp(Vector3 destVectUp){
		
		startRot = 0.5f;
		
		destVectorUp = destVectUp;
		applyRotationChange();
	}
	
	void applyRotationChange(){
		float endRot = 0;
		// Only exactly up or exactly down picks a new end rotation and modifier. Any other vector
		// keeps the previous ones but still restarts the state machine.
		if(destVectorUp == -Vector3.up){
			endRot = 180;
			destRotationModifier = -1.0f;
			rotationVect = Quaternion.Euler(-rotX, 180-rotY, endRot);
			
		}
		else if(destVectorUp == Vector3.up){
			endRot = 0;
			destRotationModifier = 1.0f;
			rotationVect = Quaternion.Euler(rotX,rotY,endRot);
		}
		rotationState = 1;
		rotationTime = 0;
	}
	
	void updateUpVector(){
		
		
		
		if(rotationState == 1){
			Quaternion source = transform.rotation;
			transform.LookAt(target.position, destVectorUp);
			Quaternion rotateDest = transform.rotation;
			
			rotationTime += Time.deltaTime * springiness;
			// The source rotation is re-read every frame while rotationTime grows from zero, so
			// the turn eases in. State 2 begins once the angles match within 0.001.
			transform.rotation = Quaternion.Slerp(source, rotateDest, rotationTime);
			if(Vector3.Distance(transform.eulerAngles, rotateDest.eulerAngles) < 0.001f){
				Debug.Log ( "Changing state to 2");
				rotationState = 2;
			}
		}
		else if(rotationState == 2){
			
			if(Mathf.Abs(rotationModifier - destRotationModifier) > 0.01f){
				rotationModifier = Mathf.Lerp(rotationModifier,destRotationModifier,Time.deltaTime*springiness);
				transform.LookAt(target.position, destVectorUp);
			}
			else{
				Debug.Log ( "Changing state to 3");
				rotationState = 3;
				rotationTime = 0;
				sourceRotation = transform.rotation;
			}
		}
		else if(rotationState == 3){
			if(rotationTime < 1.0f){
				rotationTime += Time.deltaTime*springiness;
				transform.rotation = Quaternion.Slerp(sourceRotation, rotationVect, rotationTime);
			}
			else{
				Debug.Log ( "Changing state to 0");
				rotationState = 0;
			}
		}
	}
	
	
}
