using UnityEngine;

/// <summary>
/// The house resident: attacks while the player is in range, reached through the PlayerDetection
/// trigger on its child.
/// </summary>
public class Charactor : MonoBehaviour
{
    public CharactorStates currentState;
    public float AttackDamage = 10f;
    public bool isPlayerStay;
    public float timeToPlayerRangeToggle;

    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        // PlayerDetection pushes the deadline on while the player stays in the trigger; once it has
        // passed, the player is taken as gone even if no exit came.
        if (isPlayerStay && Time.time > timeToPlayerRangeToggle)
        {
            isPlayerStay = false;
            PlayerOutFromRange();
        }
    }

    public void PlayerInRange()
    {
        currentState = CharactorStates.Attacking;
        animator.SetBool("isAttack", true);
    }

    public void PlayerOutFromRange()
    {
        if (isPlayerStay)
        {
            return;
        }
        currentState = CharactorStates.Idel;
        animator.SetBool("isAttack", false);
    }

    /// <summary>
    /// Called from the attack animation's event through PlayerDetection; hits only while attacking.
    /// </summary>
    public void Attack()
    {
        if (currentState == CharactorStates.Attacking)
        {
            ReferanceManager.Instance.FPSplayer.GetComponent<FPSPlayer>().ApplyDamage(AttackDamage, null, false);
        }
    }
}
