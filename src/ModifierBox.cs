/*
 * Gives a pickup box its type's look and trap effect. Awake sorts the materials of child renderers
 * and particle systems by tag, and the first box to wake loads the shared static textures for all
 * boxes. SetBoxType swaps textures onto those materials. LaunchTrap picks a rocket trap or a
 * control-reversal effect, then hides the box through TrackManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModifierBox : MonoBehaviour {
	
	public ModifierBoxType type = ModifierBoxType.fake;
	
	private Renderer myRender;
	private Transform myTransform;
	
	public bool isTraping = false;
	List<Material> typeMaterials = new List<Material>();
	List<Material> typeParticleMaterials = new List<Material>();
	Material springMaterial;
	
	static private Texture homingTexture, globalTexture, randomTexture, gunTexture, nitroTexture, dropTexture;
	static private Texture dropParticleTexture, homingParticleTexture, globalParticleTexture, randomParticleTexture, gunParticleTexture, nitroParticleTexture;
	static private Material dropSpringMaterial, homingSpringMaterial, globalSpringMaterial, randomSpringMaterial, gunSpringMaterial, nitroSpringMaterial;
	static private bool isTextureLoaded = false;
	
	public void Awake()
	{
		myTransform = transform;
		myRender = renderer;
		// Includes the box's own renderer as well as particle renderers, which is why particle
		// materials are removed from typeMaterials below.
		Renderer[] children = transform.GetComponentsInChildren<Renderer>();
		for (int i=0; i<children.Length; i++)
		{
			if (children[i].tag == "ModifierBoxTex")
			{
				typeMaterials.Add(children[i].material);
			}
			else if (children[i].tag == "ModifierBoxSpringTex")
			{
				springMaterial = children[i].material;
			}
		}
		ParticleSystem[] childParticle = transform.GetComponentsInChildren<ParticleSystem>();
		for (int i=0; i<childParticle.Length; i++)
		{
			if (childParticle[i].tag == "ModifierBoxTex")
			{
				typeParticleMaterials.Add(childParticle[i].renderer.material);
				// Removal works because Renderer.material returns the same per-renderer instance
				// already added above, so each tagged particle material ends up in only one list.
				typeMaterials.Remove(childParticle[i].renderer.material);
			}
		}
		// The textures are static, so the flag makes every later box reuse the first box's loads.
		if (!isTextureLoaded)
		{
			InitTexture();
		}
	}
	
	void InitTexture()
	{
		// The flag is set before loading, so a resource that fails to load stays null and is not
		// retried.
		isTextureLoaded = true;
		dropTexture = Resources.Load("Textures/Ingame/nap-item_3") as Texture;
		homingTexture = Resources.Load("Textures/Ingame/nap-item_2") as Texture;
		globalTexture = Resources.Load("Textures/Ingame/nap-item_1") as Texture;
		randomTexture = Resources.Load("Textures/Ingame/nap-item_4") as Texture;
		gunTexture = Resources.Load("Textures/Ingame/nap-item_5") as Texture;
		nitroTexture = Resources.Load("Textures/Ingame/nap-item_6") as Texture;
		
		dropParticleTexture = Resources.Load("Textures/Ingame/Effect_drop_modifier_particle") as Texture;
		homingParticleTexture = Resources.Load("Textures/Ingame/Effect_homing_modifier_particle") as Texture;
		globalParticleTexture = Resources.Load("Textures/Ingame/Effect_global_modifier_particle") as Texture;
		randomParticleTexture = Resources.Load("Textures/Ingame/Effect_random_modifier_particle") as Texture;
		gunParticleTexture = Resources.Load("Textures/Ingame/Effect_ammo_modifier_particle") as Texture;
		nitroParticleTexture = Resources.Load("Textures/Ingame/Effect_nitro_modifier_particle") as Texture;
		
		dropSpringMaterial = Resources.Load("Materials/effect_nap-item_spring_drop") as Material;
		homingSpringMaterial = Resources.Load("Materials/effect_nap-item_spring_homing") as Material;
		globalSpringMaterial = Resources.Load("Materials/effect_nap-item_spring_global") as Material;
		randomSpringMaterial = Resources.Load("Materials/effect_nap-item_spring_random") as Material;
		gunSpringMaterial = Resources.Load("Materials/effect_nap-item_spring_gun") as Material;
		nitroSpringMaterial = Resources.Load("Materials/effect_nap-item_spring_nitro") as Material;
	}
	
    public void SetBoxType(ModifierBoxType _type)
    {
        type = _type;
        // A single loop covers both lists, each index being checked against its own list's count.
        int numberOfChange = Mathf.Max(typeMaterials.Count, typeParticleMaterials.Count);
        for (int i = 0; i < numberOfChange; i++)
        {
            if (i < typeMaterials.Count)
            {
                switch (type)
                {
                    case ModifierBoxType.drop:
                        typeMaterials[i].mainTexture = dropTexture;
                        break;
                    case ModifierBoxType.homing:
                        typeMaterials[i].mainTexture = homingTexture;
                        break;
                    case ModifierBoxType._global:
                        typeMaterials[i].mainTexture = globalTexture;
                        break;
                    // A fake box gets the random box's textures, so the two look the same.
                    case ModifierBoxType.fake:
                    case ModifierBoxType.random:
                        typeMaterials[i].mainTexture = randomTexture;
                        break;
                    case ModifierBoxType.gun:
                        typeMaterials[i].mainTexture = gunTexture;
                        break;
                    case ModifierBoxType.nitro:
                        typeMaterials[i].mainTexture = nitroTexture;
                        break;
					
                }
            }
            if (i < typeParticleMaterials.Count)
            {		
                switch (type)
                {
                    case ModifierBoxType.drop:
                        typeParticleMaterials[i].mainTexture = dropParticleTexture;
                        break;
                    case ModifierBoxType.homing:
                        typeParticleMaterials[i].mainTexture = homingParticleTexture;
                        break;
                    case ModifierBoxType._global:
                        typeParticleMaterials[i].mainTexture = globalParticleTexture;
                        break;
                    case ModifierBoxType.fake:
                    case ModifierBoxType.random:
                        typeParticleMaterials[i].mainTexture = randomParticleTexture;
                        break;
                    case ModifierBoxType.gun:
                        typeParticleMaterials[i].mainTexture = gunParticleTexture;
                        break;
                    case ModifierBoxType.nitro:
                        typeParticleMaterials[i].mainTexture = nitroParticleTexture;
                        break;
                }
            }
        }
        // The spring material takes only the texture of the type's spring material, not its other
        // properties.
        switch (type)
        {
            case ModifierBoxType.drop:
                springMaterial.mainTexture = dropSpringMaterial.mainTexture;
                break;
            case ModifierBoxType.homing:
                springMaterial.mainTexture = homingSpringMaterial.mainTexture;
                break;
            case ModifierBoxType._global:
                springMaterial.mainTexture = globalSpringMaterial.mainTexture;
                break;
            case ModifierBoxType.fake:
            case ModifierBoxType.random:
                springMaterial.mainTexture = randomSpringMaterial.mainTexture;
                break;
            case ModifierBoxType.gun:
                springMaterial.mainTexture = gunSpringMaterial.mainTexture;
                break;
            case ModifierBoxType.nitro:
                springMaterial.mainTexture = nitroSpringMaterial.mainTexture;
                break;
			
        }
    }
	
	public void LaunchTrap(Transform carTransform, Car carScript)
	{
		// Range(0, 100) returns 0–99, so values 0–49 pick the rocket trap: an even 50% chance.
		if (Random.Range(0, 100) < 50)
		{
			isTraping = true;
			StartCoroutine(_Trap(carTransform, carScript));
		}
		else
		{
			// The reversal effect is shown 2 units above the car and parented to it, so it follows
			// the car for its 4 seconds, which match the ailment's duration.
			GameObject effectObj = EffectManager.ShowEffect(GraphicalEffect.ReserveControl, carTransform.position + carTransform.up*2f, 4f);
			effectObj.transform.parent = carTransform;
			Ailment reserveControl = new Ailment(AilmentType.ReserveControl);
			reserveControl.EffectDuration = 4f;
			carScript.AddAilment(reserveControl);
			TrackManager.HideBox(gameObject);
		}
	}
	
	IEnumerator _Trap(Transform carTransform, Car carScript)
	{
		// The position is captured before the delay: 60 units ahead of the car where it was, with
		// the rocket facing back toward it.
		Vector3 _pos = carTransform.position + carTransform.forward*60f;
		Vector3 _forward = carTransform.forward*-1f;
		yield return new WaitForSeconds(0.1f);
		GameObject rocketObjs =  EffectManager.ShowEffect (GraphicalEffect.TrapRocket, _pos , 9999f);
		rocketObjs.transform.forward = _forward;
		RocketTrap rocketTrapScript = rocketObjs.GetComponent<RocketTrap>();
		// The rocket is set to fire at once, deal 10 damage and home on the triggering car, which
		// is also recorded as the shooter.
		rocketTrapScript.delay = 0f;
		rocketTrapScript.DamageAmount = 10;
		rocketTrapScript.Shooter = carScript;
		rocketTrapScript.IsRequireTargetObject = true;
		rocketTrapScript.Target = carTransform;
		rocketTrapScript.Init();
		// isTraping is true only during the 0.1-second wait before the rocket appears.
		isTraping = false;
		TrackManager.HideBox(gameObject);
	}
}
