/*
 * Pushes layer-14 objects that enter the trigger. A ray along the hose's forward finds the hit
 * point. An impulse of pushPower, aimed forward and slightly upward, is then applied there to the
 * root's rigidbody.
 */
using UnityEngine;

public class Hose : MonoBehaviour {
	
	
	int layerMask;
	public float pushPower = 8000;
	public float length = 7;
	
	
	// Use this for initialization
	void Start () {
		// Restricts the ray to layer 14.
		layerMask = 1 << 14;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.layer == 14){
			
			Debug.DrawRay(transform.position,transform.forward*length);
			RaycastHit hit;
			if(Physics.Raycast(transform.position,transform.forward,out hit,length,layerMask)){
				
				other.transform.root.rigidbody.AddForceAtPosition((transform.forward+0.1f*Vector3.up)*pushPower,hit.point,ForceMode.Impulse);
			}
			
		}
	}
	
}
