using UnityEngine;
using System.Collections.Generic;

public class SM_prefabGeneratorOptimized : MonoBehaviour {
	
	public GraphicalEffect[] createThis; //the prefab plays different prefabs and chooses randomly between them
	public int rndNr; //the currently selected prefab nr

	public int maxInstantiate = 10;
	
	//array/area width parameters
	float x_cur;
	float y_cur;
	float z_cur;
	public float xWidth;
	public float yWidth;
	public float zWidth;

	//rotation parameters
	float xRotCur;
	float yRotCur;
	float zRotCur;
	public float xRotMax;
	public float yRotMax = 180;
	public float zRotMax;
	public bool allUseSameRotation; //if all instantiated with the same rotation;
	bool allRotationDecided;

	
	public bool detachToWorld = true;//moves the instantiated prefabs fromt he mege emittext to the world.
	public float trigger = 0.1f;
	public float singleInstantDuration = 1.0f; //timeuntil singl einstantiated ones are destroyed
	private float timeCounter;
	private List<GameObject> instantiatedObjs = new List<GameObject>();

	void Update () {
		timeCounter += Time.deltaTime;
		if (timeCounter > trigger) {
			ValidateObjList();
			// Using <= allows one more than maxInstantiate to be tracked.
			if (instantiatedObjs.Count <= maxInstantiate) {
				rndNr = Mathf.FloorToInt(Random.value*createThis.Length);
				// Each axis is offset uniformly within the width around the spawner, e.g. xWidth 4
				// gives -2 to 2.
				x_cur = transform.position.x + Random.value*xWidth - xWidth * 0.5f;
				y_cur = transform.position.y + Random.value*yWidth - yWidth * 0.5f;
				z_cur = transform.position.z + Random.value*zWidth - zWidth * 0.5f;
				
				// With allUseSameRotation set, the first rolled rotation is reused for every later
				// spawn.
				if(!allUseSameRotation || !allRotationDecided)
				{
					allRotationDecided = true;
					xRotCur = transform.rotation.x + Random.value*xRotMax * 2 - xRotMax;
					yRotCur = transform.rotation.y + Random.value*yRotMax * 2 - yRotMax;
					zRotCur = transform.rotation.z + Random.value*zRotMax * 2 - zRotMax;
				}
				
				GameObject go = EffectManager.ShowEffect(createThis[rndNr], new Vector3(x_cur, y_cur, z_cur), singleInstantDuration);
				// The spawner's rotation is applied first, then the random offsets in local space.
				go.transform.rotation = transform.rotation;
				go.transform.Rotate(xRotCur, yRotCur, zRotCur);
				instantiatedObjs.Add(go);
				go.BroadcastMessage("OnRestart", SendMessageOptions.DontRequireReceiver); //so we don't rely on enabling/disabling the gameobjects. sometimes it causes particle emitting bugs in copyied materials.
				
				if(!detachToWorld) { //if the instances dont move to the world space this component makes all following transforms my childrens
					go.transform.parent = transform;
				}
				// Subtracting trigger keeps the average rate. While at the cap the counter keeps
				// growing, so once a slot frees, spawns come one per frame until it catches up.
				timeCounter -= trigger;
			}
		}
	}
	
	void ValidateObjList() {
		for (int i = instantiatedObjs.Count - 1; i >= 0; --i) {
			// Entries are dropped only once they rise above y 500; nothing else prunes the list.
			if (instantiatedObjs[i].transform.position.y > 500) {
				instantiatedObjs.RemoveAt(i);
			}
		}
	}
}
