/*
 * Drives a flying object that waits until GamePresentation reports counting has started. From then
 * on it turns to face its direction of travel every frame. About once per second it casts a ray
 * straight down, and on hitting layer 12 within 200 units it launches a bomb effect toward the hit
 * point.
 */
using UnityEngine;

public class AirPlane : MonoBehaviour
{
	private Vector3 flyDirection;
	private Vector3 lastPos;
	private float callTime;
	
	// Use this for initialization
	void Start () 
	{
    	lastPos = Vector3.one;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!GamePresentation.IsStartedCounting)
			return;
		
		callTime += Time.deltaTime;
		if(callTime >= 1)
		{
			callTime = 0;
			DetectGroundCheckPoints();
		}
		
		//Find fly direction
		flyDirection = this.gameObject.transform.position - lastPos;
		Utility.DampedRotate(5, flyDirection, this.gameObject);
		lastPos = this.gameObject.transform.position;
	}
	// Detect ground ckeck point
	void DetectGroundCheckPoints ()
	{
		Ray r = new Ray(this.gameObject.transform.position, Vector3.down);
		// Only bit 12 is set, so the raycast hits colliders on layer 12 alone.
		int mask = 0x1 << 12;
		RaycastHit rch;
		
		if(Physics.Raycast(r, out rch, 200, mask))
		{
			NormalCast(rch.point, rch.normal);
		}
	}

	void NormalCast (Vector3 des, Vector3 nomal)
	{
		// The effect is shown far above and then moved to the plane's position.
		GameObject boomGameObj = EffectManager.ShowEffect(GraphicalEffect.BoomAirPlane, Vector3.up * 1000, 5);
		boomGameObj.transform.position = this.gameObject.transform.position;
		
		//Boom 
		BoomAirPlane boom = boomGameObj.GetComponent<BoomAirPlane>();
		boom.delay = 0;
		boom.DamageAmount = 5;
		// Example: 100 units above the hit point gives a 2 second fall.
		boom.FlyDuration = (this.gameObject.transform.position - des).magnitude / 50;		//speed = distance / 50;
		boom.Destination = des;
		boom.vectorNomal = nomal;
		boom.TypeAmmunition = BaseAmmunition.TypeAmmo.Normal;
		
		EffectManager.ShowEffect(GraphicalEffect.MissExplosion, des);
		boom.Init();
	}
}
