/*
 * Records how far the club tip moved horizontally in the last frame, for reading through
 * LastMovement. The value is per frame, so it scales with frame time.
 */
using UnityEngine;

public class Club : MonoBehaviour {
	
	
	private Vector3 lastTipPosition;
	
	public Transform clubTipTransform;
	
	private Vector3 lastMovement = Vector3.zero;
	// Use this for initialization
	void Start () {
		lastTipPosition = clubTipTransform.position;
	}
	
	// Update is called once per frame
	void Update () {
		GetLastMovement();
	}
	
	public Vector3 LastMovement{
		get{
			return lastMovement;
		}
	}
	
	void GetLastMovement(){
		lastMovement =  clubTipTransform.position - lastTipPosition;
		lastTipPosition = clubTipTransform.position;
		
		// Vertical motion is dropped.
		lastMovement.y = 0f;
	}
}
