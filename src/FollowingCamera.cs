/*
 * Chase camera that works only while isCurrent. It sits behind the target along its smoothed
 * velocity, lifted along the smoothed ground normal, and widens its view with speed. It looks at
 * the target with an up vector that follows the wheels' contact normal, or is animated in two
 * stages after an upside-down report. Right after start it eases into place, then locks on each
 * frame.
 */
using UnityEngine;

public class FollowingCamera : MonoBehaviour
{	
	public float	height	= 2.0f;
	public float	positionDamping	= 0.5f;
	public float	velocityDamping	= 0.5f;
	public LayerMask ignoreLayers  = -1;
	public WheelsAlignment targetWheel  ;
	public Transform target  ;
	private float lastTimeVelocitySignChange  ;
private	float neededSignTime  = 0.01f  ;
	private	float previousSign  = 2f  ;
	private	RaycastHit hit  = new RaycastHit(  )  ;
	private	ReversibleGravity gravityScript  ;
	private	Vector3 newTargetPosition  = Vector3.zero  ;
	private	Vector3 prevVelocity  = Vector3.right  ;
	private	LayerMask raycastLayers  = -1  ;
	private Vector3 currentVelocity  = Vector3.zero  ;
	private Vector3 prevNormal   =  Vector3.up  ;
	 private Vector3 sourceCameraUpVector  = Vector3.zero  ;
	 private Vector3 targetCameraUpVector  = Vector3.zero  ;
	private Vector3 lasttargetdirection  = Vector3.zero  ;
	private float sourceRotationX  = -1f  ;
	private float targetRotationX  = -1f  ;
	private float stepChange  ;
	private Vector3 topVect   =   Vector3.up  ;
	private float currentZAngle  =  -1f  ;
	private Vector3 srcTopVect   =   Vector3.up  ;
	private Vector3 targetTopVect   =   Vector3.up  ;
	private  float  animTime  ;
	private  Vector3 firstStepCameraChangeVect  = Vector3.forward  ;
	private Transform arrow  ;
	public  bool  isCurrent  ;
	public  bool  finishedApproximation  ;
	private Vector3 destPosition  = Vector3.zero  ;
	private float approxTime  ;
	private float firstFollowingSpeed  = 0.5f  ;

	void Start ()
	{
		raycastLayers  = ~ignoreLayers;
		newTargetPosition   =  target.position  ;
		
		gravityScript  = GetComponent ( typeof ( ReversibleGravity ) ) as ReversibleGravity  ;
	}
	

	void FixedUpdate ()
	{
	}
	

	 void LateUpdate ()
	{
	//update the camera only for current target
		if ( !this.isCurrent)  return  ;
		currentVelocity  = Vector3.Lerp (prevVelocity,  target.root.rigidbody.velocity,  velocityDamping * Time.deltaTime);
		
		if ( currentVelocity   ==  Vector3.zero )  {
			// A zero vector would normalize to zero and put the camera on the target, so a small x
			// is forced.
			currentVelocity.x = 0.1f   ;
		}
		
		prevVelocity = currentVelocity  ;
		
		// At 50 units/s speedLength is 0.5, giving a 63.5 degree field of view and a distance of
		// 8.5 behind the target.
		var speedLength  =   Mathf.Clamp01(target.root.rigidbody.velocity.magnitude / 100f)  ;
		camera.fieldOfView = Mathf.Lerp (55f,72f, speedLength  )  ;
		float posDiff = Mathf.Lerp (7.5f,9.5f, speedLength  )  ;
		
		
		currentVelocity = currentVelocity.normalized ;
		
		newTargetPosition  = target.position  ;
		
		Vector3 destPosition = newTargetPosition  - currentVelocity * posDiff   ;



		if ( targetWheel  !=  null && targetWheel.currentHitNormal !=   Vector3.zero)  {
			prevNormal = Vector3.Slerp (prevNormal,  targetWheel.currentHitNormal,positionDamping * Time.deltaTime);
			
			 if ( targetWheel.upsideDown )    {
			 	// A flip starts only when the current up vector and the new normal point to
			 	// opposite halves in y; clearing the flag lets one report start at most one
			 	// animation.
			 	if ( Mathf.Sign(topVect.y)!=Mathf.Sign(targetWheel.currentHitNormal.y))  {
			 		targetTopVect = targetWheel.currentHitNormal  ;
			 		srcTopVect = topVect  ;
			 		stepChange = 1f  ;
			 		animTime = 0f  ;
			 	}
			 	targetWheel.upsideDown = false  ;
			 }  else  {
			 	topVect = prevNormal.normalized   ;
			 }
		}

		// Dropping z keeps the 2-unit lift inside the x-y plane.
		prevNormal = new Vector3 ( prevNormal.x, prevNormal.y, 0f )  ;
		prevNormal.Normalize (  )  ;
		

		destPosition += prevNormal * 2f  ;

		if (!finishedApproximation)  {
			// approxTime reaches 1 after 2 s at 0.5 per second; since Lerp starts from the current
			// position each frame, the camera closes in ever faster until it is placed exactly.
			approxTime   +=   firstFollowingSpeed*Time.deltaTime   ;
			transform.position  = Vector3.Lerp ( transform.position, destPosition, approxTime   )  ;
			updateCameraOrientation ()  ;
			transform.LookAt (  newTargetPosition,  topVect )  ;  
			if (approxTime >=1)  this.finishedApproximation = true   ;
		}  else  {
			transform.position  = destPosition  ;
			updateCameraOrientation (  )  ;
			transform.LookAt (  newTargetPosition,  topVect )  ;  
		}
	}
	
	/// <summary>
	/// Cancels any up-vector animation and restores world up.
	/// </summary>
	public  void  resetCamera (  )  {
		stepChange = 0f  ;
		topVect = Vector3.up  ;
	}
	
	/// <summary>
	/// Stage 1 turns the up vector from srcTopVect to Vector3.forward and stage 2 from there to
	/// targetTopVect, so a turn of up to 180 degrees is made as two smaller ones. With
	/// positionDamping 0.5 each stage takes about 2 s, and stage 2 can begin in the same call that
	/// ends stage 1.
	/// </summary>
	private  void  updateCameraOrientation (  )  {
		//first approximation
		if ( stepChange == 1f   )  {
			if ( Vector3.Distance (topVect, firstStepCameraChangeVect) > 0.01f )   {
				animTime  += positionDamping *Time.deltaTime ;
				topVect = Vector3.Slerp (srcTopVect,  firstStepCameraChangeVect,  animTime  ) ;
			}  else  {
				stepChange = 2f  ;
				srcTopVect = topVect  ;
				animTime = 0f  ;
			}
		}
		
		
		//second approximation
		if ( stepChange == 2f   )  {
			if ( Vector3.Distance (topVect, targetTopVect) > 0.01f )   {
				animTime  += positionDamping *Time.deltaTime ;
				topVect = Vector3.Slerp (srcTopVect,  targetTopVect,  animTime  ) ;
			}  else  {
				stepChange = 0f   ;
			}
		}
		
	}
}
