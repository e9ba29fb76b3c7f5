/*
 * Spawns cyclones one at a time. A single timer fires CreateCyclone once, then stays stopped until
 * OnCycloneDisappear resets it with a fresh random wait. Waypoints are read from pathTransforms in
 * Awake and handed to every cyclone with speed 5.
 */
using UnityEngine;

public class CycloneManager : MonoBehaviour {
		
	/// <summary>
	/// OnCycloneDisappear reaches the instance through this field, which is set in Awake.
	/// </summary>
	private static CycloneManager staticScript;
	private float timeSinceLastCyclone;
	public Transform[] pathTransforms;
	private Vector3[] path;
	private Vector3 startPoint = new Vector3(-180f,0,-500f);
		private Vector3[] endPoints = new Vector3[]{
			new Vector3(-50,0,-80),
			new Vector3(-30,0,-80),
			new Vector3(-10,0,-80),
			new Vector3(10,0,-80),
			new Vector3(30,0,-80),
			new Vector3(50,0,-80),
		};
	
	private float largestCycloneInterval = 10f;
	private float cycloneInterval = 1f;
	// Use this for initialization
	void Awake () {
		staticScript = this;
		path = new Vector3[pathTransforms.Length];
		for(int i=0;i<path.Length;i++){
			path[i] = pathTransforms[i].position;
		}
	}
	
	void Start(){
	}
	// Update is called once per frame
	void Update () {
		// The timer only advances while below the interval, so after a spawn it halts until reset.
		if(timeSinceLastCyclone< cycloneInterval){
			timeSinceLastCyclone+=Time.deltaTime;
			if(timeSinceLastCyclone >= cycloneInterval){
				CreateCyclone();
			}
		}
	}
	
	
	public static void OnCycloneDisappear(){
		staticScript.timeSinceLastCyclone =0f;
		// The float overload gives a wait between 1 and 11 seconds.
		staticScript.cycloneInterval = Random.Range(1,staticScript.largestCycloneInterval+1);
		
	}
	
	void CreateCyclone(){
		Vector3 rightX = endPoints[ Random.Range(0,endPoints.Length)];
		
		GameObject newCyclone = EffectManager.ShowEffect(GraphicalEffect.Cyclone,startPoint,9999f);
		
		Cyclone cycloneScript = newCyclone.GetComponent<Cyclone>();
		cycloneScript.SetCyclonePath(path,5f);
		newCyclone.transform.parent = transform;
		
	}
}
