/*
 * Base component for whatever steers a car: it links itself to the Car on the same object in
 * Awake, then forwards each physics step to the virtual _FixedUpdate only while the race runs;
 * subclasses override the empty hooks.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
	[HideInInspector]
	public Car carScript;
	[HideInInspector]
	public int currentCarRegionIndex;
	
	public int ownerSide;
	
	public bool isAutoDrive=false;
	// Use this for initialization
	void Awake ()
	{
		carScript = gameObject.GetComponent<Car>();
		carScript.carController = this;
	}
	
	void Start ()
	{
		_Start();
	}
	
	protected virtual void _Start()
	{
		
	}
	
	void FixedUpdate ()
	{
		// Steps are skipped both before the game starts and after it is awarded, so subclasses
		// never drive a car outside the race.
		if (GameModel.IsGameStarted&&(!GameModel.IsGameAwarded))
		{
			_FixedUpdate(Time.fixedDeltaTime);
		}
	}
	
	protected virtual void _FixedUpdate (float deltaTime)
	{
	}
	
	public virtual void _OnTriggerEnter(Collider hit){
		
	}
	
	public virtual void OnEnterBlockDetectionZone()
	{
		
	}
	
	public virtual void OnHitModifierBox(Vector3 boxPos)
	{
		
	}
	
	public virtual void OnGoingNearModifierBox(Vector3 boxPos)
	{
		
	}
	
	public virtual void OnExitModifierBox()
	{
		
	}
	
	public virtual void OnGoingNearCyclone(Transform _cycloneTransform)
	{
		
	}
	
	public virtual void OnExitCycloneZone()
	{
		
	}
}
