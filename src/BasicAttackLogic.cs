/*
 * Runs the player's melee attacks. Each of the four Start methods locks player movement and
 * control, spawns a hitbox prefab in front of the parent as a child of this object, and sets its
 * attack's flag. FixedUpdate then steps each flagged attack through a timed swing or growth phase
 * and then a cooldown. After that the hitbox is gone, CombatManager.Self.EndAttack is called and
 * the flag clears. Durations, angles and sizes come from the CombatManager.
 */
using UnityEngine;


public class BasicAttackLogic : MonoBehaviour
{
    /// <summary>
    /// Cached in Start and read every fixed step, so CombatManager.Self must already be set when
    /// this Start runs.
    /// </summary>
    CombatManager manager;

    GameObject currentHB;
    public GameObject FirstAttackHB;
    public GameObject SecondAttackHB;
    public GameObject ThirdAttackHB;
    public GameObject AirAttackSwing;
    public GameObject AirAttackLand;
    public float AttackMoveDuration = 3f;
    public float AttackMoveSpeed = 0.1f;

    private float distanceMoved;

    public AudioClip AttackSound;

    bool firstAttack = false;
    bool secondAttack = false;
    bool thirdAttack = false;
    bool airAttack = false;
    bool airLand = false;

    /// <summary>
    /// These timers and currentHB are shared by every attack kind, and each Start method zeroes or
    /// replaces them. swingTimer covers the active phase and cooldownTimer covers the wait after
    /// it.
    /// </summary>
    float swingTimer;
    float cooldownTimer;

    // Start is called before the first frame update
    void Start()
    {
        manager = CombatManager.Self;
    }

    /// <summary>
    /// Each check is independent, so every attack whose flag is set advances in the same step, and
    /// all of them use the shared timers.
    /// </summary>
    private void FixedUpdate()
    {

        if (firstAttack == true)
        {
            FirstSwing();
        }

        if (secondAttack == true)
        {
            SecondSwing();
        }

        if (thirdAttack == true)
        {
            ThirdAttack();
        }

        if (airAttack == true)
        {
            AirAttack();
        }

    }

    void FirstSwing()
    {
        // The swing lasts while swingTimer has not passed the duration. In FixedUpdate,
        // Time.deltaTime is the fixed step, so a 0.3 duration at 0.02 per step takes about 16
        // steps.
        if (swingTimer <= manager.FirstAttackDuration)
        {
            swingTimer += Time.deltaTime;

            // Rotates this object about Y, and the child hitbox turns with it. At swingTimer 0.15
            // of 0.3 the angle is halfway between start and end, and Quaternion.Lerp clamps the
            // last overshooting step to the end rotation.
            transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0, manager.FirstAttackStartRot, 0), Quaternion.Euler(0.0f, manager.FirstAttackEndRot, 0.0f), swingTimer / manager.FirstAttackDuration);
        }
        else
        {

            if (currentHB != null)
            {
                Destroy(currentHB);
            }

            cooldownTimer += Time.deltaTime;

            // Only after the cooldown does the attack report its end and snap back to zero
            // rotation, so the next swing starts from a neutral angle.
            if (cooldownTimer >= manager.FirstAttackCooldown)
            {
                CombatManager.Self.EndAttack();
                transform.localEulerAngles = Vector3.zero;
                firstAttack = false;
            }
        }
    }

    void SecondSwing()
    {
        if (swingTimer <= manager.SecondAttackDuration)
        {
            swingTimer += Time.deltaTime;

            transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0, manager.SecondAttackStartRot, 0), Quaternion.Euler(0.0f, manager.SecondAttackEndRot, 0.0f), swingTimer / manager.SecondAttackDuration);
        }
        else
        {

            if (currentHB != null)
            {
                Destroy(currentHB);
            }

            cooldownTimer += Time.deltaTime;

            if (cooldownTimer >= manager.SecondAttackCooldown)
            {
                CombatManager.Self.EndAttack();
                transform.localEulerAngles = Vector3.zero;
                secondAttack = false;
            }
        }
    }

    void ThirdAttack()
    {

        if (swingTimer <= manager.ThirdAttackDuration)
        {
            swingTimer += Time.deltaTime;

            // Instead of rotating, this attack grows the hitbox uniformly from start size to end
            // size. It needs the hitbox that StartThirdAttack spawned.
            currentHB.transform.localScale = Vector3.Lerp(new Vector3(manager.ThirdAttackStartSize, manager.ThirdAttackStartSize, manager.ThirdAttackStartSize), new Vector3(manager.ThirdAttackEndSize, manager.ThirdAttackEndSize, manager.ThirdAttackEndSize), swingTimer / manager.ThirdAttackDuration);

        }
        else
        {

            if (currentHB != null)
            {
                Destroy(currentHB);
            }

            cooldownTimer += Time.deltaTime;

            if (cooldownTimer >= manager.ThirdAttackCooldown)
            {
                CombatManager.Self.EndAttack();
                thirdAttack = false;
            }
        }


    }

    void AirAttack()
    {
        // While the player is airborne, the swing hitbox stays and AirAttackForce is applied every
        // fixed step. Timing starts only on landing.
        if (PlayerStatusManager.OnGround == true)
        {
            // airLand makes the landing hitbox spawn only once. It replaces the swing hitbox one
            // forward unit from the parent and 1.5 units below it.
            if (airLand == false)
            {
                if (currentHB != null)
                {
                    Destroy(currentHB);
                }
                currentHB = Instantiate(AirAttackLand, new Vector3(transform.parent.position.x + transform.parent.forward.x, transform.parent.position.y + transform.parent.forward.y - 1.5f, transform.parent.position.z + transform.parent.forward.z), Quaternion.identity, transform);
        
                airLand = true;
         }
            swingTimer += Time.deltaTime;

            if (swingTimer <= manager.AirAttackDuration)
            {

                currentHB.transform.localScale = Vector3.Lerp(new Vector3(manager.AirAttackLandStartSize, manager.AirAttackLandStartSize, manager.AirAttackLandStartSize), new Vector3(manager.AirAttackLandEndSize, manager.AirAttackLandEndSize, manager.AirAttackLandEndSize), swingTimer / manager.AirAttackDuration);


            }
            else
            {
                cooldownTimer += Time.deltaTime;

                if (cooldownTimer >= manager.AirAttackCooldown)
                {
                    // The landing hitbox lasts through the cooldown and is destroyed only at the
                    // end. Both flags are then cleared so the next air attack lands afresh.
                    if (currentHB != null)
                    {
                        Destroy(currentHB);
                    }

                    CombatManager.Self.EndAttack();
                    transform.localEulerAngles = Vector3.zero;
                    airAttack = false;
                    airLand = false;

                }
            }
        }
        else
        {
            PlayerStaticFuntions.Self.AirAttackForce();
        }
    }

    public void StartFirstSwing()
    {

        // Sets the "AttackLock" key on the movement and control constraints. Nothing in this class
        // sets them back to false.
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "AttackLock", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "AttackLock", true);

        PlayerStaticFuntions.Self.RotatePlayerToTarget();
        // Only the first and second swings push the player forward using AttackMoveDuration and
        // AttackMoveSpeed. The air attack also leaves CanChangeState untouched.
        PlayerStaticFuntions.Self.AttackMovement(AttackMoveDuration, AttackMoveSpeed);

        PlayerAnimationLogic.CanChangeState = false;

        swingTimer = 0;
        cooldownTimer = 0;

        if (currentHB != null)
        {
            Destroy(currentHB);
            currentHB = null;
        }

        // The hitbox is parented to this object, so rotating this object sweeps it. Zeroing its
        // local rotation aligns it with this object.
        currentHB = Instantiate(FirstAttackHB, transform.parent.position + transform.parent.forward, Quaternion.identity, transform);
        currentHB.transform.localEulerAngles = Vector3.zero;
        firstAttack = true;

    }

    public void StartSecondSwing()
    {
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "AttackLock", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "AttackLock", true);

        PlayerStaticFuntions.Self.RotatePlayerToTarget();
        PlayerStaticFuntions.Self.AttackMovement(AttackMoveDuration, AttackMoveSpeed);

        PlayerAnimationLogic.CanChangeState = false;

        swingTimer = 0;
        cooldownTimer = 0;

        if (currentHB != null)
        {
            Destroy(currentHB);
            currentHB = null;
        }

        currentHB = Instantiate(SecondAttackHB, transform.parent.position + transform.parent.forward, Quaternion.identity, transform);
        currentHB.transform.localEulerAngles = Vector3.zero;
        secondAttack = true;
    }

    public void StartThirdAttack()
    {
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "AttackLock", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "AttackLock", true);

        PlayerStaticFuntions.Self.RotatePlayerToTarget();

        PlayerAnimationLogic.CanChangeState = false;

        swingTimer = 0;
        cooldownTimer = 0;

        if (currentHB != null)
        {
            Destroy(currentHB);
            currentHB = null;
        }

        currentHB = Instantiate(ThirdAttackHB, transform.parent.position + transform.parent.forward, Quaternion.identity, transform);
        currentHB.transform.localEulerAngles = Vector3.zero;
        thirdAttack = true;
    }

    public void StartAirAttack()
    {
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "AttackLock", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "AttackLock", true);


        PlayerStaticFuntions.Self.RotatePlayerToTarget();

        swingTimer = 0;
        cooldownTimer = 0;

        if (currentHB != null)
        {
            Destroy(currentHB);
            currentHB = null;
        }

        currentHB = Instantiate(AirAttackSwing, transform.parent.position + transform.parent.forward, Quaternion.identity, transform);
        currentHB.transform.localEulerAngles = Vector3.zero;
        airAttack = true;
    }

}
