/*
 * Drops a container from its parent to the ground. After a delay it is unparented and falls with
 * growing speed to lowestHeigh, then shows an impact effect. After three more seconds it returns
 * to its saved local position under the parent and deactivates. A shadow plane shrinks and shifts
 * with the height each frame.
 */
using UnityEngine;

public class DropingContainer : MonoBehaviour {
	
	Transform myTransform;
	private Vector3 origionalLocaPos;
	private Transform parentTransform;
	
	public Transform shadowPlane;
	private Vector3 origionalLocalScale;
	private bool isDropping = false;
	private float lowestHeigh = 1.5f;
	private float currentDropVelocity = 10f;
	
	
	private float disappearDelay=5;
	private float dropDelay = 1;
	/// <summary>
	/// Saves the parent and local position in Awake so ResetPosition can restore them after each
	/// drop.
	/// </summary>
	void Awake(){
		parentTransform = transform.parent;
		myTransform = transform;
		origionalLocalScale = new Vector3(2.5f,1f,0.8f);
		origionalLocaPos = myTransform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		
		
		
		
		
		
		// The starting value of 1 lets a freshly enabled container fall after one second, even
		// without a call to Drop.
		if(dropDelay>0){
			dropDelay-= Time.deltaTime;
			if(dropDelay<=0){
				myTransform.parent = null;
				isDropping = true;
			}
		}
		if(isDropping){
			Dropping(Time.deltaTime);
		}else{
			// Counts down only after impact, when disappearDelay has been set to 3.
			if(disappearDelay>0){
				disappearDelay -= Time.deltaTime;
				if(disappearDelay<=0){
					ResetPosition();
					gameObject.SetActive(false);
				}
			}
		}
		
		
		float deltaLengh = myTransform.position.y - lowestHeigh;
		// At 20 units above lowestHeigh the shadow is half size; at ground level it is full size.
		shadowPlane.localScale = origionalLocalScale/(deltaLengh/20 + 1);
		shadowPlane.localPosition = new Vector3(shadowPlane.localPosition.x,shadowPlane.localPosition.y,-deltaLengh-5.5f);
		
	}
	
	public void Drop(){
		dropDelay = 2;
		currentDropVelocity = 0;
	}
	
	void Dropping(float deltaTime){
		// Fall speed grows by 5 units per second, every second.
		currentDropVelocity += 5f*deltaTime;
		if(myTransform.position.y - currentDropVelocity >= lowestHeigh){
			myTransform.position += Vector3.down*currentDropVelocity*deltaTime;
			
		}else{
			// Clamps to ground height so the fall never ends below lowestHeigh.
			myTransform.position = new Vector3(myTransform.position.x,lowestHeigh,myTransform.position.z);
		}
		
		if(myTransform.position.y<=lowestHeigh){
			
			// Create a big effect here
			EffectManager.ShowEffect(GraphicalEffect.ImpactGround,myTransform.position+Vector3.up*0.21f,6f); ;
			
			
			isDropping = false;
			disappearDelay = 3;
		}
	}
	
	public void ResetPosition(){
		myTransform.parent = parentTransform;
		myTransform.localPosition = origionalLocaPos;
	}
}
