/*
 * Drives a NavMesh police car through a chase cycle. FollowPlayer starts a coroutine that picks a
 * destination every destinationTimeIntervel seconds: first the drop-off point until the policeman
 * is activated, then wander points while the player hides, and otherwise the player.
 * StopFollowPlayer ends the chase and runs a coroutine that takes the car home and stops it there.
 * Trigger contacts start a hit sequence, arm canHitCar or show game over, and the pause event
 * switches the agent on and off. Start must run before FollowPlayer, because it fills nav and the
 * coroutine fields.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class PoliceCar : MonoBehaviour
{

    private NavMeshAgent nav;
    private GameObject target;
    public GameObject HomePoint;
    public float destinationTimeIntervel = 1f;
    private float navMeshDestinationTime;

    private IEnumerator corotineFollowPlayer;
    private IEnumerator corotineGoToHome;
    public GameObject carWonderPointParent;

    public bool CanFollowPlayer;
    /// <summary>
    /// Index of the current wander point among carWonderPointParent's children, kept in range by
    /// wrapping modulo childCount.
    /// </summary>
    private int countwonderPopints;

    private bool isInstructionShown;
    public float AttackDamage = 100f;

    /// <summary>
    /// True while the car is inside a PlayerCar trigger entered while the player was on foot; it
    /// drops the in-car case to the direct chase branch.
    /// </summary>
    private bool canHitCar;


    void Start()
    {
        nav = GetComponent<NavMeshAgent>();
        target = ReferanceManager.Instance.FPSplayer;
        // Each coroutine is created once and kept, so Stop/StartCoroutine resume the same iterator
        // instead of starting a fresh one; FollowPlayer makes a fresh home coroutine, since one
        // that has already arrived would do nothing when started again.
        corotineFollowPlayer = followPlayerDestination();
        corotineGoToHome = GotoHomePoint();

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FollowPlayer()
    {
        GetComponent<AudioSource>().Play();
        // The instruction is shown only on the first call.
        if (!isInstructionShown)
        {
            LevelManager.Instance.ShowInstruction(3);
            isInstructionShown = true;
        }
        nav.isStopped = false;
        CanFollowPlayer = true;
        StopCoroutine(corotineGoToHome);
        corotineGoToHome = GotoHomePoint();
        StartCoroutine(corotineFollowPlayer);
    }


    IEnumerator followPlayerDestination()
    {

        while (CanFollowPlayer)
        {
            if (!ReferanceManager.Instance.policeMan.activeSelf)
            {
                // Within 10 units of the drop-off point, the policeman is activated, and later
                // passes take the other branches.
                if (Vector3.Distance(transform.position, ReferanceManager.Instance.policeCarDestination.transform.position) <= 10)
                {
                    ReferanceManager.Instance.policeMan.SetActive(true);

                }
                else if (nav.isActiveAndEnabled)
                    nav.SetDestination(ReferanceManager.Instance.policeCarDestination.transform.position);
                
            }
            else if (LevelManager.Instance.isplayerInHouse || LevelManager.Instance.isPlayerInCar && !canHitCar)
            {
                // Within 4 units the car advances to the next child. With 3 children, reaching
                // index 2 gives 3 % 3 = 0, back to the first.
                if (Vector3.Distance(transform.position, carWonderPointParent.transform.GetChild(countwonderPopints).transform.position) <= 4)
                {
                    countwonderPopints += 1;
                    countwonderPopints %= carWonderPointParent.transform.childCount;
                }

                if (nav.isActiveAndEnabled)
                    nav.SetDestination(carWonderPointParent.transform.GetChild(countwonderPopints).transform.position);
            }
            else if (nav.isActiveAndEnabled)
                nav.SetDestination(target.transform.position);

            yield return new WaitForSeconds(destinationTimeIntervel);
        }

    }

    public void StopFollowPlayer()
    {
        // Clearing the flag also ends the follow loop at its next check.
        CanFollowPlayer = false;

        GetComponent<AudioSource>().Stop();

        StopCoroutine(corotineFollowPlayer);
        StartCoroutine(corotineGoToHome);
    }

    IEnumerator GotoHomePoint()
    {
        // Targets are refreshed on the same interval as the chase until the car is within 4 units
        // of HomePoint.
        while (Vector3.Distance(transform.position, HomePoint.transform.position) > 4f)
        {
            if (nav.isActiveAndEnabled)
                nav.SetDestination(HomePoint.transform.position);

            yield return new WaitForSeconds(destinationTimeIntervel);
        }
        // The agent is halted only if active, and FollowPlayer clears isStopped again.
        if (nav.isActiveAndEnabled)
            nav.isStopped = true;
        yield return null;
    }

    private void TogglePause(bool value)
    {
        // Disabling the agent during pause stops all movement, and every SetDestination call
        // checks isActiveAndEnabled first.
        nav.enabled = value;
    }
    private void OnEnable()
    {
        LevelManager.Instance.TogglePause += TogglePause;
    }

    private void OnDisable()
    {
        // LevelManager may already be destroyed during teardown.
        if (LevelManager.Instance != null)
            LevelManager.Instance.TogglePause -= TogglePause;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only when the player is on foot: controls are disabled, the thief model is placed at the
        // player and a hit camera shown, then Hit applies AttackDamage 4 seconds later.
        if (other.CompareTag("NPCDetection") && !LevelManager.Instance.isPlayerInCar && !LevelManager.Instance.isplayerInHouse)
        {
            ReferanceManager.Instance.playerControles.SetActive(false);
            ReferanceManager.Instance.TheifForCarHit.transform.position = ReferanceManager.Instance.FPSplayer.transform.position;
            ReferanceManager.Instance.TheifForCarHit.SetActive(true);

            ReferanceManager.Instance.camCarHit.gameObject.SetActive(true);
            Invoke("Hit", 4f);



        }
        // Armed only while the player is on foot, but OnTriggerExit clears it in any state.
        if (other.CompareTag("PlayerCar") && !LevelManager.Instance.isPlayerInCar)
        {
            
            canHitCar = true;
        }
        if (other.CompareTag("Finish") && LevelManager.Instance.isPlayerInCar)
        {
            
                LevelManager.Instance.ShowGameOverPannel();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayerCar"))
        {
            
            canHitCar = false;
        }
    }
    private void Hit()
    {
        
        ReferanceManager.Instance.FPSplayer.GetComponent<FPSPlayer>().ApplyDamage(AttackDamage, null, false);
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Player"))
        {
            // Touching the player slows the thief animation to a tenth and freezes this car by
            // disabling its agent and animator.
            ReferanceManager.Instance.TheifForCarHit.GetComponent<Animator>().SetTrigger("Hit");
            ReferanceManager.Instance.TheifForCarHit.GetComponent<Animator>().speed = 0.1f;
            nav.enabled = false;
            GetComponent<Animator>().enabled = false;
        }

    }
}
