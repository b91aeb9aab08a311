/*
 * Drives an intro scene: when the car named RollingCar1Big enters this trigger, a banner slides
 * from where it stands to finalBannerPlace, and a few seconds later level 1 loads while OnGUI
 * draws a centered Loading... box. A touch or the Jump button skips straight to loading, and the
 * finished flag makes the load happen once.
 */
using UnityEngine;

public class CheckFallTextIntro : MonoBehaviour {

	 public  Transform  bannerToMove  ;
	public  Transform  finalBannerPlace  ;
	public  Vector3  sourcePos  = Vector3.zero  ;

	private  bool  moving   =   false ;
	private  float  speed  = 3f  ;
	private  float  elapsedTime  = 0f  ;
	private  int  defaultMargin  ;
	private  int  defaultLabelWidth  ;
	private  int  defaultLabelHeight  ;
	public  GUISkin  infoBoxSkin  ;
	private  bool  finished  =   false  ;
	
	void  Start (  )  {
		defaultMargin = 5  ;
		// On a 480-pixel-wide screen this is 1440/11 = 130 with integer division; wider screens
		// are capped at 200.
		defaultLabelWidth = Mathf.Min(Screen.width*3/11,200)  ;
		defaultLabelHeight = 20  ;		

	}
	
	 void  OnTriggerEnter (  Collider other  )  {
		// Ignoring later triggers keeps sourcePos at the banner's position when the move began.
		if ( moving )  return  ;
		GameObject go = GameObject.Find ( "RollingCar1Big" )  ;
		if ( other.attachedRigidbody )  {
			print ( "Car triggered"  )  ;
			if ( other.attachedRigidbody  ==  go.transform.root.rigidbody )  {
				print (  "start moving"  )   ;
				moving = true  ;
				sourcePos = bannerToMove.position  ;
			}
		}
	}
	
	void  finish (  )  {
		if ( !finished )  {
				finished = true  ;
				Application.LoadLevel(1)  ;
		}
	}
	void  OnGUI (  )  {
		GUI.skin = infoBoxSkin  ;
		if ( finished )  {
		 renderLoadingLabel (  )  ;
		}
	}
	
	private  void  renderLoadingLabel (  )  {
		int boxMargin = 2*defaultMargin  ;
		GUI.Box ( new Rect (Screen.width/2-defaultLabelWidth/2-defaultMargin, Screen.height/2-defaultMargin-defaultLabelHeight/2,defaultLabelWidth+boxMargin,defaultLabelHeight+boxMargin),string.Empty  ) ;
		GUI.Label( new Rect (Screen.width/2-defaultLabelWidth/2, Screen.height/2-defaultLabelHeight/2, defaultLabelWidth, defaultLabelHeight),"Loading..."  ) ;
	}
	
	 void  Update (  )  {
		bool finish = Input.touchCount > 0 || Input.GetButtonDown("Jump")  ;
		
		if ( finish && !this.finished )   {
			// this. is needed because the local bool named finish hides the method.
			this.finish (  )  ;
		}  else if ( moving )   {
			 elapsedTime += speed * Time.deltaTime  ;
			if ( Vector3.Distance (bannerToMove.position, finalBannerPlace.position) > 0.001f )  {
				bannerToMove.position = Vector3.Lerp ( sourcePos, finalBannerPlace.position,  elapsedTime  )  ;
			} else if ( elapsedTime >=7 )  {
				moving = false  ;
				this.finish (  )  ;
			}
		}
	}
}
