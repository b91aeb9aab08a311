/*
 * When it starts, shows this hull's mass, price, aero resistance and reverse-gravity flag in four
 * GUIText objects found under /Texts, e.g. Mass: 1000kg and Price: 10$ with the defaults.
 */
using UnityEngine;

public class HullData : MonoBehaviour {
	public  int hullIndex  = 1 ;	
	public  float  price  = 10f  ; //price
	public  float  massval  = 1000f  ; //mass
	public  float  aresist  = 0.1f  ; //aero resistance
	public  bool  reverseGravity  ;
	
	void  Start (  )  {
		GameObject massText = GameObject.Find ("/Texts/MassText" )  ;
		GameObject priceText = GameObject.Find ("/Texts/PriceText" )  ;
		GameObject aeroResistText = GameObject.Find ("/Texts/AeroText" )  ;
		GameObject reversibleText = GameObject.Find ("/Texts/ReversibleText" )  ;
		massText.guiText.text = "Mass: " + massval  + "kg"  ;
		priceText.guiText.text = "Price: " + price  + "$"  ;
		aeroResistText.guiText.text = "Aero. Resistance: " + aresist  ;
		reversibleText.guiText.text = "Reverse Gravity: " + ( reverseGravity? "yes":"no" )  ;
	}
}
