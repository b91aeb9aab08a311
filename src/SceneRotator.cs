using UnityEngine;


public class SceneRotator : MonoBehaviour {

	public float rotationSpeed = 5.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update () {
		// Scaled by deltaTime, so rotationSpeed is in degrees per second around this object's own
		// up axis.
		transform.Rotate(Vector3.up*Time.deltaTime*rotationSpeed);
	}
}
