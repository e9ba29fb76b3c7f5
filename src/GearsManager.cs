using UnityEngine;

public class GearsManager : MonoBehaviour {

	public float[] angleRotation;

	public Transform[] listGears;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		for(int i = 0;i<listGears.Length;i++)
		{
			// angleRotation[i] is degrees per second for listGears[i], so angleRotation must be at
			// least as long as listGears.
			listGears[i].RotateAround(new Vector3(0, 0, 1), angleRotation[i] * Time.deltaTime);
		}
	}
}
