using UnityEngine;

public class PlayerJumping : MonoBehaviour {
    #region Variable Declarations
    private Rigidbody myRB;             //the rigidbody component for adding forces

    public float MaxJumpLength = 1;     //maximum time you can hold jump for
    public float JumpStrength = 100;    //force applied upon pressing jump button
    public float JumpSpeedMulti = 2;    //factor to multiply the timer by when adding more force into the jumpStrength given
    public float JumpCooldown = 0.15f;  //cooldown until you can jump again after touching the ground
    private float landingTimer = 0;     //another timer
    public float FallAccel = 10;        //modifies how fast paige falls as she goes downwards (acts as gravity)
    public float LandConfTime = 0.1f;   // the time wait after the player has touched the ground to call it a landing
    private float idleTimer = 0;        //timer for IDLE_TIMER
    public float TimerToIdle = 0.5f;    //time the timer must reach to transition to an idle

    private float jumpTimer = 0;        //timer specifically for measuring how long you hold jump
    private float cooldownTimer = 0;    //timer purely for cooldown periods

    private bool jumpStarted = false;   //true if the player is holding the jump button and registering that
    private bool landed = false;        //true if the player has landed

    public GameObject landingparticles; //paige's landing particle system

    private Vector3 halfExt;            //vector for the spherecast to work correctly
    #endregion

    GameObject globalObj;

    void Start() {
        myRB = GetComponent<Rigidbody>();                                     //set the rigidbody
        // Uses the collider's horizontal extents but flattens the height to 0.1, so the box cast
        // is a thin slab the width of the body.
        halfExt = GetComponent<Collider>().bounds.extents;                   //set paige's actual dimensions
        globalObj = GameObject.Find("GlobalScripts");                       //apply script to corresponding vars anD
        halfExt.y = 0.1f;
    }

    void FixedUpdate() {
        Jumping();                                                              //apply these functions in the correct time for the physics engine
        CheckForLanding();
    }

    //Clever system to cut down on scripts checking collision. Instead this script checks whether paige has landed. Uses a system of casting
    //a ray cast specifically around the boxCollider. Sends a ray downwards to check for ground, uses one shot sfx for landing.
    void CheckForLanding() {                        
        RaycastHit hit;
        // The cast reaches up to 100 units. If nothing is hit at all, that counts as airborne, in
        // the else branch.
        if (Physics.BoxCast(transform.position, halfExt, Vector3.down, out hit, Quaternion.identity, 100)){
            if (hit.collider.isTrigger == false){
                // Counts as grounded within half the BoxCollider height plus 0.2. Between half
                // minus 0.2 and half plus 0.2, the first test already wins.
                if (hit.distance <= GetComponent<BoxCollider> ().size.y/2 + 0.2f) {
                    // Landing effects run only on the transition into OnGround, not on every
                    // physics step spent grounded.
                    if (!PlayerStatusManager.OnGround) {
                        print ("Name Given Has Landed: " + hit.collider.name);
                        PlayerStatusManager.OnGround = true;
                        Vector3 particlePos = transform.position;
                        // The landing particles spawn 1 unit below the pivot and are rotated 90
                        // degrees about the left axis.
                        particlePos.y -= 1;
                        Instantiate (landingparticles, particlePos, Quaternion.AngleAxis (90, Vector3.left));
                        landed = true;
                        jumpStarted = false;
                        globalObj.GetComponent<SoundManager> ().PlaySFX ("PaigeLand", 1.55f);
                    }
                } else if (hit.distance >= GetComponent<BoxCollider> ().size.y/2 - 0.2f) {
                    if (PlayerAnimationLogic.CurrentAnimationState != PaigeAnimation.Jump && PlayerAnimationLogic.CanChangeState) {
                        PlayerAnimationLogic.Self.ChangePlayerAnimation (PaigeAnimation.Jump);
                    }
                    PlayerStatusManager.OnGround = false;
                    landed = false;
                }
            }

        } else {
			if (PlayerAnimationLogic.CurrentAnimationState != PaigeAnimation.Jump && PlayerAnimationLogic.CanChangeState) {
				PlayerAnimationLogic.Self.ChangePlayerAnimation (PaigeAnimation.Jump);
			}
		    PlayerStatusManager.OnGround = false;
            landed = false;
        }
    }

    void Jumping() {
        // While the button is held, upward velocity is set directly and shrinks with time. For
        // example, JumpStrength 100, multiplier 2, and 0.5 s held gives 99. The bunny gets double.
        if (Input.GetButton("Jump") && jumpTimer < MaxJumpLength && !jumpStarted) {    //jump button's been pressed and the jump has not started yet
            if (PlayerStatusManager.CanJump() && PlayerStatusManager.CanControl()) {
                jumpTimer += Time.deltaTime;
                if (!PlayerStatusManager.Transformed) {
                    myRB.velocity = new Vector3 (myRB.velocity.x, JumpStrength - jumpTimer * JumpSpeedMulti, myRB.velocity.z);
                } else {
                    myRB.velocity = new Vector3 (myRB.velocity.x, (JumpStrength - jumpTimer * JumpSpeedMulti) * 2, myRB.velocity.z);
                }
            }
        } else {
            if (myRB.velocity.y < 0) {                                                  //if paige is falling
                // Extra fall speed is only added while the downward speed is still less than
                // Physics.gravity.y in magnitude.
                if (myRB.velocity.y > Physics.gravity.y) {                              //and not passing terminal velocity
                    if (!PlayerStatusManager.OnGround) {
                        myRB.velocity = new Vector3(myRB.velocity.x, myRB.velocity.y - FallAccel, myRB.velocity.z);
                    }
                }
            }
            if (PlayerStatusManager.CanJump() && PlayerStatusManager.CanControl()) {
                // Releasing the button early sets upward speed to zero, which gives the short hop,
                // and uses up the jump time, so the next jump also waits for the ground cooldown.
                if (!Input.GetButton("Jump") && jumpTimer < MaxJumpLength && jumpStarted) {         //stops paige from still jumping up
                    if (myRB.velocity.y > 0) {                                                           //if she lets go of the jump too early
                        myRB.velocity = new Vector3(myRB.velocity.x, 0, myRB.velocity.z);
                    }
                    jumpTimer = MaxJumpLength;
                }
                // Marks the jump as started once airborne with time on the jump timer. The sound
                // plays only on that first transition.
                if (jumpTimer != 0 && !PlayerStatusManager.OnGround) {
                    if (!jumpStarted) {
                        globalObj.GetComponent<SoundManager>().PlaySFX("PaigeJump", 1.75f);
                    }
                    jumpStarted = true;
                }
                // jumpTimer clears only after JumpCooldown on the ground. Until then the held-jump
                // branch stays blocked by the jumpTimer check.
                if (jumpTimer != 0 && PlayerStatusManager.OnGround) {
                    cooldownTimer += Time.deltaTime;
                    if (cooldownTimer > JumpCooldown) {
                        jumpTimer = 0;
                        cooldownTimer = 0;
                    }
                }
            }
        }
    }

    //Some functions that the rest of the scripts can use to access values within this script

    public bool CheckIfJumping() {
        return jumpStarted;
    }

    public bool CheckIfOnGround() {
        return PlayerStatusManager.OnGround;
    }

    public bool CheckIfLanded() {
        return landed;
    }
}
