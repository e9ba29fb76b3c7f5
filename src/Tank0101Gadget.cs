/*
 * Drives a tank's shield and nitro visuals from TankGadgetBase events. Incoming ammunition shows
 * the shield once while the parent can reflect. A Reflect activation re-arms the shield and hides
 * it half a second later, and each nitro activation shows both nitro child effects for two
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Tank0101Gadget : TankGadgetBase
{
	public Transform shieldTransform;
	public Transform[] nitroTransforms;
	private bool hasEnabled = false;
	private Transform[] nitroChildTransforms = new Transform[2];

	/// <summary>
	/// Both nitro objects take the material of the parent's first car renderer, and the first child
	/// of each, its effect, starts hidden.
	/// </summary>
	private void Start()
	{
		//initialize nitro object
		nitroTransforms[0].renderer.material = parent.carRenderers[0].material;
		nitroChildTransforms[0] = nitroTransforms[0].GetChild(0);
		nitroChildTransforms[0].gameObject.SetActive(false);

		nitroTransforms[1].renderer.material = parent.carRenderers[0].material;
		nitroChildTransforms[1] = nitroTransforms[1].GetChild(0);
		nitroChildTransforms[1].gameObject.SetActive(false);

		//initialize shield object
		shieldTransform.renderer.enabled = false;
	}

	private void Update()
	{
	}

	public override void OnIncomingAmmunition(float comingCountdown)
	{
		// hasEnabled stops the shield from restarting on later incoming ammunition until
		// OnActivated resets it for Reflect.
		if (parent.CanReflectAll && !hasEnabled)
		{
			Debug.Log("parent.HasReflectAbility && !hasEnabled");
			hasEnabled = true;

			// With under 0.1 seconds left, the shield shows at its current scale. Otherwise it
			// starts at 0.1 and goes to ResizeOvertime with scales 0.25 and 2.54 over 0.5.
			if (comingCountdown < 0.1f)
			{
				shieldTransform.renderer.enabled = true;
			}
			else
			{
				shieldTransform.renderer.enabled = true;
				shieldTransform.transform.localScale = 0.1f * Vector3.one;
				ResizeOvertime(0.25f * Vector3.one, 2.54f * Vector3.one, 0.5f, shieldTransform);
			}
		}
	}

	public override void OnNitroActivation(out bool shouldOverrideNitroEffect)
	{
		base.OnNitroActivation(out shouldOverrideNitroEffect);

		nitroChildTransforms[0].gameObject.SetActive(true);
		nitroChildTransforms[1].gameObject.SetActive(true);

        // Each activation starts a separate two-second timer that hides both effects when it ends.
        StartCoroutine(IEDisableNitroEffect());
	}

    private IEnumerator IEDisableNitroEffect()
    {
        yield return new WaitForSeconds(2f);

        nitroChildTransforms[0].gameObject.SetActive(false);
        nitroChildTransforms[1].gameObject.SetActive(false);
    }

	public override void OnActivated(TankGadgetBase.GadgetType gadgetNumber, BaseAmmunition ammunition)
	{
		if (gadgetNumber == TankGadgetBase.GadgetType.Reflect)
		{
			hasEnabled = false;
			StartCoroutine(IEDisableRenderer(.5f));
		}
	}

	private IEnumerator IEDisableRenderer(float delay)
	{
		yield return new WaitForSeconds(delay);
		shieldTransform.renderer.enabled = false;
	}
}
