/*
 * Swaps the object it sits on for a prefab instance with the same position, rotation, name and
 * parent; replaceWithIndex picks from hulls and skips negative indices.
 */
using UnityEngine;

public class ReplaceCar : MonoBehaviour {
	public Transform prefab;
	public Transform[] hulls;
	
	// Use this for initialization
	void Start () {
		Destroy(GetComponent<Rigidbody>());
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Replace(){
		if(prefab!=null){
			Transform newTransform = (Transform)Instantiate(prefab,transform.position,transform.rotation);
			
			Transform mapTransform = transform.parent;
			transform.parent = null;
			Destroy(gameObject);
			// Destroy is deferred to the end of the frame, so this name is still readable.
			newTransform.name = this.transform.name;
			newTransform.parent = mapTransform;
		}
	}
	
	public void replaceWith(Transform gobj){
		prefab = gobj;
		Replace();
	}
	
	public void replaceWithIndex(int ind){
		if(ind>=0 && hulls!=null){
			replaceWith(hulls[ind]);
		}
	}
}
