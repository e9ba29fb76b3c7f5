/*
 * Runs a timed burning zone. After StartFlame the zone stays live for five seconds. Each car whose
 * root carries a Car and enters the trigger gets a burn effect and ailment 2, once per stay.
 * Leaving the trigger, or the timer running out, strips that ailment again. affectedCarList ties
 * entry, exit and shutdown together, so a car is cleaned up only if it was recorded on entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class AxitRain : MonoBehaviour {
	
	private float TIMEDISAPPEAR;
	private List<Car> affectedCarList = new List<Car>();
	
	// Update is called once per frame
	void Update () {
		// Zero or below means idle, so the countdown runs only between StartFlame and shutdown.
		if(TIMEDISAPPEAR > 0){
			TIMEDISAPPEAR -= Time.deltaTime;
			if(TIMEDISAPPEAR<=0){
				foreach(Car carScript in affectedCarList){
					RemoveBurn(carScript);
				}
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
			GameObject flameObject = EffectManager.ShowEffect(GraphicalEffect.Burn,carScript.carTransform.position+ 0.5f*Vector3.up,0.5f);
			flameObject.transform.parent = carScript.carTransform;
			affectedCarList.Add(carScript);
			Ailment newAilment = new Ailment(2);
			// The long duration keeps the burn going until OnTriggerExit, or the rain ending, removes it.
			newAilment.EffectDuration = 9999f;
			carScript.AddAilment(newAilment);
		}
		
	}	
	
	void OnTriggerExit(Collider other){
		Car carScript = other.transform.root.GetComponent<Car>();
		if( carScript!=null && affectedCarList.Contains(carScript)){
			RemoveBurn(carScript);
			affectedCarList.Remove(carScript);
			
			
		}
		
	}
	
	void RemoveBurn(Car carScript){
		// Walks backwards so that removing an entry does not shift the entries still to be
		// checked. Every ailment numbered 2 goes, whichever source added it.
		for(int i=carScript.ailmentList.Count-1;i>=0;i--){
			if(carScript.ailmentList[i].ailmentNumber == 2){
				carScript.RemoveAilment(carScript.ailmentList[i]);
			}
		}
	}
}
