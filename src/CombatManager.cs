using UnityEngine;

/// <summary>
/// Controls all things combat related for the player character.
/// </summary>
public class CombatManager : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this only while it is null, so the first CombatManager to wake becomes Self
    /// and later ones never replace it.
    /// </summary>
    public static CombatManager Self;
    public static ComboState CurrentCombo = ComboState.NoHits;  //The state of the combo that the player is in.

    public BasicAttackLogic AttackBody;

    //Member Variables

    private GameObject globalObj;               //The instance of the GlobalScripts it's trying to control.

    private bool dodgeOnCooldown = false;       //Wether or not the player can dodge.
    private float comboEndTimer = 0.0f;         //The amount of time since the last attack was made.
    private float dodgeCooldownTimer = 0.0f;    //The amount of time since the last dodge was initiated.
    private bool attacking = false;             //Wether or not the player is currently attacking.

    [Header("Targeting Properties")]
    public GameObject LockRetPreFab;        //The LockRetPreFab object.
    private TargetingLogic LockRetLogic;    //The instance of targetting that the active GlobalScripts controls.
    public static GameObject closestEnemy;  //The closest enemy to the player.
    public static GameObject lockedEnemy;   //The currently locked on enemy.

    //Sheild Properties
    [Header("Sheild Properties")]
    public GameObject SheildPreFab;         //The sheild prefab object.
    private int currentSheildHealth;        //The current health value of the sheild.
    private float sheildRepairTimer;        //The amount of time since the last attack.
    
    private GameObject curSheild;           //The current sheild object, if active.
    private float sheildSetUpTimer;         //The amount of time since the sheild was activated.
    private float sheildPutAwayTimer;       //The amount of time since the sheild was deactivated.

    private bool setUpSheild;               //If the sheild is in a transient, being activated state.
    private bool putAwaySheild;             //If the sheild is in a transient, being deactivated state.

    //Inspector Settable Variables

    //General Combo
    public float ComboEndDuration = 0.5f;       //The amount of time the player can wait before attacking again.

    //Dodge
    [Header("Dodge")]
    public float DodgeSpeed = 5.0f;             //The speed adjustment while dodging.
    public float DodgeDuration = 0.25f;         //The amount of time during which the dodge is active.
    public float DodgeCooldown = 0.5f;          //The amount of time the player must wait before dodging.

    //First Attack
    [Header("First Attack")]
    public float FirstAttackDuration = 0.5f;        //The amount of time during which the First Attack is active.
    public float FirstAttackCooldown = 0.25f;       //The amount of time the player must wait before going to the next combo or ending their combo.
    public float FirstAttackStartRot = 45.0f;       //The angle the blade-beam must achieve to consider it a hit.
    public float FirstAttackEndRot = 180.0f;        //The angle the blade-beam must stop at to end a First Attack.

    //Second Attack
    [Header("Second Attack")]
    public float SecondAttackDuration = 0.5f;       //The amount of time during which the Second Attack is active.
    public float SecondAttackCooldown = 0.25f;      //The amount of time the player must wait before going to the next combo or ending their combo.
    public float SecondAttackStartRot = 45.0f;      //The angle the full-swing beam must achieve to consider it a hit.
    public float SecondAttackEndRot = 180.0f;       //The angle the full-swing beam must stop at to end a Second Attack.

    //Third Attack
    [Header("Third Attack")]
    public float ThirdAttackDuration = 0.75f;       //The amount of time during which the Third Attack is active.
    public float ThirdAttackCooldown = 0.25f;       //The amount of time the player must wait before ending their combo.
    public float ThirdAttackStartSize = 0.1f;       //The scale of the burst that the burst must achieve to consider it a hit.
    public float ThirdAttackEndSize = 2.0f;         //The scale of the burst that the burst must stop at to end a Third Attack.

    //Air Attack
    [Header("Air Attack")]
    public float AirAttackDuration = 0.5f;          //The amount of time during which the Air Attack is active. NOTE: Normally ran twice in a row at 1/4th this amount.
    public float AirAttackCooldown = 0.25f;         //The amount of time the player must wait before continuing to descend or repeating the Air Attack.
    public float AirAttackLandStartSize = 0.1f;     //The initial scale of the burst after landing. NOTE: Multiplied by 2 if combo value is Finished. NOTE 2: Also multiplied by a factor determined by how fast the player was going when the attack was triggered.
    public float AirAttackLandEndSize = 3.0f;       //The scale the burst will stop at to end an Air Attack. NOTE: Multiplied by a factor determined by how fast the player was going when the attack was triggered.
    
    //Targeting
    public float TargetRadius = 10.0f;              //The size of the radius the Player will use to search for viable targets.
    public float CloseToEnemyDist = 3.0f;           //The maximum distance between the player and an enemy they can get to start a Close Ranged combo for the First or Second Attacks. NOTE:Redundant.

    //Attack Visual Behavior
    public float KnockbackForce = 5.0f;         //The amount of knocbackforce to apply to an enemy the player has hit with an attack. NOTE: Enemies currently do not actually use their knockback.

    //Sheild
    public int MaxSheildHealth = 3;             //The maximum amount of Sheild health to restore the sheild to if its active in battle.
    public float TimeToRepairSheild = 2.0f;     //The amount of time the player must wait before restoring the sheild to Max Sheild Health.
    public float SheildSetUpDur = 0.5f;
    public float SheildPutAwayDur = 0.5f;
    


    void Awake()
    {
        // A later instance is not destroyed. It keeps running its own updates but is never
        // reachable through Self.
        if (Self == null)   //Makes sure there is only one CombatManager
        {
            Self = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Each manager spawns its own reticle. The prefab must carry TargetingLogic, otherwise
        // LockRetLogic is null and TargetingUpdate throws on its first call.
        GameObject temp = Instantiate(LockRetPreFab);   //Makes sure there is a connection to a Lock-On behavior instance.
        LockRetLogic = temp.GetComponent<TargetingLogic>();

        // The shield starts every scene at full health.
        currentSheildHealth = MaxSheildHealth;          //Sets up the sheild stats to their maximum.

        // The lookup is by exact object name. A renamed object leaves globalObj null.
        globalObj = GameObject.Find("GlobalScripts");   //Locates the proper Global Scripts object
    }

    private void InputUpdate()
    {
        if (!PlayerStatusManager.CanControl())
            return;

        if (Input.GetButtonDown("Attack"))
        {
            attacking = true;
            if (!PlayerStatusManager.OnGround)
                AttackBody.StartAirAttack();
            else if (CurrentCombo == ComboState.OneHit)
                AttackBody.StartSecondSwing();
            else if (CurrentCombo == ComboState.TwoHits)
                AttackBody.StartThirdAttack();
            else
                AttackBody.StartFirstSwing();
        }

        if (Input.GetButtonDown("Dodge") && !dodgeOnCooldown)
        {
            PlayerStaticFuntions.Self.SetDodge(DodgeSpeed, DodgeDuration);
        }
    }

    private void TargetingUpdate()
    {
		// Only colliders tagged "Tale" inside TargetRadius count as enemies. The rest of the
		// overlap results are ignored.
		Collider[] targetsFound = Physics.OverlapSphere(transform.position, TargetRadius);

        // Set when at least one enemy was seen in this scan.
        bool playerAssigned = false;

        //Scans player's vicinity for enemies.
        for (int i = 0; i < targetsFound.Length; i++)
        {
            if (targetsFound[i].tag == "Tale")
            {
                //First enemy found.
                if (!playerAssigned)
                {
                    playerAssigned = true;
                }
                //Find the closest enemy currently.
                if (closestEnemy == null)
                {
                    
                    closestEnemy = targetsFound[i].gameObject;
                }
                else
                {
                    // closestEnemy carries over from earlier scans, so a candidate replaces it
                    // only when strictly nearer. On equal distance the current one stays.
                    if (Vector3.Distance(transform.position, closestEnemy.transform.position) > Vector3.Distance(transform.position, targetsFound[i].transform.position))
                    {
                        closestEnemy = targetsFound[i].gameObject;
                    }
                }
            }
        }

        //If no enemies, remove target and closest enemy.
        if (!playerAssigned)
        {
            // A locked enemy keeps its reticle even after leaving the radius. Only an unlocked
            // reticle is removed.
            if (lockedEnemy == null)
            {
                LockRetLogic.RemoveTarget();
            }

            // Cleared whether or not something is locked, so GetTarget then falls back to the lock
            // alone.
            closestEnemy = null;
        }
        else    //If enemies exist, and there is no locked enemy, set locked enemy to closest enemy.
        {
            // With no lock, the reticle is moved to the closest enemy on every physics step.
            if (lockedEnemy == null)
            {
                LockRetLogic.SetTarget(closestEnemy);
            }
        }
    }

    //This is where the main logic is held for the player's combat. Holding inputs for many combat actions are also held in here, as well as the timers for cooldowns etc.
    void FixedUpdate()
    {
        // Targeting runs before the timers, so GetTarget reflects this step's scan.
        TargetingUpdate();
        InputUpdate();
        

        // The combo window only counts between attacks. In FixedUpdate Time.deltaTime is the fixed
        // step, so with 0.5 and a 0.02 step the combo resets after 25 idle steps.
        if (CurrentCombo != ComboState.NoHits && !attacking)
        {
            comboEndTimer += Time.deltaTime;
            if (comboEndTimer >= ComboEndDuration)  //Combo ending timer
            {
                ResetCombo();
            }
        }
        if (dodgeOnCooldown)
        {
            // The cooldown counts from DodgeOver, when the dodge animation ends, not from when the
            // dodge began.
            dodgeCooldownTimer += Time.deltaTime;
            if (dodgeCooldownTimer >= DodgeCooldown)    //Dodge cooldown timer
            {
                dodgeOnCooldown = false;
            }
        }
    }

    


    /// <summary>
    /// A lock takes priority over proximity. Returns null when neither exists.
    /// </summary>
    public Transform GetTarget()
    {
        if (lockedEnemy != null)
            return lockedEnemy.transform;
        if (closestEnemy != null)
            return closestEnemy.transform;
        return null;
    }



    //Public methods to be used by the edits to the Player Animator Sequences.
    public void DodgeOver()
    {
        // The timer is zeroed before the flag is raised, so the cooldown always starts from 0.
        dodgeCooldownTimer = 0.0f;
        PlayerAnimationLogic.CanChangeState = true;
        dodgeOnCooldown = true;
    }

    //Used by the edits made to the Player's Basic Attack Animations to determine wether or not to allow the player to progress the combo, if not, they basically revert back to idle after some brief ending animations.
    public void ProgressCombo()
    {
        // Every progressed hit restarts the combo end window.
        comboEndTimer = 0.0f;

        switch (CurrentCombo)
        {
            case ComboState.NoHits:
                CurrentCombo = ComboState.OneHit;
                break;
            case ComboState.OneHit:
                CurrentCombo = ComboState.TwoHits;
                break;
            case ComboState.TwoHits:
                CurrentCombo = ComboState.Finished;
                break;
            //If ever reach this point, just continue with the attack.
            case ComboState.Finished:
                break;
        }
    }

    //Used by the edits made to the Player's Basic Attack Animations to determine wether or not to reset the combo, the edits also save the first attack as well potentially as well if intersection continuation timer is still valie and player completings another attack soon enough.
    public void ResetCombo()
    {
        //Resets the combo and combo ending timer.
        CurrentCombo = ComboState.NoHits;
        comboEndTimer = 0.0f;
    }

    //Used by the edits made to the Player's Basic Attack Animations. Sets the various flags for attack logic to end when the animation out attack logic finally ends.
    public void EndAttack()
    {
        // Clears the "AttackLock" entries for movement and control and frees the animator to
        // change state.
        comboEndTimer = 0.0f;
        attacking = false;
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "AttackLock", false);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "AttackLock", false);
        PlayerAnimationLogic.CanChangeState = true;
    }
}
