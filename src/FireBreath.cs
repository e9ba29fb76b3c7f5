/*
 * Sets alight each car that enters the trigger, once per Init and never the shooter, with a
 * 15-second burn effect attached to the car and a 15-second ailment.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireBreath : MonoBehaviour
{
    public Car Shooter;
    public List<Car> affectedCarList = new List<Car>();

    public void Init(Car _shooter)
    {
        Shooter = _shooter;
        // A fresh list lets cars that were already burned be burned again after re-initializing.
        affectedCarList = new List<Car>();
    }

    private void OnTriggerEnter(Collider other)
    {
        Car hitCar = other.transform.root.GetComponent<Car>();

        if (hitCar != null && hitCar != Shooter && !affectedCarList.Contains(hitCar))
        {
            GameObject fire = EffectManager.ShowEffect(GraphicalEffect.Burn, hitCar.carTransform.position + Vector3.up * 0.5f, 15f);
            fire.transform.parent = hitCar.carTransform;
            affectedCarList.Add(hitCar);

            Ailment _ailment = new Ailment(2);
            _ailment.EffectDuration = 15f;
            hitCar.AddAilment(_ailment);
        }
    }

}
