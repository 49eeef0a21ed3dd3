/*
 * Forwards a pick-up on this object to the steal manager, which drops the held item into the car.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaceItemInCar : MonoBehaviour
{
    public void PickUpItem()
    {
        print("ok_"+ gameObject.name);
        

        ReferanceManager.Instance.stealManager.DropAndPlaceItemInCar();

    }



}
