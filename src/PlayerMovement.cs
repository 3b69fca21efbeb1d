using UnityEngine;

public class PlayerMovement : MonoBehaviour {
    #region Variable Declarations
    private PlayerJumping jumpLog;                                                               //script reference to PlayerJumping script

    private Rigidbody myRB;                                                                      //same as before - its rigidbody
    private Vector3 currentSpeed;                                                                //vector that holds the current speed calculations

    private float speedTimer;                                                                    //timer to manipulate speedRamp

    public float MoveSpeed = 4;                                                                  //speed for slow movemtn

    [Range(0, 1)]                                                                                // a slider in inspector
    public float SpeedRamp = 0.15f;                                                              //modifier to work with timers for easing back into 
    public float TimeToIncreaseSpeed = 0.1f;                                                     //previous speed
    public float TimeToDecreaseSpeed = 0.1f;

    /// <summary>
    /// SpeedRamp multiplied by rampStage is the lerp fraction toward full speed. With 0.15, stage 7
    /// gives 1.05, and Lerp clamps that to full.
    /// </summary>
    private int rampStage = 1;                                                                   //1,2,3,4 = 10,20,30,40.... drifting version of speed

    private Vector3 velLastFrame = new Vector3(0,0,0);                                           //stores last frame's speed for easing in later
    #endregion

    void Start() {
        myRB = GetComponent<Rigidbody>();                                                        //get rigidbody
        jumpLog = GetComponent<PlayerJumping>();                                                 //get playerjumping script name
    }

    void FixedUpdate() {
        Movement();
    }

    void Movement() {
        // Stick input inside 0.25 on both axes is treated as no input.
        if (Input.GetAxis("Horizontal") > 0.25f || Input.GetAxis("Horizontal") < -0.25f || Input.GetAxis("Vertical") > 0.25f || Input.GetAxis("Vertical") < -0.25f) {
            if (PlayerStatusManager.CanMove() && PlayerStatusManager.CanControl()) {                                    //starts the ramp effect (easing in)
                speedTimer += Time.deltaTime;
                if(speedTimer > TimeToIncreaseSpeed) {
                    // Stops increasing once the fraction passes 1. With 0.15 it can reach stage 7.
                    if (SpeedRamp * rampStage <= 1) {
                        rampStage++;
                    }
                    speedTimer = 0;
                }
            }
        }else if (rampStage > 1){               //ease out
            speedTimer += Time.deltaTime;
            if (speedTimer > TimeToDecreaseSpeed) {
                rampStage--;
                speedTimer = 0;
            }
        }

        if (Input.GetAxis("Horizontal") > 0.25f || Input.GetAxis("Horizontal") < -0.25f || Input.GetAxis("Vertical") > 0.25f || Input.GetAxis("Vertical") < -0.25f) {      //if stick input is anywhere
			float xAxis = Input.GetAxis("Horizontal");		//recording some axis values 
			float yAxis = Input.GetAxis("Vertical");
            if (PlayerStatusManager.CanMove() && PlayerStatusManager.CanControl()) {
                if (jumpLog.CheckIfLanded() && PlayerAnimationLogic.CanChangeState && PlayerAnimationLogic.CurrentAnimationState != PaigeAnimation.Run) {                       //if paige can change animation and paige is not running, and is not just landing
                    PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run);
                }

                if (!PlayerStatusManager.Transformed) {
					//reduce speed if travelling diagonally of forwards/backwards or left right
					if ((xAxis <= -0.9f && yAxis >= 0.9f) || (xAxis >= 0.9f && yAxis <= -0.9f) || (xAxis <= -0.9f && yAxis <= -0.9f) || (xAxis >= 0.9f && yAxis >= 0.9f)) {
						xAxis *= 0.8f;
						yAxis *= 0.8f;
					}
					currentSpeed = Vector3.Lerp (new Vector3(0, myRB.velocity.y, 0), 
                                                new Vector3(yAxis * MoveSpeed, myRB.velocity.y, -xAxis * MoveSpeed), 
                                                SpeedRamp * rampStage);
				} else {
					if ((xAxis <= -0.9f && yAxis >= 0.9f) || (xAxis >= 0.9f && yAxis <= -0.9f) || (xAxis <= -0.9f && yAxis <= -0.9f) || (xAxis >= 0.9f && yAxis >= 0.9f)) {
						xAxis *= 0.75f;
						yAxis *= 0.75f;
					}
					//bunny is faster
					currentSpeed = Vector3.Lerp (new Vector3 (0, myRB.velocity.y, 0), new Vector3(yAxis * MoveSpeed * 1.5f, myRB.velocity.y, -xAxis * MoveSpeed * 1.5f), SpeedRamp * rampStage);
				}
            } else {                                //if she cant move, then stop moving
                currentSpeed = new Vector3(0, myRB.velocity.y, 0);
                if (PlayerAnimationLogic.CanChangeState && PlayerAnimationLogic.CurrentAnimationState != PaigeAnimation.Idle){
                    PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
                }
            }
        } else {
            if (jumpLog.CheckIfLanded() && PlayerAnimationLogic.CanChangeState && PlayerAnimationLogic.CurrentAnimationState != PaigeAnimation.Idle) {
                PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
            }
			// With no input, the last applied velocity is blended back in, and the ramp stage
			// decays step by step.
			currentSpeed = Vector3.Lerp (new Vector3(0, myRB.velocity.y, 0), velLastFrame, SpeedRamp * rampStage);
        }

        // During knockback, dodge, move special or block, horizontal velocity is left to other
        // code and velLastFrame is not updated.
        if (!PlayerStatusManager.KnockedBack && !PlayerStatusManager.Dodging && !PlayerStatusManager.UsingMoveSpecial && !PlayerStatusManager.Blocking) {
            //conditions for the player to be able to move. no movements through special attacks
			myRB.velocity = new Vector3(currentSpeed.x, myRB.velocity.y, currentSpeed.z);
			velLastFrame = myRB.velocity;
        }
    }
}
