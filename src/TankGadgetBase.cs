/*
 * Base for tank gadgets, attached to a Car through OnSetGadget. Unity callbacks (Start, trigger
 * events, OnGUI) forward to protected virtual hooks, and the public virtual hooks give neutral
 * defaults (nothing blocked, no override) for subclasses to replace. parent must be set before
 * Start or OnGUI run, since both dereference it. The class also offers a coroutine-based scale
 * animation and a countdown that OnUpdate decrements.
 */
using UnityEngine;
using System.Collections;

public class TankGadgetBase : MonoBehaviour {
	protected Car parent;
	/// <summary>
	/// Decremented by OnUpdate while positive and zeroed by ResetCountdownAffectGadget; it can end
	/// slightly below zero.
	/// </summary>
	protected float coundownAffect;

	// Use this for initialization
	void Start () 
	{
		Renderer[] rendererOfMaterial = transform.GetComponentsInChildren<Renderer>();
		for( int i=0;i<rendererOfMaterial.Length;i++)
		{
			// Child renderers with no texture borrow the car's first renderer texture, so gadget
			// meshes match the tank skin.
			if(rendererOfMaterial[i].material.mainTexture == null)
			{
				rendererOfMaterial[i].material.mainTexture = parent.carRenderers[0].material.mainTexture;
			}
		}
		_Start();
	}
	protected virtual void _Start()
	{
	}
	
	void OnTriggerEnter( Collider other)
	{
		_OnTriggerEnter(other);
	}
	
	protected virtual void _OnTriggerEnter (Collider other)
	{		
	}
	
	void OnTriggerExit( Collider other)
	{
		_OnTriggerExit(other);
	}
	
	protected virtual void _OnTriggerExit (Collider other)
	{	
	}
	
	/// <summary>
	/// The code running on the GUI phase of Unity
	/// </summary>
	void OnGUI()
	{
		// GUI hooks run only for the car whose ownerSide is 0.
		if(parent.ownerSide == 0)
		{
			_OnGUI ();
		}
	}
	
	protected virtual void _OnGUI ()
	{	
	}	
	
	public void OnSetGadget( Car parentCar)
	{
		parent = parentCar;
	}
	
	public virtual void OnUpdate(float deltaTime)
	{
		if( coundownAffect > 0)
		{
			coundownAffect -= deltaTime;
		}
	}
	
	public virtual void OnIncomingAmmunition( float comingCountdown)
	{
	}
	
	public virtual void OnGlobalHit(out bool isBlocked)
	{
		isBlocked = false;
	}
	
	public virtual void OnAnythingHit (out bool isBlocked)
	{
		isBlocked = false;
	}
	
	public virtual void OnNitroActivation( out bool shouldOverrideNitroEffect)
	{
		shouldOverrideNitroEffect = false;
	}
	
	protected void ResizeOvertime(Vector3 startSize,Vector3 newSize, float duration, Transform transformToResize)
	{
		StartCoroutine(IEResizeOvertime(startSize,newSize,duration,transformToResize));
	}
	
	IEnumerator IEResizeOvertime( Vector3 startSize,Vector3 newSize, float duration, Transform transformToResize)
	{
		// Steps are 0.05 s apart, e.g. a duration of 0.5 gives about ten; a duration under 0.05
		// gives zero steps and leaves the scale unchanged.
		int numberOfPhase = (int)(duration/0.05f);
		
		for( int i=0;i< numberOfPhase;i++)
		{
			// The step fraction reaches 1 on the last pass, so the transform ends exactly at
			// newSize.
			transformToResize.localScale = Vector3.Lerp(startSize,newSize,(i+1)/((float)numberOfPhase));
			
			yield return new WaitForSeconds(0.05f);
		}
	}
	#region Reception of tank adjust
	public enum GadgetType
	{
		Reflect = 1,
		BlockDrop = 2,
		UpgradeGun = 3
	}
	
	public virtual void OnActivated(TankGadgetBase.GadgetType gadgetNumber, BaseAmmunition ammunition)
	{
	}
	
	public virtual bool HaveBlockDropAmmo()
	{
		return false;
	}
	
	public virtual void ResetCountdownAffectGadget()
	{
		coundownAffect = 0;
	}
	
	public virtual bool HaveUpgradeGun( )
	{	
		return false;
	}

	public virtual void OnLaunchGun()
	{
	}

	#endregion

	#region Reception of new Tanks Adjustment
	public virtual void OnSnowBallHit()
	{
	}
	
	public virtual void OnAssBackHit()
	{
	}
	
	public virtual void OnSnowGlobalHit()
	{
	}
	
	public virtual void OnRocketsHit()
	{

	}
	#endregion
}
