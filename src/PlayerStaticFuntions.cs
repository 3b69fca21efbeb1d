using UnityEngine;

/// <summary>
/// Save all PC and Camera functions here, except for status.
/// </summary> 
public class PlayerStaticFuntions : MonoBehaviour 
{
    #region Variables
    /// <summary>
    /// start, destination and transDur are shared by the point, enter-door and exit-door moves.
    /// Each new path call overwrites them.
    /// </summary>
    Vector3 destination = Vector3.zero;
    Vector3 start = Vector3.zero;
    float transDur = 1.0f;

    //booleans for States
    bool movingToPoint = false;
    bool enterDoor = false;
    bool exitDoor = false;

    bool attackMove = false;

    bool dodging = false;

    //Variables
    float railSpeed = 0.0f;
    /// <summary>
    /// Shared timer for all three rail moves. Each move resets it to zero when it finishes, so only
    /// one of them should run at a time.
    /// </summary>
    float railTimer = 0.0f;

    public float AirForce = 300.0f;

    GameObject currentDest = null;              //The current platform/interactable that the player is going towards
    GameObject nextDoor = null;                 //The next door connected to the current door

    //Particles
    public ParticleSystem StepPart = null;      //Tester Particle for Movement

    //Components
    Rigidbody myRB = null;
    FacingLogic myFacing = null;
    InventoryLogic myInv = null;

    //Attack Moving Variables
    float amDur, amSpeed, amCurrent;
    Vector3 amDir;

    //Dodge variables
    float dodgeSpeed, dodgeDur, dodgeTimer;
    Vector3 dodgeDir;

    //Singleton
    public static PlayerStaticFuntions Self = null;
    #endregion

    /// <summary>
    /// The first instance becomes Self. Later instances still run but cannot be reached through
    /// Self.
    /// </summary>
    void Awake()
    {
        if (Self == null)
        {
            Self = this;
        }

        myRB = GetComponent<Rigidbody>();
        myFacing = GetComponentInChildren<FacingLogic>();
        myInv = GetComponent<InventoryLogic>();
    }

    void Start()
    {

    }

    public FacingLogic GetPlayerFacing()
    {
        return myFacing;
    }

    /// <summary>
    /// Rail moves only advance while CanControl() is false. A caller must hold a Control lock (such
    /// as "DoorLock") or the flag stays set and the player does not move.
    /// </summary>
    void FixedUpdate()
    {
        //movement
        if (movingToPoint && !PlayerStatusManager.CanControl())
            MovePlayerToPoint();

        //door
        if (enterDoor && !PlayerStatusManager.CanControl())
            MovePlayerInDoor();

        if (exitDoor && !PlayerStatusManager.CanControl())
            MovePlayerOutDoor();

        //attack movement
        if (attackMove)
            MoveForAttack();

        //knockback  
        if (PlayerStatusManager.KnockedBack)
        {
            // Compares against exactly zero. This also releases the Movement and Jumping
            // "KnockbackLock" set in KnockPlayerBack.
            if(myRB.velocity.y == 0.0f)
            {
                PlayerStatusManager.KnockedBack = false;
                PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "KnockbackLock", false);
                PlayerStatusManager.SetConstraint(PlayerConstraints.Jumping, "KnockbackLock", false);
            }
        }

        //dodge
        if(dodging)
        {
            Dodge();
        }
    }

    /// <summary>
    /// Each step overwrites the velocity with the current facing, so turning during a dodge steers
    /// it. &lt;= gives one extra step: with dur 0.3 and a 0.02 fixed step, about 16 steps of
    /// movement.
    /// </summary>
    void Dodge()
    {
        if(dodgeTimer <= dodgeDur)
        {
            dodgeTimer += Time.deltaTime;
            myRB.velocity = myFacing.transform.forward.normalized * dodgeSpeed;
        }
        else
        {
            dodgeTimer = 0.0f;
            dodging = false;
            // The Control "Dodge" lock is released here, but SetDodge never sets it.
            PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "Dodge", false);
            PlayerStatusManager.Dodging = false;
            CombatManager.Self.DodgeOver();
        }
    }

    /// <summary>
    /// Moves the transform directly by amSpeed per physics step, not scaled by time. For example,
    /// speed 0.1 for dur 0.2 at a 0.02 step is about 11 steps, roughly 1.1 units.
    /// </summary>
    void MoveForAttack()
    {
        if (amCurrent <= amDur)
        {
            Debug.DrawRay(transform.position, amDir * amSpeed, Color.red);

            amCurrent += Time.deltaTime;
            transform.position += new Vector3(amDir.x * amSpeed, 0, amDir.z * amSpeed);
        }
        else
        {
            amCurrent = 0.0f;
            attackMove = false;
        }
    }

    #region External Functions
    public void PlayTransformParticles()
    {
        transform.GetComponentInChildren<TransformParticalLogic>().PlayParts();
    }

    /// <summary>
    /// Target priority is locked enemy, then closest enemy, then facing. The horizontal direction
    /// gets y = -1 before normalizing. An enemy 1 unit ahead gives (0.71, -0.71, 0) * 300.
    /// </summary>
    public void AirAttackForce()
    {
        if (CombatManager.lockedEnemy == null)
        {
            if(CombatManager.closestEnemy != null)
                myRB.AddForce(new Vector3(CombatManager.closestEnemy.transform.position.x - myFacing.transform.position.x, -1.0f, CombatManager.closestEnemy.transform.position.z - myFacing.transform.position.z).normalized * AirForce);
            else
                myRB.AddForce(new Vector3(myFacing.transform.forward.x, -1.0f, myFacing.transform.forward.z).normalized * AirForce);
        }
        else
        {
            myRB.AddForce(new Vector3(CombatManager.lockedEnemy.transform.position.x - myFacing.transform.position.x, -1.0f, CombatManager.lockedEnemy.transform.position.z - myFacing.transform.position.z).normalized * AirForce);
        }
    }
    #endregion
    
    /// <summary>
    /// Goes on a path to get into the door
    /// </summary>
    /// <param name="endPoint"></param>
    /// <param name="dur"></param>
    public void EnterDoor(Transform endPoint, float dur)
    {
        //Set the current desticle to the endpoint
        currentDest = endPoint.gameObject;

        if (currentDest.tag == "Door")
            nextDoor = currentDest.GetComponent<TransitionLogic>().ConnectedDoor;        

        //Make sure this doors opens
        nextDoor.GetComponent<TransitionLogic>().OpenDoor();

        //Change the animation
        if (PlayerAnimationLogic.CanChangeState && PlayerAnimationLogic.CurrentAnimationState != PaigeAnimation.Run)
        {
            // Blocks other animation changes for the door walk. This is only re-enabled when the
            // exit finishes with a next door set.
            PlayerAnimationLogic.CanChangeState = false;
            PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 1.0f);
        }

        //Set the transform time
        start = transform.position;
        // y stays at the player's height, so the walk up to the door is horizontal. ExitDoor keeps
        // the exit point's y instead.
        transDur = dur;

        //Get the destical position and ignore the y axis
        destination = new Vector3(endPoint.position.x, transform.position.y, endPoint.position.z);

        //Tell the update to start moving the player
        enterDoor = true;
    }

    /// <summary>
    /// Moves the player to a set position after leaving a door
    /// </summary>
    /// <param name="endPoint"></param>
    /// <param name="dur"></param>
    public void ExitDoor(Transform endPoint, float dur)
    {
        //Set the current desticle to the endpoint
        currentDest = endPoint.gameObject;

        //Change the animation
        if (PlayerAnimationLogic.CanChangeState && PlayerAnimationLogic.CurrentAnimationState != PaigeAnimation.Run)
        {
            PlayerAnimationLogic.CanChangeState = false;
            PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 1.0f);
        }

        //Set the transform time
        start = transform.position;
        transDur = dur;

        //Get the destical position
        destination = new Vector3(endPoint.position.x, endPoint.position.y, endPoint.position.z); ;

        //Tell the update to start moving the player
        exitDoor = true;
    }
    /// <summary>
    /// Straight-line move over dur seconds at the current height. With dur 2 the player is halfway
    /// after 1 second.
    /// </summary>
    public void SetPlayerPath(Vector3 endPoint, float dur)
    {
        //Set the transform time
        start = transform.position;
        transDur = dur;

        //Get the destical position 
        destination = new Vector3(endPoint.x, transform.position.y, endPoint.z);

        //Tell the update to start moving the player
        movingToPoint = true;
    }


    public void TakeDamage(float dmg) { }

    public void TurnPlayerToSide()
    {

    }

    public float GetPlayerFacingAngle()
    {
        return myFacing.yRot;
    }

    public void RotatePlayerTowards(Transform target)
    {
        // Uses the full 3D difference, so the facing can tilt up or down.
        myFacing.transform.forward = target.position - transform.position;
    }

    public void RotatePlayerToTarget()
    {
        if(CombatManager.lockedEnemy == null)
        {
            if(CombatManager.closestEnemy != null)
                myFacing.transform.forward = new Vector3(CombatManager.closestEnemy.transform.position.x - myFacing.transform.position.x, 0, 
            CombatManager.closestEnemy.transform.position.z - myFacing.transform.position.z);
        }
        else
        {
            myFacing.transform.forward = new Vector3(CombatManager.lockedEnemy.transform.position.x - myFacing.transform.position.x, 0,
                CombatManager.lockedEnemy.transform.position.z - myFacing.transform.position.z);
        }
    }

    /// <summary>
    /// The lunge only starts when the enemy is farther than CloseToEnemyDist. The direction to an
    /// enemy keeps its vertical part.
    /// </summary>
    public void AttackMovement(float dur, float speed)
    {
        amDur = dur;
        amSpeed = speed;
        amCurrent = 0.0f;

        if (CombatManager.lockedEnemy == null)
        {
            if (CombatManager.closestEnemy != null)
            {
                amDir = (CombatManager.closestEnemy.transform.position - transform.position).normalized;

                if (Vector3.Distance(CombatManager.closestEnemy.transform.position, transform.position) > CombatManager.Self.CloseToEnemyDist)
                    attackMove = true;
            }
            else
            {
                // With no enemy at all, lunge forward at a quarter of the speed: 0.4 becomes 0.1.
                amSpeed /= 4.0f;
                amDir = myFacing.transform.forward;
                attackMove = true;
            }
        }
        else
        {
            amDir = (CombatManager.lockedEnemy.transform.position - transform.position).normalized;

            if (Vector3.Distance(CombatManager.lockedEnemy.transform.position, transform.position) > CombatManager.Self.CloseToEnemyDist)
                attackMove = true;
        }
    }

    public void SetDodge(float speed, float dur)
    {
        dodgeDur = dur;
        dodgeSpeed = speed;
        dodgeTimer = 0.0f;

        PlayerStatusManager.Dodging = true;
        dodging = true;
        PlayerAnimationLogic.CanChangeState = false;
    }

    public void KnockPlayerBack(Vector3 knockDir)
    {
        PlayerStatusManager.KnockedBack = true;
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "KnockbackLock", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Jumping, "KnockbackLock", true);

        // Replaces the whole velocity, so knockDir carries both direction and strength.
        myRB.velocity = knockDir;
    }

    #region Inventory Functions
    public void AddItemToInventory(Item itemToAdd)
    {
        myInv.AddItem(itemToAdd);
    }

    public void RemoveItemFromInventory(Item itemToRemove)
    {
        Debug.Log(itemToRemove.Name);
        myInv.RemoveItem(itemToRemove);
    }
    #endregion

    public Sprite GetInventorySprite(int spriteNum)
    {
        // spriteNum must be a valid index into ItemList.
        return myInv.ItemList[spriteNum].Icon;
    }

    #region Internal Functions

    /// <summary>
    /// Moves the player to a given point
    /// </summary>
    void MovePlayerToPoint()
    {
        //Move the player
        if (railTimer < transDur)
        {
            railTimer += Time.deltaTime;

            // On the last step railTimer / transDur can pass 1. Lerp clamps it, so the player ends
            // exactly on destination. A transDur of 0 skips straight to the end branch.
            transform.position = Vector3.Lerp(start, destination, railTimer / transDur);
        }
        else
        {
            //End the movement
            railTimer = 0.0f;
            movingToPoint = false;
        }
    }

    void MovePlayerInDoor()
    {
        //Move the player infront of the door
        if (railTimer < transDur)
        {
            railTimer += Time.deltaTime;

            transform.position = Vector3.Lerp(start, destination, railTimer / transDur);
        }
        else
        {
            //Make sure that everythings is correct
            currentDest.GetComponent<TransitionLogic>().CloseDoor();
            railTimer = 0.0f;            

            enterDoor = false;

            //Send the info
            if (nextDoor != null)
            {
                //Tell the door you are passing through to become trigger
                nextDoor.GetComponent<Collider>().isTrigger = true;
                
                //Start the process of moving thorugh the door
                MoveThroughDoor(nextDoor.transform.position);
            }
            else
            {
                Debug.Log("Entered Door and the next door is MISSING!!!!!!");
            }
        }
    }

    void MovePlayerOutDoor()
    {
        //Move the player out of the door
        if (railTimer < transDur)
        {
            railTimer += Time.deltaTime;

            transform.position = Vector3.Lerp(start, destination, railTimer / transDur);
        }
        else
        {
            //End the movement
            railTimer = 0.0f;            

            exitDoor = false;

            // Cleanup happens only while nextDoor is set. It restores the collider, releases
            // "DoorLock", closes the door, clears GoingThroughDoor and re-enables animation
            // changes. nextDoor is cleared last because the steps before it use it.
            if(nextDoor != null)
            {
                nextDoor.GetComponent<Collider>().isTrigger = false;
                PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "DoorLock", false);
                nextDoor.GetComponent<TransitionLogic>().CloseDoor();
                nextDoor = null;
                PlayerStatusManager.GoingThroughDoor = false;

                PlayerAnimationLogic.CanChangeState = true;
            }
        }
    }

    /// <summary>
    /// Given a location, teleport the player to that spot.
    /// </summary>
    /// <param name="pos"></param>
    void MoveThroughDoor(Vector3 pos)
    {
        //Move the player to the start pos
        pos = new Vector3(pos.x,
                           pos.y - nextDoor.transform.localScale.y / 2,
                           pos.z);
        // Lowered by half the door's local y scale. A door at y 5 with scale 4 puts the player at
        // y 3.
        transform.position = pos;

        //Setting the current door to be unable to use
        currentDest.GetComponent<Collider>().isTrigger = false;
        currentDest = null;

        // The exit walk always takes 1 second, towards the door's child named "ExitPoint".
        ExitDoor(nextDoor.transform.Find("ExitPoint").transform, 1.0f);
    }
    #endregion
}
