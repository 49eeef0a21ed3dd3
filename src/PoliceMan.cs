/*
 * Drives a police officer with a NavMeshAgent through four states: LookUp, Chaseing, Idel and
 * Attacking. On enable it walks toward lookUpPos and turns idle within 4 units. Detection triggers
 * call PlayerInRange, PlayerOutFromRange, PlayerInViewRange and PlayerOutFromViewRange to move it
 * between chasing, searching and arresting. Touching the player also arrests. Every change to
 * currentState must be followed by checkState, which applies agent speed, stop state and animation
 * for the new state. The arrest disables the agent and animator, stages the arrest scene and opens
 * the game-over panel 2.5 seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.AI;

public class PoliceMan : MonoBehaviour
{
    public Vector3 lookUpPos;
    public float walkingSpeed = 2.5f;
    /// <summary>
    /// Defaults to the same value as walkingSpeed, so chasing is no faster unless set in the
    /// inspector.
    /// </summary>
    public float ChaseingSpeed = 2.5f;
    public float animationOffsetSpeed = 2.5f;
    public bool isPlayerInViewRange;
    public bool isPlayerInRange;

    float animationWalkingSpeed;
    float animationChaseingSpeed;
    GameObject target;
    GameObject player ;
    // Reference to the animator
    private Animator animator;
    NavMeshAgent nav;

    public CharactorStates currentState;
    private void OnEnable()
    {
        nav = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
      
        player = ReferanceManager.Instance.FPSplayer;
        // Scales animation playback to movement speed relative to animationOffsetSpeed. With the
        // defaults, (1 / 2.5) * 2.5 gives 1, normal speed; a walkingSpeed of 5 would give 2.
        animationWalkingSpeed = (1f / animationOffsetSpeed) * walkingSpeed;
        animationChaseingSpeed = (1f / animationOffsetSpeed) * ChaseingSpeed;
        target = player;

        // nav and animator must be assigned above before checkState runs, since it uses both.
        currentState = CharactorStates.LookUp;
        checkState();
        LevelManager.Instance.ShowInstruction(4);
      

    }
    // Start is called before the first frame update
    void Start()
    {
        

       




    }
    /// <summary>
    /// Starts at 0, so the first unpaused Update sets a destination immediately, then at most once
    /// per second.
    /// </summary>
    float navMeshDestinationTime;
    // Update is called once per frame
    void Update()
    {
        if (!LevelManager.Instance.isPaused)
        {


            // Idle skips destination updates, so a stopped agent stays stopped until something
            // else changes the state.
            if (currentState != CharactorStates.Idel)
            {
                if (navMeshDestinationTime <= Time.time)
                {
                    navMeshDestinationTime = Time.time + 1f;
                    SetDestination();
                }

            }

            
            {
                if (LevelManager.Instance.isplayerInHouse)
                {
                    if (currentState == CharactorStates.Idel)
                    {
                        // Once idle with the player back in the house, the first child's
                        // BoxCollider is re-enabled after being switched off when the player left.
                        if (!transform.GetChild(0).GetComponent<BoxCollider>().enabled)
                        {
                            transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
                        }

                    }
                    
                }
                else
                {
                    // When the player leaves the house mid-chase, the arrest collider is turned
                    // off and the chase drops to idle, which stops the agent and the walk.
                    if (currentState == CharactorStates.Chaseing)
                    {
                        transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                        currentState = CharactorStates.Idel;
                        checkState();
                    }
                    
                }
            }
        }
      
    }

    void LateUpdate()
    {
      

        // The animator is only turned off by PlayerArrested. From then on Spine2's local Y
        // rotation is pinned to 28 degrees every frame, keeping its X and Z.
        if (!GetComponent<Animator>().enabled)
        {
            ReferanceManager.Instance.Spine2.transform.localRotation = Quaternion.Euler(ReferanceManager.Instance.Spine2.transform.localEulerAngles.x,
                28, ReferanceManager.Instance.Spine2.transform.localEulerAngles.z);
        }
        
    }
  

    private void SetDestination()
    {

        if (currentState == CharactorStates.Chaseing)
        {
            // Assign the player's position to the nav destination
            if (nav.isActiveAndEnabled)
            {
                // Because this runs at most once per second, the chase follows the player's
                // position with up to a second of lag.
                nav.SetDestination(target.transform.position);
            }
       

        }

        if (currentState == CharactorStates.LookUp)
        {
            // Beyond 4 units the agent keeps heading to lookUpPos. Within 4 units the search ends
            // and the officer goes idle.
            if (Vector3.Distance(transform.position, lookUpPos) > 4)
            {
                if (nav.isActiveAndEnabled)
                {
                    nav.SetDestination(lookUpPos);
                }


            }
            else
            {
                currentState = CharactorStates.Idel;
                checkState();
                
            }

        }
        

       

    }
    /// <summary>
    /// Applies currentState to the agent and animator. The isActiveAndEnabled guards skip
    /// stop-state changes on a disabled agent, as after an arrest.
    /// </summary>
    void checkState()
    {
        if (currentState == CharactorStates.Idel)
        {
            if (nav.isActiveAndEnabled)
            {
                nav.isStopped = true;
            }
            
            animator.speed = 1;
            animator.SetBool("isWalk", false);

        }
        else if (currentState == CharactorStates.LookUp)
        {
            animator.SetBool("isWalk", true);
            animator.speed = animationWalkingSpeed;
            nav.speed = walkingSpeed;
            if (nav.isActiveAndEnabled)
            {
                nav.isStopped = false;
            }
           
        }
        else if (currentState == CharactorStates.Chaseing)
        {
            animator.SetBool("isWalk", true);
            animator.speed = animationChaseingSpeed;
            nav.speed = ChaseingSpeed;
            if (nav.isActiveAndEnabled)
            {
                nav.isStopped = false;
            }
           
        }
        else if (currentState == CharactorStates.Attacking)
        {
            if (nav.isActiveAndEnabled)
            {
                nav.isStopped = true;
            }
            
            animator.speed = 1;
            animator.SetBool("isWalk", false);
            // The agent is disabled after being stopped. From now on the guarded steps in this
            // method and in SetDestination are skipped.
            nav.enabled = false;
            PlayerArrested();

        }
    }

    /// <summary>
    /// Stages the arrest. The thief model is moved to the player's position and shown, the officer,
    /// thief and Spine2 are turned to face each other, and the freeze sound plays. Player controls
    /// are then hidden and the animator frozen, and the game-over panel is scheduled.
    /// </summary>
    void PlayerArrested()
    {
       
        transform.LookAt(target.transform.position);
       
        ReferanceManager.Instance.TheifForPoliceMan.transform.position = ReferanceManager.Instance.FPSplayer.transform.position;
        ReferanceManager.Instance.TheifForPoliceMan.SetActive(true);
       
        ReferanceManager.Instance.Spine2.transform.LookAt(ReferanceManager.Instance.TheifForPoliceMan.transform);
        transform.LookAt(ReferanceManager.Instance.TheifForPoliceMan.transform);
        ReferanceManager.Instance.TheifForPoliceMan.transform.LookAt(transform);

       
        ReferanceManager.Instance.policeFeezeSound.Play();

        ReferanceManager.Instance.playerControles.SetActive(false);

        // Turning the animator off is what makes LateUpdate start pinning Spine2.
        GetComponent<Animator>().enabled = false;


        Invoke("ShowGameOver", 2.5f);

    }

    void ShowGameOver()
    {
        LevelManager.Instance.ShowGameOverPannel();
    }
    void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            currentState = CharactorStates.Attacking;
            checkState();
            // Using the officer's own height keeps this turn on the horizontal plane.
            transform.LookAt(new Vector3(player.transform.position.x,transform.position.y, player.transform.position.z));
        }
       
    }



  
    public void PlayerInRange()
    {
        isPlayerInRange = true;
        // An arrest in progress is final here; entering range again does not pull the officer back
        // into a chase.
        if (currentState == CharactorStates.Attacking)
        {
            return;
        }
        currentState = CharactorStates.Chaseing;
        checkState();
    }

    public void PlayerOutFromRange()
    {
        isPlayerInRange = false;
        // While the player is still in view range, leaving the close range keeps the current
        // state.
        if (isPlayerInViewRange)
        {
            return;
        }
        currentState = CharactorStates.LookUp;
        checkState();
    }

    public void PlayerInViewRange()
    {
        isPlayerInViewRange = true;

        // View range arrests straight away, whatever the current state.
        currentState = CharactorStates.Attacking;
        checkState();
    }

    public void PlayerOutFromViewRange()
    {
        isPlayerInViewRange = false;

        // The officer only goes back to searching when the player is out of both ranges.
        if (isPlayerInRange)
        {
            return;
        }
        currentState = CharactorStates.LookUp;
        checkState();
    }
}
