/*
 * Trigger volume for the house. It keeps the level manager's in-house flag set while the player is
 * inside, and on entry it moves the police car's destination marker to policeCarPos.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PlayerInHouse : MonoBehaviour
{
    public Vector3 policeCarPos;
 
    void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            LevelManager.Instance.isplayerInHouse = true;
            // Leaving does not move the marker back, so it stays at this house's position until
            // another trigger moves it.
            ReferanceManager.Instance.policeCarDestination.transform.position = policeCarPos;

        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            LevelManager.Instance.isplayerInHouse = false;

        }
    }
}
