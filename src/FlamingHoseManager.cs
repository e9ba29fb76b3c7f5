/*
 * Re-enables each listed flame hose every ten seconds and calls StartFlame, with random staggered
 * starts. With five seconds of flame per cycle, each hose burns about half the time.
 */
using UnityEngine;

public class FlamingHoseManager : MonoBehaviour {
	
	public Transform[] flameHoseTransforns;
	private FlamingHose[] flameHoseScripts;
	
	private float[] timeSinceLastDrops;
	private float dropInterval = 10f;
	// Use this for initialization
	void Start () {
		timeSinceLastDrops = new float[flameHoseTransforns.Length];
		flameHoseScripts = new FlamingHose[flameHoseTransforns.Length];
		for(int i =0;i<timeSinceLastDrops.Length;i++){
			// The integer range is 0 to 9, so the first flame comes after 1 to 10 seconds.
			timeSinceLastDrops[i] = Random.Range(0,10);
			flameHoseScripts[i] = flameHoseTransforns[i].GetComponent<FlamingHose>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		for(int i =0;i<timeSinceLastDrops.Length;i++){
			timeSinceLastDrops[i] += Time.deltaTime;
			if(timeSinceLastDrops[i]>=dropInterval){
				timeSinceLastDrops[i] -= dropInterval;
				flameHoseTransforns[i].gameObject.SetActive(true);
				flameHoseScripts[i].StartFlame();
			}
		}
	}
}
