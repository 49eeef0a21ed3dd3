/*
 * Trigger on a child object that tells its parent when the player enters, stays in or leaves the
 * trigger volume. The parent may hold a Charactor, a PoliceMan, or both. Each of these gets the
 * matching range call.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerDetection : MonoBehaviour
{
  
    void OnTriggerEnter(Collider other)
    {
       
         if (other.CompareTag("Player"))
        {
            // The two component checks are independent, so a parent with both components notifies
            // both.
            if (transform.parent.GetComponent<Charactor>())
            {
                transform.parent.GetComponent<Charactor>().PlayerInRange();
            }
            if (transform.parent.GetComponent<PoliceMan>())
            {
                transform.parent.GetComponent<PoliceMan>().PlayerInRange();
            }


        }

       

    }

    void OnTriggerExit(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            if (transform.parent.GetComponent<Charactor>())
            {
                // The stay flag is cleared before PlayerOutFromRange runs, so that method already
                // sees the player as gone.
                transform.parent.GetComponent<Charactor>().isPlayerStay = false;
                transform.parent.GetComponent<Charactor>().PlayerOutFromRange();
            }
            if (transform.parent.GetComponent<PoliceMan>())
            {
                transform.parent.GetComponent<PoliceMan>().PlayerOutFromRange();
            }



        }
    }

    /// <summary>
    /// While the player stays inside the trigger, the stay flag is kept set.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && transform.parent.GetComponent<Charactor>())
        {
            transform.parent.GetComponent<Charactor>().isPlayerStay = true;
            // While the player remains inside, this deadline is pushed three seconds ahead on
            // every physics step. At Time.time 10 it becomes 13, so it only falls behind Time.time
            // once the player has left.
            transform.parent.GetComponent<Charactor>().timeToPlayerRangeToggle = Time.time + 3f;
        }
    }


    /// <summary>
    /// Only a Charactor parent is told to attack; a PoliceMan parent gets nothing from this call.
    /// </summary>
    public void Attack()
    {
        if (transform.parent.GetComponent<Charactor>())
        {
            transform.parent.GetComponent<Charactor>().Attack();
        }
    }
}
