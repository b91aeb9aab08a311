using UnityEngine;

/// <summary>
/// This script should be attached on the wheels model that needs to visualise the given wheel transform.
/// The wheel transform will be the hit collider (normal or upside down).
/// </summary>
public class WheelsAlignment : MonoBehaviour {
	
	public WheelCollider CorrespondingCollider;
	public WheelCollider CorrespondingTopCollider;
	
	public GameObject SlipPrefab;
	
	private float RotationValue;
	
	private WheelCollider PreviousCollider;
	
	public bool upsideDown;
	public Vector3 currentHitNormal = Vector3.zero;
	
	void Start () {
		Debug.Log("Starting new wheels alignment");
		Debug.Log(CorrespondingCollider.name);
		Debug.Log(CorrespondingTopCollider.name);
	}
	
	void Update () {
		
		WheelCollider savedCollider = null;
		
		RaycastHit hit;
		WheelHit wheelHit;
		if (CorrespondingCollider.GetGroundHit(out wheelHit))
		{
			currentHitNormal = wheelHit.normal;
			
			savedCollider = CorrespondingCollider;
		} else if(CorrespondingTopCollider.GetGroundHit(out wheelHit)) {
			
			currentHitNormal = wheelHit.normal;
			
			savedCollider = CorrespondingTopCollider;
		} else {
			
			currentHitNormal = Vector3.zero;
			if(PreviousCollider != null) {
				savedCollider = PreviousCollider;
			} else {
				savedCollider = CorrespondingCollider;
			}
		}
		
		// A collider switch means the car has flipped. upsideDown is set here and FollowingCamera
		// clears it once it has turned the camera.
		if(PreviousCollider != savedCollider && PreviousCollider != null) {
			upsideDown = true;
		}
		
		PreviousCollider = savedCollider;
		
		WheelCollider col = savedCollider;
		
		// Calculate the position of the wheel, depending on the hit point of the wheel collider
		Vector3 Position = col.transform.TransformPoint(col.center);
		// The visual wheel sits on the ray hit, or hangs at full suspension travel when the ray
		// finds nothing.
		if (Physics.Raycast(Position, -col.transform.up, out hit, col.suspensionDistance + col.radius))
			transform.position = hit.point + col.transform.up * col.radius;
		else
			transform.position = Position - col.transform.up * col.suspensionDistance;
		
		// Calculate the rotation of the wheel according to the wheel collider rotation and the Rotation value
		transform.rotation = col.transform.rotation * Quaternion.Euler(RotationValue, 0, 0);
		
		// Increase the rotation due to the RPM (360 * RPM / 60 degrees per second)
		RotationValue += col.rpm * 6 * Time.deltaTime;
		
		// If the wheel is slipping, then create a slip prefab instance
		if (Mathf.Abs(wheelHit.sidewaysSlip) > 2.0f &&
		    SlipPrefab != null)
			Instantiate(SlipPrefab, wheelHit.point, Quaternion.identity);
		
	}
	
}
