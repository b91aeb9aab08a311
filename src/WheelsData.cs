/*
 * Fills three GUIText objects under /TextsWheels with this wheel set's public mass, price and
 * flying time when the component starts.
 */
using UnityEngine;

public class WheelsData : MonoBehaviour {

	public int wheelsIndex = 1;
	public float price = 10;
	public float massval = 1000.0f;
	public float flyingTime = 3.0f;

	// Use this for initialization
	 void Start () {
		GameObject.Find("/TextsWheels/MassText").guiText.text = "Mass: " + massval + "kg";
		GameObject.Find("/TextsWheels/PriceText").guiText.text = "Price: " + price + "$";
		GameObject.Find("/TextsWheels/FlyingText").guiText.text = "Flying time: " + flyingTime + "s";
		
	}

}
