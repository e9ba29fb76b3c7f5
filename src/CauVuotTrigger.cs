/*
 * Sends a car along a named iTween path when it enters the trigger. Collision is switched off and
 * speed boosted. For the player's car (ownerSide 0), camera height damping is doubled. Two seconds
 * later, onCompleteITween stops the tween and undoes each of these changes. isSpeedUpHG blocks a
 * second start while a ride is running.
 */
using UnityEngine;
using System.Collections;

public class CauVuotTrigger : MonoBehaviour {
	
	public iTweenPath linePath;
	public string pathName;
	
	private Vector3 oldPosition;
	void OnTriggerEnter(Collider hit)
	{
		Vector3[] path = iTweenPath.GetPath(pathName);
		if(hit.tag == "Car")
		{
			Car carScript = hit.transform.root.GetComponent<Car>();
			if(!carScript.isSpeedUpHG){
				oldPosition = carScript.carModel.localPosition;
				Ailment naturalSpeedBoost = new Ailment(3);
				naturalSpeedBoost.EffectDuration = 5f;
				carScript.TurnOffCollision();
				carScript.NeedDirectAmmoCalculate = true;
				if(carScript.ownerSide==0){
					CameraControl.SmoothFollowScript.heightDamping *=2;
				}
				
				// The path starts from the car's current position, so the tween does not jump the
				// car to the first waypoint.
				path[0] = carScript.transform.position;
				Hashtable ht = new Hashtable();
				ht.Add("path",path);
				ht.Add("time",7f);
				ht.Add("oncomplete","onCompleteITween");
				ht.Add("axis","-z");
				ht.Add("orienttopath",true);
				iTween.MoveTo(carScript.gameObject,ht);
				carScript.BoostSpeed(1f,2);
				StartCoroutine(MoveToPoint(carScript));
				carScript.isSpeedUpHG=true;
			}
		}
	}
	
	void onCompleteITween(Car val){
		if(val.ownerSide==0){
			CameraControl.SmoothFollowScript.heightDamping /=2;
		}
		iTween.Stop(val.gameObject);
		val.TurnOnCollision();
		val.NeedDirectAmmoCalculate = false;
		// The car leaves the ride at a fixed forward speed of 30.
		val.carRigidbody.velocity = val.carTransform.forward*30f;
		val.carModel.localRotation = val.initRotateCarModel;
		val.isSpeedUpHG = false;
		val.carModel.localPosition = oldPosition;
	}
	 IEnumerator MoveToPoint(Car obj)
        {
            yield return new WaitForSeconds(2f);
            onCompleteITween(obj);
        }
}
