/*
 * Places a group of coin items at a given pose and shows them. Hide turns them off without hit
 * effects and hands the group back to EffectManager.
 */
using UnityEngine;

public class MoneyGroup : MonoBehaviour {

	//Gold array
	private Transform myTransform;
	public MoneyItem[] goldItems;
	
	private bool isActive;
	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void Show(Vector3 pos, Vector3 euler)
	{
		for (int i=0; i<goldItems.Length; i++)
        {
			goldItems[i].Show ();
        }
		
		// Show can run before Start has cached the transform, such as right after EffectManager
		// spawns the group.
		if (myTransform == null)
		{
			myTransform = transform;
		}
		isActive = true;
		myTransform.eulerAngles = euler;
		myTransform.position = pos;
	}
	
	public void Hide()
	{
		for (int i=0; i<goldItems.Length; i++)
		{
			goldItems[i].Hide(false);
		}
		isActive= false;
		EffectManager.HideImmediately(gameObject);
	}
}
