/*
 * Switches each listed rain zone on every ten seconds through StartFlame, with a staggered start
 * per zone. A zone burns for five seconds, so each one is on about half the time.
 */
using UnityEngine;

public class AxitRainManager : MonoBehaviour {
	
	public Transform[] axitRainTransforns;
	private AxitRain[] axitRainScripts;
	
	private float[] timeSinceLastDrops;
	private float dropInterval = 10f;
	// Use this for initialization
	void Start () {
		timeSinceLastDrops = new float[axitRainTransforns.Length];
		axitRainScripts = new AxitRain[axitRainTransforns.Length];
		for(int i =0;i<timeSinceLastDrops.Length;i++){
			// The integer overload gives 0 to 9, so a zone first fires after 1 to 10 seconds.
			timeSinceLastDrops[i] = Random.Range(0,10);
			axitRainScripts[i] = axitRainTransforns[i].GetComponent<AxitRain>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		for(int i =0;i<timeSinceLastDrops.Length;i++){
			timeSinceLastDrops[i] += Time.deltaTime;
			if(timeSinceLastDrops[i]>=dropInterval){
				// Subtracting instead of zeroing keeps the leftover time, so the period does not
				// drift with frame length.
				timeSinceLastDrops[i] -= dropInterval;
				axitRainTransforns[i].gameObject.SetActive(true);
				axitRainScripts[i].StartFlame();
			}
		}
	}
}
