/*
 * Runs a flame zone that stays live for five seconds after StartFlame. Each car entering it gets a
 * five-second burn effect and ailment 2, once per stay. Leaving only drops the car from the list,
 * so the ailment runs its full time and a car that re-enters is burned again. Timing out clears
 * the list and hides the zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlamingHose : MonoBehaviour {
	
	private float TIMEDISAPPEAR;
	private List<Car> affectedCarList = new List<Car>();
	
	// Update is called once per frame
	void Update () {
		if(TIMEDISAPPEAR > 0){
			TIMEDISAPPEAR -= Time.deltaTime;
			if(TIMEDISAPPEAR<=0){
				affectedCarList.Clear();
				gameObject.SetActive(false);
			}
		}
	}
	
	public void StartFlame(){
		TIMEDISAPPEAR = 5f;
	}
	
	void OnTriggerEnter(Collider other) {
		Car carScript = other.transform.root.GetComponent<Car>();
		if( carScript!=null && !affectedCarList.Contains(carScript)){
			GameObject flameObject = EffectManager.ShowEffect(GraphicalEffect.Burn,carScript.carTransform.position+ 0.5f*Vector3.up,5f);
			flameObject.transform.parent = carScript.carTransform;
			affectedCarList.Add(carScript);
			Ailment newAilment = new Ailment(2);
			newAilment.EffectDuration = 5f;
			carScript.AddAilment(newAilment);
		}
	}	
	
	void OnTriggerExit(Collider other){
		Car carScript = other.transform.root.GetComponent<Car>();
		if( carScript!=null && affectedCarList.Contains(carScript)){
			affectedCarList.Remove(carScript);		
		}
		
	}
}
