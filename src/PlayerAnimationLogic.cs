using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// Drives two Spine skeletons, the normal one and the bunny one, and only one renderer is shown at
/// a time by SetFacing.
/// </summary>
public class PlayerAnimationLogic : MonoBehaviour {
	private Renderer skelXRend;     //skeleton for origami paige
	private Renderer skelBunRend;   //skeleton for bunny paige

    public SkeletonAnimation SkelAni;   //info for the included spine animations
    private Spine.AnimationState spineAnimationState; //to make it easier to access the spine anim states
    private Skeleton skeleton;                  //to make it easier to access the spine skeleton

    public SkeletonAnimation SkelBunAni;    //same as before but for bunny paige
    private Spine.AnimationState spineBunAnimationState;
    private Skeleton skeletonBun;

    public delegate void InterStartDel();   //defining a delegate
    private InterStartDel myInterStartDel;   //what the delegate points to

    private Spine.AnimationState.TrackEntryDelegate interStartDel; //All of these are a way to act on a particular spine animation when it's done
    private Spine.AnimationState.TrackEntryDelegate interEndDel;   //to get it to do the next animation
    private Spine.AnimationState.TrackEntryDelegate transformDel;  //you use them by changing to corresponding animation to animation phrase
    private Spine.AnimationState.TrackEntryDelegate jumpEndDel;    //for example the mine_handup would be the transform delegate
    private Spine.AnimationState.TrackEntryDelegate stepEndDel;
    private Spine.AnimationState.TrackEntryDelegate drumEndDel;
    private Spine.AnimationState.TrackEntryEventDelegate paigeStepDel;  //another spine specific one that works on the basis of it reaching a certain event
    private Spine.AnimationState.TrackEntryEventDelegate paigeDrumDel;  //during the animation. Works in conjunction with events inside the spine animation

    public ParticleSystem StepPart;  //particles played on each step

    /// <summary>
    /// Counts step events during Run and wraps back to zero at TotalSteps. Both branches play the
    /// particles, so the count only decides when it resets.
    /// </summary>
    private int stepsTaken = 0;      //counts the steps taken for the stepping in the run animation
    private int TotalSteps = 2;

    public static PlayerAnimationLogic Self;    //a way for other scripts to reference this one

    public PaigeDrumLogic DrumLogic;            //script attached to the drum

    /// <summary>
    /// Static, so every instance shares it. The interaction sequence sets it back to true in
    /// InteractEndEnded.
    /// </summary>
    public static bool CanChangeState = true;   //boolean affected by other scripts to stop paige from changing animations if she has to play out one

    #region Animation Names   //defining all the animation names and the animations skins
    //DO NOT CHANGE WITHOUT ALTERING NAME IN SPINE PROGRAM
    [SpineAnimation()]
    public string IdleAni;
	[SpineAnimation()]
	public string IdleLongAni;

	[SpineAnimation()]
	public string InteractStartAni;
    [SpineAnimation()]
    public string InteractIdleAni;
    [SpineAnimation()]
    public string InteractEndAni;

	[SpineAnimation()]
	public string JumpAni;
	[SpineAnimation()]
	public string JumpNoBookAni;

	[SpineAnimation()]
	public string RunAni;

	[SpineAnimation()]
	public string TransformAni;

	[SpineAnimation()]
	public string DrumRunAni;
    [SpineAnimation()]
    public string DrumBeatAni;
    [SpineAnimation()]
    public string DrumStartAni;

	[SpineAnimation()]
	public string IdleNoBookAni;
	[SpineAnimation()]
	public string RunNoBookAni;

	[SpineAnimation()]
	public string ReachAni;

	[SpineAnimation()]
	public string ShockedAni;

	[SpineAnimation()]
	public string PointAni;

	[SpineAnimation()]
	public string YellStartAni;
	[SpineAnimation()]
	public string YellIdleAni;
	[SpineAnimation()]
	public string YellEndAni;

	[SpineAnimation()]
	public string BunRunAni;
	[SpineAnimation()]
	public string BunIdleAni;
	[SpineAnimation()]
	public string BunJumpAni;

	[SpineSlot()]
	public string BookOnBackSlot;
	[SpineAttachment()]
	public string BookOnBackAttach;
	#endregion

	/// <summary>
	/// Static and set at the end of ChangePlayerAnimation even when no case matched. Callers
	/// compare against it to avoid restarting the same animation every frame.
	/// </summary>
	public static PaigeAnimation CurrentAnimationState;     //enum as a way to store paige's current animation state
												            //always set to what paige was told to do, regardless of actual
													        //animation being played

	public static PaigeFacing CurrentFacing;                //enum as a way to work out the new facing for paige when changing animations
															//see SetFacing function for usage

	void Awake(){
        skelXRend = SkelAni.gameObject.GetComponent<Renderer> ();
		skelBunRend = SkelBunAni.gameObject.GetComponent<Renderer> ();
	}

    // Use this for initialization
    void Start() {
        // The first instance to reach Start becomes Self, and later instances leave it unchanged.
        if (Self == null) {
            Self = this;
        }


        myInterStartDel += InteractStartEnded;      //points to the functions that are called when the delegates are called

		// Wrapping each handler in a stored delegate lets the same instance be removed with -=
		// once it fires, so each handler runs once per SetAnimation.
		interStartDel = (TrackEntry a) => { InteractStartEnded (); };
		interEndDel = (TrackEntry a) => { InteractEndEnded (); };
        transformDel = (TrackEntry a) => { TransformAniEnd(); };
        jumpEndDel = (TrackEntry a) => { JumpEnd(); };
        paigeStepDel = (TrackEntry a, Spine.Event b) => { OnPaigeStep(); };
        stepEndDel = (TrackEntry a) => { StepEnd(); };
        paigeDrumDel = (TrackEntry a, Spine.Event b) => { OnPaigeDrum(); };
        drumEndDel = (TrackEntry a) => { DrumEnd(); };

        spineAnimationState = SkelAni.state;
        skeleton = SkelAni.skeleton;
        // Every new entry on the main track resets the skeleton to its setup pose, so bones keyed
        // only by the previous animation do not carry over.
        spineAnimationState.Start += delegate {     //resets the skeleton when a new anim is entered, leads to smoother transition between anims
            skeleton.SetToSetupPose();
            // A drum beat cut short by the new entry keeps no handlers to beat or end on it.
            spineAnimationState.Event -= paigeDrumDel;
            spineAnimationState.Complete -= drumEndDel;
        };

        // The step handler is attached once here. StepEnd detaches it, and nothing shown attaches
        // it again.
        spineAnimationState.Event += paigeStepDel;  //applied

        spineBunAnimationState = SkelBunAni.state;
        skeletonBun = SkelBunAni.skeleton;
        spineBunAnimationState.Start += delegate {
            skeletonBun.SetToSetupPose();
        };

        // Both renderers start hidden. Nothing is drawn until SetFacing is called.
        skelXRend.enabled = false;
        skelBunRend.enabled = false;
    }
	
	// Update is called once per frame
	void Update () {
        // Scales the run animation speed by stick deflection on whichever axis is larger. For
        // example, Horizontal 0.5 with Vertical 0.2 while facing Right gives a TimeScale of 0.5.
        if (CanChangeState) {                   // all this is for cutting down the speed of the run animation when paige
                                                // is actually travelling at a slower speed than running
                                                // depends on how far from the anims default direction she is travelling
            if (CurrentAnimationState == PaigeAnimation.Run) {
                // These start as raw axis values and are made absolute below. The raw values are
                // still read again for sign.
                float xAxisAbs = Input.GetAxis ("Horizontal");
                float yAxisAbs = Input.GetAxis ("Vertical");
                if (Input.GetAxis ("Horizontal") < 0) {
                    xAxisAbs *= -1;
                }
                if (Input.GetAxis ("Vertical") < 0) {
                    yAxisAbs *= -1;
                }

                switch (CurrentFacing) {

                case PaigeFacing.Right:
                    if (!PlayerStatusManager.Transformed) {
                        // Facing Left negates Horizontal so that pushing left plays forward.
                        // Vertical always uses its magnitude.
                        if (xAxisAbs >= yAxisAbs) {
                            spineAnimationState.TimeScale = 1 * Input.GetAxis ("Horizontal");
                        } else if (Input.GetAxis ("Vertical") < 0) {
                            spineAnimationState.TimeScale = -1 * Input.GetAxis ("Vertical");
                        } else {
                            spineAnimationState.TimeScale = 1 * Input.GetAxis ("Vertical");
                        }
                    } else {
                        if (xAxisAbs >= yAxisAbs) {
                            spineBunAnimationState.TimeScale = 1 * Input.GetAxis ("Horizontal");
                        } else if (Input.GetAxis ("Vertical") < 0) {
                            spineBunAnimationState.TimeScale = -1 * Input.GetAxis ("Vertical");
                        } else {
                            spineBunAnimationState.TimeScale = 1 * Input.GetAxis ("Vertical");
                        }
                    }

                    break;

                case PaigeFacing.Left:
                    if (!PlayerStatusManager.Transformed) {
                        if (xAxisAbs >= yAxisAbs) {
                            spineAnimationState.TimeScale = -1 * Input.GetAxis ("Horizontal");
                        } else if (Input.GetAxis ("Vertical") < 0) {
                            spineAnimationState.TimeScale = -1 * Input.GetAxis ("Vertical");
                        } else {
                            spineAnimationState.TimeScale = 1 * Input.GetAxis ("Vertical");
                        }
                    } else {
                        if (xAxisAbs >= yAxisAbs) {
                            spineBunAnimationState.TimeScale = -1 * Input.GetAxis ("Horizontal");
                        } else if (Input.GetAxis ("Vertical") < 0) {
                            spineBunAnimationState.TimeScale = -1 * Input.GetAxis ("Vertical");
                        } else {
                            spineBunAnimationState.TimeScale = 1 * Input.GetAxis ("Vertical");
                        }
                    }
                    break;

                default:
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets the pose after a non-looping jump and unsubscribes, so the handler runs once per
    /// jump.
    /// </summary>
    void JumpEnd() {    //called from delegates aboved
        skeleton.SetToSetupPose();
        spineAnimationState.End -= jumpEndDel;
    }

    void OnPaigeStep() {  //called from delegate above
        if (CurrentAnimationState == PaigeAnimation.Run) {
            stepsTaken++;
            if (stepsTaken < TotalSteps) {
                StepPart.Play();
            } else {
                StepPart.Play();
                stepsTaken = 0;
            }
        }
    }

    /// <summary>
    /// Unsubscribes after the first event, so each DrumBeat produces only one OnDrumBeat even if
    /// the animation has several events.
    /// </summary>
    void OnPaigeDrum() {    //called from delegate above
        DrumLogic.OnDrumBeat();
    	spineAnimationState.Event -= paigeDrumDel;
	}
    void DrumEnd(){     //called from delegate above
		DrumLogic.EndDrumming ();
        spineAnimationState.Complete -= drumEndDel;
    }

    void StepEnd() {        //called from delegate above
        stepsTaken = 0;
        spineAnimationState.Event -= paigeStepDel;
        spineAnimationState.End -= stepEndDel;
    }

    /// <summary>
    /// The flag tells PaigeActualTransform whether to apply the full model change (true) or only
    /// the variable changes (false). Here that depends on whether the endless mode is running.
    /// </summary>
    void TransformAniEnd() {    //called for delegates above
        if (EndlessBunnerController.EndlessBunnerRunning) {
            GetComponent<OrigamiPaigeLogic>().PaigeActualTransform(true);          //end of transformation calls the actual change to the player model stuff
        } else {                                                                   //the bool tells the function to apply all this change or just the ctual
            GetComponent<OrigamiPaigeLogic>().PaigeActualTransform(false);         //variable changes associated with changing. True = all, False = just var
        }
        spineAnimationState.Complete -= transformDel;
    }

    void InteractStartEnded() {         //called from delegate above
        spineAnimationState.End -= interStartDel;
    }

    /// <summary>
    /// Ends the interaction lock: control is restored, CanChangeState is set, and the handler
    /// unsubscribes.
    /// </summary>
    void InteractEndEnded() {           //called from delegate above
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "Interaction", false);
        CanChangeState = true;          //start doing stuff again
        spineAnimationState.End -= interEndDel;
    }

    /// <summary>
    /// Picks which skeleton is visible from the Transformed flag, and mirrors it with flipX for
    /// Left. Other enum values only update CurrentFacing.
    /// </summary>
    public void SetFacing(PaigeFacing face) {
        switch (face) {                     //switches between which skelRend (skeleton renderer) is enabled and whether skeleton should be flipped
        case PaigeFacing.Right:
            if (!PlayerStatusManager.Transformed) {
                skelXRend.enabled = true;
                skelBunRend.enabled = false;
                skeleton.flipX = false;
            }else{
                skelXRend.enabled = false;
                skelBunRend.enabled = true;
                skeletonBun.flipX = false;
            }
            break;
        case PaigeFacing.Left:
            if (!PlayerStatusManager.Transformed) {
                skelXRend.enabled = true;
                skelBunRend.enabled = false;
                skeleton.flipX = true;
            } else {
                skelXRend.enabled = false;
                skelBunRend.enabled = true;
                skeletonBun.flipX = true;
            }
            break;

        default:
            break;
        }

        CurrentFacing = face;   // setting the new facing
    }
    /// <summary>
    /// Changes the animation that spine is playing
    /// </summary>
    /// <param name="clip">Clip.</param>
    /// <param name="speed">Speed.</param>
    public void ChangePlayerAnimation(PaigeAnimation clip, float speed = 1f){
        // Both skeletons take the speed, so neither keeps the run speed Update last gave it.
        spineAnimationState.TimeScale = speed;
        spineBunAnimationState.TimeScale = speed;
		switch (clip) {
		case PaigeAnimation.Idle:
			if (!PlayerStatusManager.Transformed) {
				skeleton.SetToSetupPose ();
				if (PlayerStatusManager.HasBook) {
					spineAnimationState.SetAnimation (0, IdleAni, true);
				} else {
					spineAnimationState.SetAnimation (0, IdleNoBookAni, true);
				}
			} else {
				spineBunAnimationState.SetAnimation (0, BunIdleAni, true);
			}
			break;
		case PaigeAnimation.IdleLong:
			spineAnimationState.SetAnimation (0, IdleLongAni, true);
			break;

            case PaigeAnimation.InteractStart:
                // Angles above 270 or below 90 face Left, and 90 through 270 face Right. The
                // boundaries 90 and 270 count as Right.
                if (PlayerStaticFuntions.Self.GetPlayerFacingAngle() > 270 || PlayerStaticFuntions.Self.GetPlayerFacingAngle() < 90) {
                    SetFacing(PaigeFacing.Left);
                } else {
                    SetFacing(PaigeFacing.Right);
                }
                spineAnimationState.SetAnimation (0, InteractStartAni, false);
                // End fires when this entry is replaced or cleared, not when it finishes playing,
                // so the handler runs at the next SetAnimation.
                spineAnimationState.End += interStartDel;
                break;

            case PaigeAnimation.InteractIdle:               //all the animations basically just set the correct animation by looking up the string in
                if (PlayerStaticFuntions.Self.GetPlayerFacingAngle() > 270 || PlayerStaticFuntions.Self.GetPlayerFacingAngle() < 90) {   //inspector set value
					SetFacing(PaigeFacing.Left);                                                                                       //then looking it up in the spine program
                } else {                                                    //these animations ALL NEED TO HAVE THE EXACT SAME NAME as they do in the spine program
                    SetFacing(PaigeFacing.Right);                           //THIS INCLUDES UPPER/LOWERCASE
                }
                spineAnimationState.SetAnimation (0, InteractIdleAni, true);
                break;

            case PaigeAnimation.InteractEnd:
                if (PlayerStaticFuntions.Self.GetPlayerFacingAngle() > 270 || PlayerStaticFuntions.Self.GetPlayerFacingAngle() < 90) {   //transformation is set to lead into another anim sequence
                    SetFacing(PaigeFacing.Left);
                } else {
                    SetFacing(PaigeFacing.Right);
                }
                spineAnimationState.SetAnimation (0, InteractEndAni, false);
                spineAnimationState.End += interEndDel;
                break;

            case PaigeAnimation.Run:
                if (!PlayerStatusManager.Transformed) {
                    if (PlayerStatusManager.HasBook) {
                        spineAnimationState.SetAnimation (0, RunAni, true);
                    } else {
                        spineAnimationState.SetAnimation (0, RunNoBookAni, true);
                    }
                } else {
                    spineBunAnimationState.SetAnimation (0, BunRunAni, true);
                }

                break;

            case PaigeAnimation.Jump:
                if (!PlayerStatusManager.Transformed) {
                    if (PlayerStatusManager.HasBook) {
                        spineAnimationState.SetAnimation (0, JumpAni, false);
                    } else {
                        spineAnimationState.SetAnimation (0, JumpNoBookAni, false);
                    }
                    // Subscribed after SetAnimation, so the previous entry's End does not take the
                    // handler: it runs at this jump's own end.
                    spineAnimationState.End += jumpEndDel;
                } else {
                    // The bunny jump loops, unlike the non-looping normal jump, and has no end
                    // handler.
                    spineBunAnimationState.SetAnimation (0, BunJumpAni, true);
                }      
                break;

            case PaigeAnimation.Transform:
                spineAnimationState.SetAnimation (0, TransformAni, false);
                // Complete fires when the non-looping transform animation finishes, which hands
                // over to PaigeActualTransform.
                spineAnimationState.Complete += transformDel;
                break;

           // Handlers are added per beat and removed when they fire, or when a new entry starts
           // first. If they were subscribed permanently they would also fire for every other
           // animation's events.
           case PaigeAnimation.DrumBeat:                                //events (events = certain frames) are added here rather than constant referencing
                spineAnimationState.SetAnimation (0, DrumBeatAni, false);
			   spineAnimationState.Event += paigeDrumDel;				//as the animation used to play on repeat so adding this up the top would lead to
                spineAnimationState.Complete += drumEndDel;				//constant ending and beating of the drum
                break;

			case PaigeAnimation.DrumRun:
				spineAnimationState.SetAnimation (0, DrumRunAni, false);
				break;

			case PaigeAnimation.DrumStart:
				spineAnimationState.SetAnimation (0, DrumStartAni, false);
				break;

            case PaigeAnimation.Shocked:
                spineAnimationState.SetAnimation (0, ShockedAni, false);
                break;

            case PaigeAnimation.Point:
                spineAnimationState.SetAnimation (0, PointAni, false);
                break;

            case PaigeAnimation.YellStart:
                spineAnimationState.SetAnimation (0, YellStartAni, false);
                break;

            case PaigeAnimation.YellIdle:
                spineAnimationState.SetAnimation (0, YellIdleAni, false);
                break;

            case PaigeAnimation.YellEnd:
                spineAnimationState.SetAnimation (0, YellEndAni, false);
                break;

            default:
                break;
        }

        CurrentAnimationState = clip;           //always sets to what we told it to set to
    }
}
