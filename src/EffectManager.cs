/*
 * Keeps a pool of instantiated effect objects for each GraphicalEffect value and shows, times and
 * parks them through static calls that all go to one scene instance. ShowEffect picks the list for
 * an effect and reuses the first live entry parked above a height of 500. If there is none,
 * CreateSingleEffect instantiates a new one from Resources, and ShowEffect then moves it to the
 * requested position, activates it and starts its particles. Hiding is either immediate or a
 * coroutine that first stops legacy emitters and then, after particleEndTime, parks the object at
 * height 1000 under the pool parent and deactivates it. A per-object show counter lets delayed
 * hides skip objects that were handed out again in the meantime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Must sit on a GameObject in the scene: every entry point is static and forwards to the instance
/// stored in Awake, and all coroutines run on that instance.
/// </summary>
public class EffectManager : MonoBehaviour
{
	/// <summary>
	/// The single instance used by every static method. It is set in Awake, so a static call made
	/// before that throws, and a second manager's Awake would replace it.
	/// </summary>
	static EffectManager staticScript;

	/// <summary>
	/// Parent for parked pool objects. Awake overwrites it with this object's own transform, so a
	/// value assigned in the Inspector does not survive.
	/// </summary>
	public Transform effectPoolParent;
	/// <summary>
	/// Receives each object handed out by ShowEffectAutoHide.
	/// </summary>
	List<GameObject> autohideEffectObject = new List<GameObject>();
	/// <summary>
	/// One pool per effect: ShowEffect's switch maps a GraphicalEffect to one list, and
	/// CreateSingleEffect appends new instances to that same list. An entry is free while it sits
	/// above a height of 500, which hiding guarantees by parking it at 1000.
	/// </summary>
	List<GameObject> audioLoopPlayerObj = new List<GameObject>();
	List<GameObject> burnObj = new List<GameObject>();
	List<GameObject> clickSkillButtonObj = new List<GameObject>();
	List<GameObject> cycloneObj = new List<GameObject>();
	List<GameObject> dropBoxHitObj = new List<GameObject>();
	List<GameObject> dustTrailObj = new List<GameObject>();
	List<GameObject> fakeBoxHitObj = new List<GameObject>();
	List<GameObject> freezeObj = new List<GameObject>();
	List<GameObject> globalColdObj = new List<GameObject>();
	List<GameObject> gunSplashFXObj = new List<GameObject>();
	List<GameObject> hitByCannonBallObj = new List<GameObject>();
	List<GameObject> homingBoxHitObj = new List<GameObject>();
	List<GameObject> hugeExplosionObj = new List<GameObject>();
	List<GameObject> iceBreathFxObj = new List<GameObject>();
	List<GameObject> laserBurnObj = new List<GameObject>();
	List<GameObject> laserSignalFxObj = new List<GameObject>();
	List<GameObject> missExplosionFxObj = new List<GameObject>();
	List<GameObject> modifierBoxFxObj = new List<GameObject>();
	List<GameObject> oilSheetFxObj = new List<GameObject>();
	List<GameObject> reflectFxObj = new List<GameObject>();
	List<GameObject> sandSplashFxObj = new List<GameObject>();
	List<GameObject> singleHelixBaseFxObj = new List<GameObject>();
	List<GameObject> snowBallExplodeFxObj = new List<GameObject>();
	List<GameObject> sparksFxObj = new List<GameObject>();
	List<GameObject> slowByIceFxObj = new List<GameObject>();
	List<GameObject> splashDropWater = new List<GameObject>();
	List<GameObject> windHelixFxObj = new List<GameObject>();
	List<GameObject> modifierBoxHitObj = new List<GameObject>();
	List<GameObject> speedBoostFXObj = new List<GameObject>();
	List<GameObject> reserveControlObj = new List<GameObject>();
	List<GameObject> sparksGunObj = new List<GameObject>();
	List<GameObject> fireBreathFXObj = new List<GameObject>();
	List<GameObject> globalBoxHitObj = new List<GameObject>();
	List<GameObject> impactGroundObj = new List<GameObject>();
	List<GameObject> moneyGroupObj = new List<GameObject>();
	List<GameObject> goldItemHitObj = new List<GameObject>();
	List<GameObject> pickupGoldHitObj = new List<GameObject>();
	List<GameObject> fireWorksObj = new List<GameObject>();
	List<GameObject> pickupPumkinHitObj = new List<GameObject>();

	/// <summary>
	/// Same scheme as the lists above; the split into two groups has no effect on lookup or hiding.
	/// </summary>
	List<GameObject> ammoGunObj = new List<GameObject>();
	List<GameObject> bigLandMineObj = new List<GameObject>();
	List<GameObject> bigRocketObj = new List<GameObject>();
	List<GameObject> cannonBallObj = new List<GameObject>();
	List<GameObject> detectOfGunObj = new List<GameObject>();
	List<GameObject> fireBreathObj = new List<GameObject>();
	List<GameObject> fusesObj = new List<GameObject>();
	List<GameObject> globalCannonBallObj = new List<GameObject>();
	List<GameObject> iceBreathObj = new List<GameObject>();
	List<GameObject> iceSheetObj = new List<GameObject>();
	List<GameObject> jumpingBallObj = new List<GameObject>();
	List<GameObject> jumpingMultiBallObj = new List<GameObject>();
	List<GameObject> laserDropObj = new List<GameObject>();
	List<GameObject> laserObj = new List<GameObject>();
	List<GameObject> laserHomingObj = new List<GameObject>();
	List<GameObject> rocketObj = new List<GameObject>();
	List<GameObject> rocketHomingObj = new List<GameObject>();
	List<GameObject> rocketHomingSmallObj = new List<GameObject>();
	List<GameObject> rollingBombObj = new List<GameObject>();
	List<GameObject> snowBallObj = new List<GameObject>();
	List<GameObject> trapRocketObj = new List<GameObject>();
	List<GameObject> weaponsBarrelObj = new List<GameObject>();
	List<GameObject> detectorDropObj = new List<GameObject>();
	List<GameObject> boomAirPlaneObj = new List<GameObject>();
	// Counts how many times each pooled object has been shown, so a pending hide can tell
	// whether the object was reused since it was scheduled.
	Dictionary<GameObject, int> showCount = new Dictionary<GameObject, int>();
	
	#region Unity methods
	
	void Awake()
	{
		// Parked pool objects end up as children of the manager itself.
		effectPoolParent = this.transform;
		staticScript = this;
	}
	/// <summary>
	/// Empty; pooling is driven entirely by the static calls and the coroutines they start.
	/// </summary>
	void Update()
	{
	}
	
	#endregion
	
	/// <summary>
	/// Fire-and-forget variant: the coroutine waits delay seconds, then shows through the
	/// three-argument overload, so particleEndTime is 0.5. Nothing is returned because the object
	/// is only picked once the wait is over.
	/// </summary>
	public static void ShowEffectNoReturn(GraphicalEffect effect, Vector3 pos, float duration, float delay)
	{
		staticScript.StartCoroutine(staticScript._ShowEffect(effect, delay, pos, duration));
	}
	
	/// <summary>
	/// Runs on the manager, so the delayed show still happens if the caller is destroyed during the
	/// wait.
	/// </summary>
	IEnumerator _ShowEffect(GraphicalEffect effect, float delay, Vector3 pos, float duration)
	{
		yield return new WaitForSeconds(delay);
		ShowEffect(effect, pos, duration);
	}
	
	/// <summary>
	/// A 9999-second duration keeps the effect up for practical purposes: the hide coroutine waits
	/// 9998.5 s before stopping emitters and 0.5 s more before parking. HideImmediately takes it
	/// down earlier.
	/// </summary>
	public static GameObject ShowEffectAutoHide(GraphicalEffect effect, Vector3 pos)
	{
		GameObject fxObject = ShowEffect(effect, pos, 9999, 0.5f);
		staticScript.autohideEffectObject.Add(fxObject);
		return fxObject;
	}
	/// <summary>
	/// Uses a 0.5 s particleEndTime, the same default the two-argument Hide uses.
	/// </summary>
	public static GameObject ShowEffect(GraphicalEffect effect, Vector3 pos, float duration)
	{
		return ShowEffect(effect, pos, duration, 0.5f);
	}
	/// <summary>
	/// Steps: pick the effect's list, drop destroyed entries while looking for a parked one, create
	/// one if none is free, then place it, activate it, count the show, start its particles and
	/// schedule the hide. Returns null only when no object could be obtained, after logging an
	/// error.
	/// </summary>
	public static GameObject ShowEffect(GraphicalEffect effect, Vector3 pos, float duration, float particleEndTime)
	{
		GameObject fxObject = null;
		// Starts as an empty list that belongs to no pool, so an effect missing from the switch
		// reaches creation with nothing to search instead of hitting a null reference.
		List<GameObject> objList = new List<GameObject>();
		switch(effect)
		{
		case GraphicalEffect.AudioLoopPlayer:
			objList = staticScript.audioLoopPlayerObj;
			break;
		case GraphicalEffect.BigLandMine:
			objList = staticScript.bigLandMineObj;
			break;
		case GraphicalEffect.BigRocket:
			objList = staticScript.bigRocketObj;
			break;
		case GraphicalEffect.Burn:
			objList = staticScript.burnObj;
			break;
		case GraphicalEffect.CannonBall:
			objList = staticScript.cannonBallObj;
			break;
		case GraphicalEffect.BoomAirPlane:
			objList = staticScript.boomAirPlaneObj;
			break;
		case GraphicalEffect.Cyclone:
			objList = staticScript.cycloneObj;
			break;
		case GraphicalEffect.DustTrail:
			objList = staticScript.dustTrailObj;
			break;
		case GraphicalEffect.Freeze:
			objList = staticScript.freezeObj;
			break;
		case GraphicalEffect.Fuses:
			objList = staticScript.fusesObj;
			break;
		case GraphicalEffect.GlobalCannonBall:
			objList = staticScript.globalCannonBallObj;
			break;
		case GraphicalEffect.GlobalCold:
			objList = staticScript.globalColdObj;
			break;
		case GraphicalEffect.GunSplashFX:
			objList = staticScript.gunSplashFXObj;
			break;
		case GraphicalEffect.HitByCannonBall:
			objList = staticScript.hitByCannonBallObj;
			break;
		case GraphicalEffect.HugeExplosion:
			objList = staticScript.hugeExplosionObj;
			break;
		case GraphicalEffect.IceBreath:
			objList = staticScript.iceBreathObj;
			break;
		case GraphicalEffect.IceBreathFx:
			objList = staticScript.iceBreathFxObj;
			break;
		case GraphicalEffect.IceSheet:
			objList = staticScript.iceSheetObj;
			break;
		case GraphicalEffect.JumpingCannonBall:
			objList = staticScript.jumpingBallObj;
			break;
		case GraphicalEffect.JumpingMultyCannonBall:
			objList = staticScript.jumpingMultiBallObj;
			break;
		case GraphicalEffect.LazeBurn:
			objList = staticScript.laserBurnObj;
			break;
		case GraphicalEffect.LaserSignal:
			objList = staticScript.laserSignalFxObj;
			break;
		case GraphicalEffect.Laze:
			objList = staticScript.laserObj;
			break;
		case GraphicalEffect.LazeDrop:
			objList = staticScript.laserDropObj;
			break;
		case GraphicalEffect.LazeHoming:
			objList = staticScript.laserHomingObj;
			break;
		case GraphicalEffect.ModifierBox:
			objList = staticScript.modifierBoxFxObj;
			break;
		case GraphicalEffect.MiniRocket:
			objList = staticScript.rocketObj;
			break;

		case GraphicalEffect.MissExplosion:
			objList = staticScript.missExplosionFxObj;
			break;
		case GraphicalEffect.ModifierBoxHit:
			objList = staticScript.modifierBoxHitObj;
			break;
		case GraphicalEffect.OilSheet:
			objList = staticScript.oilSheetFxObj;
			break;
		case GraphicalEffect.Reflect:
			objList = staticScript.reflectFxObj;
			break;
		case GraphicalEffect.RocketHoming:
			objList = staticScript.rocketHomingObj;
			break;
		case GraphicalEffect.RocketHomingSmall:
			objList = staticScript.rocketHomingSmallObj;
			break;
		case GraphicalEffect.RollingBomb:
			objList = staticScript.rollingBombObj;
			break;
		case GraphicalEffect.SandSplash:
			objList = staticScript.sandSplashFxObj;
			break;
		case GraphicalEffect.SingleHelixBase:
			objList = staticScript.singleHelixBaseFxObj;
			break;
		case GraphicalEffect.SlowByIce:
			objList = staticScript.slowByIceFxObj;
			break;
		case GraphicalEffect.SnowBall:
			objList = staticScript.snowBallObj;
			break;
		case GraphicalEffect.SnowBallExplode:
			objList = staticScript.snowBallExplodeFxObj;
			break;
		case GraphicalEffect.Sparks:
			objList = staticScript.sparksFxObj;
			break;
		case GraphicalEffect.SpeedBoostFX:
			objList = staticScript.speedBoostFXObj;
			break;
		case GraphicalEffect.SplashDropWater:
			objList = staticScript.splashDropWater;
			break;
		case GraphicalEffect.TrapRocket:
			objList = staticScript.trapRocketObj;
			break;
		case GraphicalEffect.WeaponsBarrel:
			objList = staticScript.weaponsBarrelObj;
			break;
		case GraphicalEffect.WindHelix:
			objList = staticScript.windHelixFxObj;
			break;
		case GraphicalEffect.ReserveControl:
			objList = staticScript.reserveControlObj;
			break;
		case GraphicalEffect.ClickSkillButton:
			objList = staticScript.clickSkillButtonObj;
			break;
		case GraphicalEffect.DetectOfGun:
			objList = staticScript.detectOfGunObj;
			break;
		case GraphicalEffect.AmmoGun:
			objList = staticScript.ammoGunObj;
			break;
		case GraphicalEffect.SparksGun:
			objList = staticScript.sparksGunObj;
			break;
		case GraphicalEffect.FakeBoxHit:
			objList = staticScript.fakeBoxHitObj;
			break;
		case GraphicalEffect.DropBoxHit:
			objList = staticScript.dropBoxHitObj;
			break;	
		case GraphicalEffect.HomingBoxHit:
			objList = staticScript.homingBoxHitObj;
			break;
		case GraphicalEffect.GlobalBoxHit:
			objList = staticScript.globalBoxHitObj;
			break;
		case GraphicalEffect.ImpactGround:
			objList = staticScript.impactGroundObj;
			break;
		case GraphicalEffect.MoneyGroup:
			objList = staticScript.moneyGroupObj;
			break;
		case GraphicalEffect.GoldItemHit:
			objList = staticScript.goldItemHitObj;
			break;
		case GraphicalEffect.PickupGoldHit:
			objList = staticScript.pickupGoldHitObj;
			break;
		case GraphicalEffect.PumkinItemHit:
			objList = staticScript.pickupPumkinHitObj;  
			break;
		case GraphicalEffect.FireBreath:
			objList = staticScript.fireBreathObj;
			break;
		case GraphicalEffect.FireBreathFX:
			objList = staticScript.fireBreathFXObj;
			break;
		case GraphicalEffect.FireWorksFX:
			objList = staticScript.fireWorksObj;  
			break;
		case GraphicalEffect.DetectorDrop:
			objList = staticScript.detectorDropObj;  
			break;
		// An unhandled effect logs here and keeps the empty list. CreateSingleEffect then logs
		// again and adds nothing, so the call ends with "No object created" and returns null.
		default:
			Debug.LogError(effect.ToString() + " is not called");
			break;
		}
		
		// Scans in order and takes the first free entry. Destroyed entries, for which Unity's ==
		// null is true, are removed in place: i is stepped back and the bound shrunk so the
		// element that moves into the same index is not skipped. For [destroyed, parked], the
		// first pass removes index 0 and sets i to -1, and the next pass finds the parked object
		// at index 0.
		int nRemainOld = objList.Count;
		for(int i=0;i<nRemainOld;i++)
		{
			if(objList[i] != null)
			{
				// Height alone marks an object as free: hiding parks it at 1000, and anything
				// shown below 500 counts as in use. An effect a caller has placed above 500 would
				// therefore be handed out again.
				if(objList[i].transform.position.y > 500)
				{
					fxObject = objList[i];
					break;
				}
			}
			else
			{
				objList.RemoveAt(i);
				nRemainOld--;
				i--;
			}
		}

		// No free entry, so CreateSingleEffect appends a new, already parked instance to this same
		// list, making the last element the new one. With a pool of two busy objects, the list
		// grows to three and index 2 is taken.
		if(!fxObject)
		{
			staticScript.CreateSingleEffect(effect);
			// Only reached when the first creation left the list empty. One more attempt is made;
			// if it also adds nothing, fxObject stays null.
			if(objList.Count == 0)
			{
				staticScript.CreateSingleEffect(effect);
			}
			fxObject = objList.Count > 0 ? objList[objList.Count -1] : null;
		}

		if(fxObject)
		{
			// Position is set before SetActive, so the object is already at pos when it becomes
			// active.
			fxObject.transform.position = pos;
			fxObject.SetActive(true);
			// Bumping the counter on every show lets hides scheduled for an earlier use see that
			// the object was reused. A missing key reads as 0, so the first show stores 1.
			int shown;
			staticScript.showCount.TryGetValue(fxObject, out shown);
			staticScript.showCount[fxObject] = shown + 1;
			// Restarts both particle APIs on all children: ParticleSystem components get emission
			// re-enabled and Play, and legacy ParticleEmitter components get one Emit burst.
			ParticleSystem[] par = fxObject.GetComponentsInChildren<ParticleSystem>();
			foreach( ParticleSystem single in par)
			{
				single.enableEmission = true;
				single.Play();
			}
			
			ParticleEmitter[] pes = fxObject.GetComponentsInChildren<ParticleEmitter>();
			foreach (ParticleEmitter single in pes)
			{
				single.Emit();
			}
			
			// A positive duration schedules the two-stage hide. Zero or a negative value parks the
			// object again within this same call, so it is returned already hidden.
			if(duration > 0)
			{
				Hide(fxObject, duration, particleEndTime);
			}
			else
			{
				HideImmediately(fxObject);
			}
		}
		else
		{
			Debug.LogError("No object created");
		}
		
		return fxObject;
	}
	/// <summary>
	/// Defaults to a 2-second duration and a 0.5 s particleEndTime.
	/// </summary>
	public static GameObject ShowEffect(GraphicalEffect effect, Vector3 pos)
	{
		return ShowEffect(effect, pos, 2f);
	}
	/// <summary>
	/// Parks the object without waiting: under the pool parent, at height 1000 so the free test in
	/// ShowEffect accepts it, and inactive. It leaves the show counter alone, so a hide still
	/// pending for the object is not cancelled. If the object is not shown again, that hide later
	/// parks it once more, which changes nothing.
	/// </summary>
	public static void HideImmediately(GameObject fxObject)
	{
		if (fxObject ==  null) return;
		fxObject.transform.parent = staticScript.effectPoolParent;
		fxObject.transform.position = Vector3.up * 1000f;
		fxObject.SetActive(false);
	}
	/// <summary>
	/// Goes through the two-argument IEHide, which runs the three-argument one with a 0.5 s
	/// particleEndTime.
	/// </summary>
	public static void Hide(GameObject fxObject, float delay)
	{
		staticScript.StartCoroutine(staticScript.IEHide(fxObject, delay));
	}
	/// <summary>
	/// The hide runs later on the manager's coroutine, so it still happens if the caller is gone.
	/// It does nothing if the object has been destroyed, or shown again from the pool, by then.
	/// </summary>
	public static void Hide(GameObject fxObject, float delay, float particleEndTime)
	{
		var effectName = fxObject.name;
		if (fxObject == null)
		{
			Debug.LogError(effectName + " is null");
		}
		staticScript.StartCoroutine(staticScript.IEHide(fxObject, delay, particleEndTime));
		if (fxObject == null)
		{
			Debug.LogError(effectName + " is null");
		}
	}
	/// <summary>
	/// Yielding the inner coroutine makes this one finish only after the whole hide sequence has
	/// run.
	/// </summary>
	IEnumerator IEHide(GameObject fxObject, float delay)
	{
		yield return StartCoroutine(IEHide(fxObject, delay, 0.5f));
	}
	IEnumerator IEHide(GameObject fxObject, float delay, float particleEndTime)
	{
		if (fxObject == null) yield break;
		// The show count is read at scheduling time, before any waiting; both later checks compare
		// against this value.
		int shown;
		showCount.TryGetValue(fxObject, out shown);
		// Clamping keeps the first wait non-negative and makes the total time max(delay,
		// particleEndTime). With delay 2 and particleEndTime 0.5, the emitters stop after 1.5 s
		// and the object is parked 0.5 s later, 2 s in all. With delay 0.3, both stages together
		// take 0.5 s.
		if (delay < particleEndTime)
		{
			delay = particleEndTime;
		}
		yield return new WaitForSeconds(delay - particleEndTime);
		// Stops here if the object was destroyed during the wait or shown again, so a hide meant
		// for a previous use never cuts a new one short. Example: the count was 1 when scheduled
		// and the object was re-shown, making it 2; since 2 != 1, nothing happens.
		if (fxObject == null || IsReshown(fxObject, shown)) yield break;
		// Only legacy emitters are told to stop; ParticleSystem components keep emitting until the
		// object is deactivated below. The second wait lets particles already emitted fade out.
		ParticleEmitter[] pes = fxObject.GetComponentsInChildren<ParticleEmitter>();
		foreach(ParticleEmitter singlePE in pes)
		{
			singlePE.emit = false;
		}
		
		yield return new WaitForSeconds(particleEndTime);
		
		// Checked again because the object may have been destroyed or reused during the second
		// wait.
		if(fxObject && !IsReshown(fxObject, shown))
		{
			// If the object was attached to another parent while shown, moving it back under the
			// pool parent means that destroying that other parent later does not destroy the
			// pooled object.
			if(fxObject.transform.parent != effectPoolParent)
			{	
				fxObject.transform.parent = effectPoolParent;
			}
			
			// Height 1000 is above the 500 threshold, so ShowEffect may hand this object out
			// again.
			fxObject.transform.position = Vector3.up * 1000f;
			fxObject.SetActive(false);
		}
	}
	/// <summary>
	/// True when the object has been shown since the count was captured; a missing key reads as 0
	/// on both sides.
	/// </summary>
	bool IsReshown(GameObject fxObject, int shown)
	{
		int now;
		showCount.TryGetValue(fxObject, out now);
		return now != shown;
	}
	/// <summary>
	/// Instantiates one prefab from Resources for the effect, appends it to that effect's pool and
	/// parks it. ShowEffect relies on the new object being the last entry of the list. An unhandled
	/// effect only logs, leaving fxObject null, which HideImmediately ignores.
	/// </summary>
	void CreateSingleEffect(GraphicalEffect effectName)
	{
		GameObject fxObject = null;
		switch(effectName)
		{
		case GraphicalEffect.BigLandMine:
			// For this effect and three others, the prefab path depends on
			// GameManager.CurrentVersion: above 102 the first path is used, at 102 or below the
			// second.
			if(GameManager.CurrentVersion > 102)
			{
				fxObject = (GameObject)Instantiate(Resources.Load(Common.bigLandMinePrefab));
			}
			else
			{
				fxObject = (GameObject)Instantiate(Resources.Load(Common.bigLandMine102Prefab));
			}
			bigLandMineObj.Add(fxObject);
			break;
		case GraphicalEffect.BigRocket:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.bigRocketPrefab));
			bigRocketObj.Add(fxObject);
			break;
		case GraphicalEffect.Burn:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.burnFxPrefab));
			burnObj.Add(fxObject);
			break;
		case GraphicalEffect.CannonBall:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.cannonBallPrefab));
			cannonBallObj.Add(fxObject);
			break;
		case GraphicalEffect.BoomAirPlane:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.boomAirPlanePrefab));
			boomAirPlaneObj.Add(fxObject);
			break;
		case GraphicalEffect.Cyclone:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.cyclonePrefab));
			cycloneObj.Add(fxObject);
			break;
		case GraphicalEffect.DustTrail:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.dustTrailPrefab));
			dustTrailObj.Add(fxObject);
			break;
		case GraphicalEffect.Freeze:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.freezePrefab));
			freezeObj.Add(fxObject);
			break;
		case GraphicalEffect.GlobalCannonBall:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.globalCannonBallPrefab));
			globalCannonBallObj.Add(fxObject);
			break;
		case GraphicalEffect.GlobalCold:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.globalColdPrefab));
			globalColdObj.Add(fxObject);
			break;
		case GraphicalEffect.GunSplashFX:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.gunSplashFXPrefab));
			gunSplashFXObj.Add(fxObject);
			break;
		case GraphicalEffect.HitByCannonBall:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.hitByCannonBallPrefab));
			hitByCannonBallObj.Add(fxObject);
			break;
		case GraphicalEffect.HugeExplosion:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.hugeExplosionPrefab));
			hugeExplosionObj.Add(fxObject);
			break;
		case GraphicalEffect.IceBreath:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.iceBreathPrefab));
			iceBreathObj.Add(fxObject);
			break;
		case GraphicalEffect.IceBreathFx:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.iceBreathFxPrefab));
			iceBreathFxObj.Add(fxObject);
			break;
		case GraphicalEffect.IceSheet:
			if(GameManager.CurrentVersion > 102)
			{
				fxObject = (GameObject)Instantiate(Resources.Load(Common.iceSheetPrefab));
			}
			else
			{
				fxObject = (GameObject)Instantiate(Resources.Load(Common.iceSheet102Prefab));
			}
			iceSheetObj.Add(fxObject);
			break;
		case GraphicalEffect.JumpingCannonBall:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.jumpingBallPrefab));
			jumpingBallObj.Add(fxObject);
			break;
		case GraphicalEffect.LazeBurn:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.laserBurnFxPrefab));
			laserBurnObj.Add(fxObject);
			break;
		case GraphicalEffect.LaserSignal:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.laserSignalFxPrefab));
			laserSignalFxObj.Add(fxObject);
			break;
		case GraphicalEffect.Laze:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.laserPrefab));
			laserObj.Add(fxObject);
			break;
		case GraphicalEffect.MissExplosion:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.missExplosionFxPrefab));
			missExplosionFxObj.Add(fxObject);
			break;
		case GraphicalEffect.ModifierBox:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.modifierBoxPrefab));
			modifierBoxFxObj.Add(fxObject);
			break;
		case GraphicalEffect.OilSheet:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.oilSheetFxPrefab));
			oilSheetFxObj.Add(fxObject);
			break;
		case GraphicalEffect.MiniRocket:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.rocketPrefab));
			rocketObj.Add(fxObject);
			break;
		case GraphicalEffect.Reflect:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.reflectFxPrefab));
			reflectFxObj.Add(fxObject);
			break;
		case GraphicalEffect.RollingBomb:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.rollingBombPrefab));
			rollingBombObj.Add(fxObject);
			break;
		case GraphicalEffect.SandSplash:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.sandSplashFxPrefab));
			sandSplashFxObj.Add(fxObject);
			break;
		case GraphicalEffect.SingleHelixBase:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.singleHelixBaseFxPrefab));
			singleHelixBaseFxObj.Add(fxObject);
			break;
		case GraphicalEffect.SlowByIce:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.slowByIceFxPrefab));
			slowByIceFxObj.Add(fxObject);
			break;
		case GraphicalEffect.SnowBall:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.snowBallPrefab));
			snowBallObj.Add(fxObject);
			break;
		case GraphicalEffect.SnowBallExplode:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.snowBallExplodePrefab));
			snowBallExplodeFxObj.Add(fxObject);
			break;
		case GraphicalEffect.Sparks:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.sparksFxPrefab));
			sparksFxObj.Add(fxObject);
			break;
		case GraphicalEffect.SpeedBoostFX:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.speedBoostFXPrefab));
			speedBoostFXObj.Add(fxObject);
			break;
		case GraphicalEffect.LazeDrop:
			if(GameManager.CurrentVersion > 102)
			{
				fxObject = (GameObject)Instantiate(Resources.Load(Common.laserDropPrefab));
			}
			else
			{
				fxObject = (GameObject)Instantiate(Resources.Load(Common.laserDrop102Prefab));
			}
			laserDropObj.Add(fxObject);
			break;
		case GraphicalEffect.LazeHoming:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.laserHomingPrefab));
			laserHomingObj.Add(fxObject);
			break;
		case GraphicalEffect.Fuses:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.fusesPrefab));
			fusesObj.Add(fxObject);
			break;
		case GraphicalEffect.SplashDropWater:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.splashDropWater));
			splashDropWater.Add(fxObject);
			break;
		case GraphicalEffect.JumpingMultyCannonBall:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.jumpingMultiBallPrefab));
			jumpingMultiBallObj.Add(fxObject);
			break;
		case GraphicalEffect.WeaponsBarrel:
			if(GameManager.CurrentVersion > 102)
			{
				fxObject = (GameObject)Instantiate(Resources.Load(Common.weaponsBarrelPrefab));
			}
			else
			{
				fxObject = (GameObject)Instantiate(Resources.Load(Common.weaponsBarrel102Prefab));
			}
			weaponsBarrelObj.Add(fxObject);
			break;
		case GraphicalEffect.WindHelix:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.windHelixPrefabPath));
			windHelixFxObj.Add(fxObject);
			break;
		case GraphicalEffect.RocketHoming:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.rocketHomingPrefab));
			rocketHomingObj.Add(fxObject);
			break;
		case GraphicalEffect.RocketHomingSmall:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.rocketHomingSmallPrefab));
			rocketHomingSmallObj.Add(fxObject);
			break;
		case GraphicalEffect.AudioLoopPlayer:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.audioSourcePrefabPath));
			audioLoopPlayerObj.Add(fxObject);
			break;
		case GraphicalEffect.TrapRocket:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.trapRocketPrefab));
			trapRocketObj.Add(fxObject);
			break;
		case GraphicalEffect.ModifierBoxHit:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.modifierBoxHitPrefab));
			modifierBoxHitObj.Add(fxObject);
			break;
		case GraphicalEffect.ReserveControl:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.reserveControlPrefab));
			reserveControlObj.Add(fxObject);
			break;
			
		case GraphicalEffect.ClickSkillButton:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.clickSkillButtonPrefab));
			clickSkillButtonObj.Add(fxObject);
			break;

		case GraphicalEffect.DetectOfGun:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.detectOfGunPrefab));
			detectOfGunObj.Add(fxObject);
			break;
		case GraphicalEffect.AmmoGun:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.ammoGunPrefab));
			ammoGunObj.Add(fxObject);
			break;
		case GraphicalEffect.SparksGun:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.sparksGunPrefab));
			sparksGunObj.Add(fxObject);
			break;
		case GraphicalEffect.FakeBoxHit:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.fakeBoxHitPrefab));
			fakeBoxHitObj.Add(fxObject);
			break;
		case GraphicalEffect.DropBoxHit:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.dropBoxHitPrefab));
			dropBoxHitObj.Add(fxObject);
			break;	
		case GraphicalEffect.HomingBoxHit:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.homingBoxHitPrefab));
			homingBoxHitObj.Add(fxObject);
			break;
		case GraphicalEffect.GlobalBoxHit:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.globalBoxHitPrefab));
			globalBoxHitObj.Add(fxObject);
			break;
		case GraphicalEffect.ImpactGround:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.impactGroundPrefab));
			impactGroundObj.Add(fxObject);
			break;
		case GraphicalEffect.MoneyGroup:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.moneyGroupPrefab));
			moneyGroupObj.Add(fxObject);
			break;
		case GraphicalEffect.GoldItemHit:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.pickupGoldPrefab));
			goldItemHitObj.Add(fxObject);
			break;
		case GraphicalEffect.PumkinItemHit:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.pickupPumkinPrefab));
			pickupPumkinHitObj.Add(fxObject);
			break;
		case GraphicalEffect.PickupGoldHit:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.pickupGoldHitPrefab));
			pickupGoldHitObj.Add(fxObject);
			break;
		case GraphicalEffect.FireBreath:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.fireBreathPrefab));
			fireBreathObj.Add(fxObject);
			break;
		case GraphicalEffect.FireBreathFX:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.fireBreathFXPrefab));
			fireBreathFXObj.Add(fxObject);
			break;
		case GraphicalEffect.FireWorksFX:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.fireWorksFXPrefab));
			fireWorksObj.Add(fxObject);
			break;
		case GraphicalEffect.DetectorDrop:
			fxObject = (GameObject)Instantiate(Resources.Load(Common.detectorDropPrefab));
			detectorDropObj.Add(fxObject);
			break;
		default:
			Debug.LogError(effectName.ToString() + " was not created");
			break;
		}
		
		// Parking at once gives the new instance the same state as any hidden pool entry: under
		// the pool parent, at height 1000 and inactive, until ShowEffect positions and activates
		// it.
		HideImmediately(fxObject);
	}
}
