/*
 * A single coin that spins until collected. Each Show rolls whether the item appears as a pumpkin,
 * which doubles its box collider.
 */
using UnityEngine;

public class MoneyItem : MonoBehaviour {

	private Transform myTransform;
	public Transform pumkinTransform;
	public bool isPumkin = false;
	private bool isHitted = false;
	private Vector3 boxColliderSize;
	private BoxCollider boxCollider;
	private Renderer coinRenderer;
	private Renderer pumkinRenderer;	
	
	public bool IsHitted
	{
		get
		{
			return isHitted;
		}
		set
		{
			isHitted = value;
		}
	}
	
	private void Awake()
	{
		myTransform = transform;
		// The collider's base size is fixed here, and SetToPumkin scales from it.
		boxColliderSize = new Vector3(1.129566f, 1.129566f, 0.1762577f);
		boxCollider = (BoxCollider)collider;
		coinRenderer = renderer;
		pumkinRenderer = pumkinTransform.renderer;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (myTransform == null)
		{
			myTransform = transform;
		}
		if (!isHitted)
		{
			// Spins 5 per second around the world y axis, scaled by frame time, and stops once
			// hit.
			gameObject.transform.RotateAround(new Vector3(0f, 1f, 0f), 5f*Time.deltaTime);
		}
	}
	
	public void Show()
	{
		isHitted = false;
		gameObject.SetActive(true);
		// Range(0, 10) gives 0–9, so 0 and 1 make a pumpkin: 2 in 10 shows.
		int pumkinProb = Random.Range(0, 10);
		if (pumkinProb <= 1)
		{
			// Pumkin
			SetToPumkin(true);
		}
		else
		{
			SetToPumkin(false);	
		}
	}
	
	public void Hide(bool hasHit)
	{
		// Setting isHitted also stops the spin; the pickup effect plays only for a real hit.
		isHitted = true;
		if (hasHit)
		{
			EffectManager.ShowEffect(GraphicalEffect.PickupGoldHit, myTransform.position, 1f);
		}
		gameObject.SetActive(false);
	}
	
	void SetToPumkin(bool _isPumkin)
	{
		isPumkin = _isPumkin;
		if (isPumkin)
		{
			// Doubles each axis, making the pumpkin collider about 2.26 x 2.26 x 0.35.
			boxCollider.size = 2*boxColliderSize;
			pumkinRenderer.enabled = true;
			coinRenderer.enabled = false;
		}
		else
		{
			boxCollider.size = boxColliderSize;
			pumkinRenderer.enabled = false;
			coinRenderer.enabled = true;
		}
	}
}
