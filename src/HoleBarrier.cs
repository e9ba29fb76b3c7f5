/*
 * Puts displaced barriers back. Once a second it checks whether the first barrier has moved more
 * than about 2.24 units (squared distance 5) from its start. If so, it restores the local position
 * and rotation of every barrier five seconds later.
 */
using UnityEngine;

public class HoleBarrier : MonoBehaviour {
	public Transform[] barrierTransforms;
	private Vector3[] origionalPoses;
	private Quaternion[] origionalRots;
	
	private float resetDelay;
	
	private float longUpdateInterval = 1f;
	private float timeSinceLastLongUpdate;
	// Use this for initialization
	void Start () {
		origionalPoses = new Vector3[barrierTransforms.Length];
		origionalRots = new Quaternion[barrierTransforms.Length];
		for(int i=0;i<barrierTransforms.Length;i++){

			origionalPoses[i] = barrierTransforms[i].localPosition;
			origionalRots[i] = barrierTransforms[i].localRotation;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(timeSinceLastLongUpdate < longUpdateInterval){
			timeSinceLastLongUpdate += Time.deltaTime;
			if(timeSinceLastLongUpdate >= longUpdateInterval){
				
				// Resetting to zero keeps the check repeating every second.
				timeSinceLastLongUpdate = 0f;
				LongUpdate();
			}
		}
		if(resetDelay>0){
			resetDelay-=Time.deltaTime;
			if(resetDelay <= 0){
				for(int i=0;i<barrierTransforms.Length;i++){

					barrierTransforms[i].localPosition = origionalPoses[i];
					barrierTransforms[i].localRotation = origionalRots[i];
				}
			}
		}
		
	}
	
	
	void LongUpdate(){
		// No new countdown starts while one is running.
		if(resetDelay <= 0){
			if((barrierTransforms[0].localPosition - origionalPoses[0]).sqrMagnitude > 5){
				resetDelay = 5f;
			}
			
		}
	}
}
