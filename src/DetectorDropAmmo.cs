/*
 * Counts a dodge of a dropped item by the player's car, outside the tutorial. On trigger entry,
 * the car is recorded only if it faces within 45 degrees of dropTransform. Its later exit raises
 * GameManager.DodgeDropTime once, grants DROP_EVADE tiers and saves the profile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DetectorDropAmmo : MonoBehaviour
{
	public Transform dropTransform;
	
	/// <summary>
	/// Set on the first counted exit and never reset, so each instance counts at most one dodge.
	/// </summary>
	bool wasDodgeSuccess = false;
	
	List<Car> warningAreaList = new List<Car>();

	// Use this for initialization
	void Start ()
	{
	}

	void OnTriggerEnter(Collider other)
	{
		Car car = other.transform.root.GetComponent<Car>();

		if (!InGameTutorialManager.IsTutorial() && dropTransform != null && GameModel.PlayerCar == car && CheckWarningDirectionCarAndDrop(car))
		{
			// The Contains check keeps repeated entries from listing the car twice.
			if (!warningAreaList.Contains(car)) warningAreaList.Add(car);
		}
	}

	void OnTriggerExit(Collider other)
	{
		Car car = other.transform.root.GetComponent<Car>();
		
		if (!InGameTutorialManager.IsTutorial() && GameModel.PlayerCar == car && warningAreaList.Contains(car) && !wasDodgeSuccess)
		{
			wasDodgeSuccess = true;
			GameManager.DodgeDropTime++;
            
            CheckAchievementDropEvade();
			
			PlayerData.SaveProfile(GameManager.ProfileID);
		}
	}

	void OnDisable()
	{
		// Only the list is cleared; wasDodgeSuccess stays set.
		warningAreaList.Clear();
	}

    void CheckAchievementDropEvade()
    {
        // Each tier is checked on its own, so one call can grant several missing tiers.
        if (GameManager.DodgeDropTime >= 1 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.DROP_EVADE, 1, 0)){
            AchievementHandler.AddAchivement(AchievementIDEnum.DROP_EVADE, 1, 0);
        }

        if (GameManager.DodgeDropTime >= 10 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.DROP_EVADE, 10, 0)){
            AchievementHandler.AddAchivement(AchievementIDEnum.DROP_EVADE, 10, 0);
        }

        if (GameManager.DodgeDropTime >= 100 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.DROP_EVADE, 100, 0)){
            AchievementHandler.AddAchivement(AchievementIDEnum.DROP_EVADE, 100, 0);
        }
    }
	
	public Vector3 DirectionToTarget(Vector3 carPos)
	{
		Vector3 direction = (dropTransform.position - carPos);
		float distance = direction.magnitude;
		Vector3 lookDirection = direction/distance;
		
		return lookDirection;
	}

	public bool CheckWarningDirectionCarAndDrop(Car _carWarningDetector)
	{
		// Below 45 degrees puts the drop inside a 90-degree cone ahead of the car.
		if (dropTransform != null && Vector3.Angle(_carWarningDetector.carTransform.forward, DirectionToTarget(_carWarningDetector.carTransform.position)) < 45f) return true;
		
		return false;
	}

}
