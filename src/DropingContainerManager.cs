/*
 * Slides a platform through a looped series of straight moves from firstPositions to lastPositions
 * at slideSpeed. Separately, it re-enables each listed container every ten seconds and calls its
 * Drop, with staggered starts. lastPositions must be at least as long as firstPositions.
 */
using UnityEngine;

public class DropingContainerManager : MonoBehaviour {
	
	
	Transform myTransform;
	public Vector3[] firstPositions;
	public Vector3[] lastPositions;
	public float slideSpeed;
	
	private float phaseDuration;
	private float timeSincePhaseStart;
	private int phaseNo = 0;
	private int phaseCount;
	
	
	public Transform[] dropingContainerTransforns;
	private DropingContainer[] dropingContainerScripts;
		
	private float[] timeSinceLastDrops;
	private float dropInterval = 10;
	
	
	void Awake(){
		phaseCount = firstPositions.Length;
		myTransform = transform;
		
	}
	
	// Use this for initialization
	void Start () {
		timeSinceLastDrops = new float [dropingContainerTransforns.Length];
		dropingContainerScripts = new DropingContainer[dropingContainerTransforns.Length];
		
		for(int i=0;i<timeSinceLastDrops.Length;i++){
			// The integer range is 0 to 9, so each container first drops after 1 to 10 seconds.
			timeSinceLastDrops[i] = Random.Range(0,10);
			dropingContainerScripts[i] = dropingContainerTransforns[i].GetComponent<DropingContainer>();
		}
		
		if(phaseCount>0){
			StartNewPhase();
		}
		
				
		
	}
	
	// Update is called once per frame
	void Update () {
		for(int i =0;i<timeSinceLastDrops.Length;i++){
			timeSinceLastDrops[i] += Time.deltaTime;
			if(timeSinceLastDrops[i]>=dropInterval){
				timeSinceLastDrops[i] -= dropInterval;
				dropingContainerTransforns[i].gameObject.SetActive(true);
				dropingContainerScripts[i].Drop();
			}
		}
		if(phaseCount>0){	
			Sliding(Time.deltaTime);
		}
	}
	
	void StartNewPhase(){
		// Incrementing before use means the first phase run is index 1, not 0. With three phases
		// the order is 1, 2, 0, 1 and so on.
		phaseNo++;
		if(phaseNo>=phaseCount){
			phaseNo-=phaseCount;
		}
		// Phase length is distance over speed: 20 units at slideSpeed 5 gives 4 seconds.
		phaseDuration = Vector3.Distance(lastPositions[phaseNo],firstPositions[phaseNo])/slideSpeed;
		timeSincePhaseStart = 0;
	}
	
	void Sliding(float _deltaTime){
		// Position is set before time advances, so each frame shows the start of its step. Lerp
		// caps the factor at 1.
		myTransform.position = Vector3.Lerp(firstPositions[phaseNo],lastPositions[phaseNo],timeSincePhaseStart/phaseDuration);
		timeSincePhaseStart += _deltaTime;
		if(timeSincePhaseStart >= phaseDuration){
			StartNewPhase();
		}
	}
}
