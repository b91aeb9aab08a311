/*
 * Replaces this wheel object with a copy of a prefab at the same position and rotation, under the
 * same parent and with the same name. It then passes the new instance to a LevelAndCarSettings on
 * that parent if one is found.
 */
using UnityEngine;

public class ReplaceWheels : MonoBehaviour {

	public Transform prefab;
	public Transform[] wheels;
	
	// Use this for initialization
	void Start () {
		Destroy(GetComponent<Rigidbody>());
	}
	
	// Update is called every frame, if the MonoBehaviour is enabled.
	void Update () {
	}
	
	public void Replace(){
		if(prefab != null){
			Transform instance = (Transform)Instantiate(prefab, transform.position, transform.rotation);
			instance.parent = transform.parent;
			instance.name = transform.name;
			// Destroy is deferred until the end of the frame, so the settings update below still
			// runs after it.
			LevelAndCarSettings lasettings = instance.parent.GetComponent<LevelAndCarSettings>();
			Destroy(this.gameObject);
			Debug.Log("Wheels updating");
			if(lasettings != null){
				lasettings.updateWheelsChanged(instance);
			}
		}
	}
	
	public void replaceWith(Transform gobj){
		prefab = gobj;
		Replace();
	}
	
	public void replaceWithIndex(int ind){
		Debug.Log("Has to replace with ind: "+ind);
		if(ind >= 0 && wheels!=null){
			Debug.Log("Replacing...");
			replaceWith(wheels[ind]);
		}
	}
}
