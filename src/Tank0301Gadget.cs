/*
 * Adds three nitro exhaust models, skinned with the car's first material, whose first child is
 * hidden at Start and shown for two seconds on each nitro activation. OnNitroActivation keeps the
 * base nitro behavior and output, then starts the coroutine that hides the children again.
 */
using UnityEngine;
using System.Collections;

public class Tank0301Gadget : TankGadgetBase {
	
	public Transform[] nitroTransforms;
	Transform[] nitroChildTransforms = new Transform[3];
	
	void Start()
	{
		// Start indexes elements 0 to 2 directly, so nitroTransforms must hold at least three
		// entries, each with at least one child.
		nitroTransforms[0].renderer.material = parent.carRenderers[0].material;
		nitroChildTransforms[0] = nitroTransforms[0].GetChild(0);
		nitroChildTransforms[0].gameObject.SetActive(false);
		
		nitroTransforms[1].renderer.material = parent.carRenderers[0].material;
		nitroChildTransforms[1] = nitroTransforms[1].GetChild(0);
		nitroChildTransforms[1].gameObject.SetActive(false);
		
		nitroTransforms[2].renderer.material = parent.carRenderers[0].material;
		nitroChildTransforms[2] = nitroTransforms[2].GetChild(0);
		nitroChildTransforms[2].gameObject.SetActive(false);
	}
	
	void Update()
	{
	}
	
	public override void OnNitroActivation (out bool shouldOverrideNitroEffect)
	{
		base.OnNitroActivation(out shouldOverrideNitroEffect);
		nitroChildTransforms[0].gameObject.SetActive(true);
		nitroChildTransforms[1].gameObject.SetActive(true);
		nitroChildTransforms[2].gameObject.SetActive(true);
		StartCoroutine(IEDisableNitroEffect());
	}
	
	IEnumerator IEDisableNitroEffect()
	{
		yield return new WaitForSeconds(2);
		nitroChildTransforms[0].gameObject.SetActive(false);
		nitroChildTransforms[1].gameObject.SetActive(false);
		nitroChildTransforms[2].gameObject.SetActive(false);
		
	}
}
