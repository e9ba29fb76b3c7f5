/*
 * Toggles showroom upgrade models by their upgrade number.
 */
using UnityEngine;
using Smart;
using System;

public class CarShowRoom : MonoBehaviour {
    public int[] transformerUpgrades;

	public Transform[] upgrades;

    public bool wasUnlock = true;

	public void SetActive(int upgradeNumber, bool shouldActive)
	{
        // Hiding, or showing an upgrade not listed in transformerUpgrades, only toggles its
        // object, while showing a listed one also calls UpgradeShowroom.SetActive on it.
        if (Array.IndexOf(transformerUpgrades, upgradeNumber) < 0 || !shouldActive)
        {
            upgrades[upgradeNumber].gameObject.SetActive(shouldActive);
        }
        else
        {
            upgrades[upgradeNumber].gameObject.SetActive(true);
            UpgradeShowroom upgrade = upgrades[upgradeNumber].GetComponent<UpgradeShowroom>();
            upgrade.SetActive();
        }
        
	}
}
