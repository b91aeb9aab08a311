using UnityEngine;

public class ReplaceCrates : MonoBehaviour {

	public Transform prefab;
	public Transform car;
	private bool alreadyChanged;
	private float changeDistance  = 100.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update () {
		float distance = Vector3.Distance(car.position, transform.position);
		if(!alreadyChanged && distance <= changeDistance){
			// Set before Replace so the swap is tried at most once, even when no prefab is
			// assigned and nothing is replaced.
			alreadyChanged = true;
			Replace();
		}
	}
	
	void Replace(){
		if(prefab != null){
			Transform instance = (Transform)Instantiate(prefab, transform.position, transform.rotation);
			instance.parent = transform.parent;
			Destroy(this.gameObject);
		}
	}
}
