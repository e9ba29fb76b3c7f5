/*
 * Makes a tree sway when a car tagged Car hits it. The collision sets an axis and a speed. Update
 * then tilts the tree away from the hit, slows the tilt, and swings the tree back until
 * bouncedPercent returns to zero and the start rotation is restored. New hits are ignored until
 * the sway ends.
 */
using UnityEngine;

public class BouncyTree : MonoBehaviour {
	
	
	private Transform myTransform;
	
	private Vector3 initialRot;
	private Vector3 bouncedRot;
	private Vector3 rotateAxis;
	
	
	private float bouncedPercent=0;
	private bool isBouncingUp=false;
	
	private bool isBouncingBack=false;
	
	private float bounceSpeed=0;
	private float firstBounceSpeed = 30f;
	private float bounceAccel = 20f;
	
	private float timeSinceStartBouncing = 0f;
	private float carSpeed = 0f;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
		
		initialRot = transform.rotation.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		float _deltaTime = Time.deltaTime;
		if(isBouncingUp){
			timeSinceStartBouncing += _deltaTime;
			// Launch speed scales with car speed and falls linearly. At carSpeed 30 it starts at
			// 30 and reaches zero after 1.5 s, leaving bouncedPercent at 22.5.
			bounceSpeed = carSpeed/30f*firstBounceSpeed - bounceAccel*timeSinceStartBouncing;
			bouncedPercent += bounceSpeed*_deltaTime;
				
			myTransform.RotateAround(rotateAxis, (5f*bounceSpeed*_deltaTime)/180);
			if(bounceSpeed<=0){
				isBouncingUp = false;
				isBouncingBack = true;
				timeSinceStartBouncing = 0f;
			}
		}else if(isBouncingBack){
			timeSinceStartBouncing += _deltaTime;
			// Return speed grows from zero at the same rate, so the 22.5 from that example drains
			// in another 1.5 s.
			bounceSpeed = bounceAccel*timeSinceStartBouncing;
			bouncedPercent -= bounceSpeed*_deltaTime;

			if(bouncedPercent<=0 ){
				// Snapping to the saved Euler angles removes any tilt left over from the per-frame
				// rotation steps.
				myTransform.rotation  = Quaternion.Euler(initialRot);
				isBouncingBack = false;
			}else{
				myTransform.RotateAround(-rotateAxis, (5f*bounceSpeed*_deltaTime)/180);
			}
				
		
		}
		
	}
	
	void OnCollisionEnter(Collision collisionDetail){
		if(!isBouncingUp && !isBouncingBack &&  collisionDetail.transform.gameObject.tag == "Car" ){
			carSpeed = collisionDetail.transform.root.GetComponentInChildren<Car>().CurrentSpeed;
			Debug.Log("carSpeed: "+carSpeed);
			Vector3 bouncedDirection = collisionDetail.contacts[0].normal;
			// A horizontal axis perpendicular to the contact normal, so the tree leans along the
			// hit direction.
			rotateAxis = -Vector3.Cross(bouncedDirection,Vector3.up);
			bouncedRot = Quaternion.AngleAxis(30,rotateAxis)*initialRot;
			isBouncingUp= true;
			
			timeSinceStartBouncing = 0f;
		}
	}
}
