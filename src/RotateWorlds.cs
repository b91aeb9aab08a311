/*
 * Turns this object around the target's position about the world Z axis. It uses the vertical
 * input axis when that is nonzero and device tilt otherwise, multiplied by the side camera's
 * rotationModifier, so the direction inverts while the camera is flipped for reversed gravity.
 */
using UnityEngine;

public class RotateWorlds : MonoBehaviour {

	public Transform target;
	public WheelsAlignment targetWheel;
	public Transform camera;
	
	private LevelAndCarSettings levelSetts;
	
	private float degrees = 50.0f;
	private Vector3 lastNormal = Vector3.up;
	
	
	float maxTilt = 10.0f;
	float currRot;
	float startRotation = -100.0f;
	public float currentAccelerometrY;
	private SideCameraScript sideCamera;
	private float val;
	// Use this for initialization
	void Start () {
		levelSetts = GameObject.Find("RollingCar1Big").GetComponent<LevelAndCarSettings>();
		sideCamera = GameObject.Find("Main Camera").GetComponent<SideCameraScript>();
	}
	
	/// <summary>
	/// Swaps the accelerometer axes and takes the first reading as neutral tilt, with -100 marking
	/// it unset. It then eases toward the tilt offset times maxTilt by 20% per call. For example,
	/// an offset of 0.5 aims at 5, so from 0 the first call returns 1.
	/// </summary>
	float handleAccelometer()
	{
		Vector3 accel = Input.acceleration;
		
		float oldX = accel.x;
		accel.x = -accel.y;
		accel.y = oldX;
		if (startRotation==-100.0f)
			startRotation = accel.y;
		
		val = startRotation - accel.y;
		currentAccelerometrY = Mathf.Lerp(currentAccelerometrY, val, 0.2f);
		
		currRot = Mathf.Lerp(currRot, val*maxTilt,0.2f);
	 
		return currRot;
	}
	
	/// <summary>
	/// Resetting the sentinel makes the next accelerometer reading the new neutral tilt.
	/// </summary>
	public void setDefaultRotation(){
		currentAccelerometrY = 0f;
		startRotation = -100.0f;
	}
	
	void Update () {
		float move = Input.GetAxisRaw("Vertical") * Time.deltaTime;
		
	    if(levelSetts == null || !levelSetts.canControl()) return;
		
		if(targetWheel != null && targetWheel.currentHitNormal != Vector3.zero){
			lastNormal = targetWheel.currentHitNormal;
		}
		
		float rotateValue = -degrees*move;
		
		if(rotateValue == 0)
		{
			levelSetts.currentAccel = handleAccelometer();
			rotateValue = levelSetts.currentAccel;
		}
		if(rotateValue != 0){
			rotateValue *= sideCamera.rotationModifier;
			transform.RotateAround(target.position, Vector3.forward, rotateValue);
		}
	}
	
	public void rotateAroundCar(float val){
		transform.RotateAround(target.position, Vector3.forward, val);
	}
}
