using UnityEngine;

public class HideWhenCameraDoesntSee : MonoBehaviour {
	
	private Transform myTransform;
	private Transform mainCamera;
	// Use this for initialization
	void Start () {
		mainCamera = CameraControl.ParentCamera;
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		//If this item's position is outside 100 units of the camera
		//delete it to conserve resources
		if ((myTransform.position - mainCamera.position).sqrMagnitude > 10000) {
			Destroy(gameObject);	
		}
	}
	
	/// <summary>
	/// Fires once no camera renders this object; in the editor, the Scene view camera also counts.
	/// </summary>
	void OnBecameInvisible() {
		Destroy(gameObject);	
	}
}
