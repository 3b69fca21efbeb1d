/*
 * Runs a scripted planetarium scene in which the player character, Raph and a basilisk act out a
 * sequence after the player enters this object's trigger. Start links the camera points into a
 * chain through NextPoint and gives each point a fixed end position, and StartPlanetariumRoom
 * hands the first point to the camera. The public methods set facings and animations and switch
 * two stage counters, which FixedUpdate reads each physics step to ease Raph, the basilisk holder
 * and its ball toward their targets. FadeNow starts a timed chain through FadeOutObjects to
 * GoToCredits that fades the end images, returns player control and loads the credits scene.
 */
using UnityEngine;

public class PlanetariumCutsceneLogic : MonoBehaviour {

    /// <summary>
    /// Set once by OnTriggerEnter; while true, FixedUpdate keeps player state changes locked until
    /// RaphMoveStage reaches 4.
    /// </summary>
    private bool cutsceneStarted;
    /// <summary>
    /// Set by FadeNow and turns on the end-image fades in FixedUpdate; fadingOut then picks which
    /// way they fade.
    /// </summary>
    private bool cutsceneOver;
    private bool fadingOut;
    /// <summary>
    /// Selects Raph's motion in FixedUpdate: 1 eases toward the walk spot, 2 toward the jump spot
    /// and 3 toward the leave spot, while 0 leaves him in place and 4 also ends the player lock.
    /// </summary>
    private int RaphMoveStage;
    /// <summary>
    /// Selects the basilisk phase in FixedUpdate, 1 through 4; 0 means no basilisk motion.
    /// </summary>
    private int BasMoveStage;

    /// <summary>
    /// Their positions are copied into the camera points in Start, and because Vector3 is a value
    /// type, later moves of these transforms do not reach the points.
    /// </summary>
    public Transform ZoomInTrans;
    public Transform WholeRoomTrans;
    public Transform MoveOutTrans;

    public Transform PaigeStartTrans;
    public Transform PaigeMoveTrans;
    public Transform PaigeJoyTrans;
    public Transform PaigeLeaveTrans;

    public Transform RaphStartTrans;
    public Transform RaphWalkTrans;
    public Transform RaphJumpTrans;
    public Transform RaphLeaveTrans;

    public Transform BasiliskHideTrans;
    public Transform BasiliskFlyTrans;
    public Transform BasiliskEndTrans;

    public BasiliskAnimationController BasAnim;
    public RaphAnimationController RaphAnim;

    /// <summary>
    /// The calls below expect a SpriteRenderer and a ParticleSystem on BasBall and a ParticleSystem
    /// on BasHolder.
    /// </summary>
    public Transform BasBall;
    public Transform BasHolder;   
    public UnityEngine.UI.Image endImage;
    public UnityEngine.UI.Image logoImage;

    /// <summary>
    /// Thirty camera points, linked in this declared order by Start; FadePoint gets no NextPoint
    /// from this class and ends the chain.
    /// </summary>
    public CutsceneCamPoint PaigeEnterPoint;
    public CutsceneCamPoint PullBackPoint;
    public CutsceneCamPoint PaigeYellSnakePoint;
    public CutsceneCamPoint PaigeDrumPullPoint;
    public CutsceneCamPoint RaphaelTurnYellPoint;
    public CutsceneCamPoint PaigeAghastPoint;
    public CutsceneCamPoint PaigePutItBackPoint;
    public CutsceneCamPoint RaphaelTutsPoint;
    public CutsceneCamPoint RaphaelSmarmPoint;
    public CutsceneCamPoint PaigeWaitAMinutePoint;
    public CutsceneCamPoint RaphaelBogDownPoint;
    public CutsceneCamPoint RaphaelInstinctsPoint;
    public CutsceneCamPoint RaphaelLetsPlayPoint;
    public CutsceneCamPoint PaigeMythPoint;
    public CutsceneCamPoint RaphaelMyth1Point;
    public CutsceneCamPoint RaphaelMyth2Point;
    public CutsceneCamPoint RaphaelMyth3Point;
    public CutsceneCamPoint RaphaelMyth4Point;
    public CutsceneCamPoint BasiliskBallPoint;
    public CutsceneCamPoint BasiliskEndPoint;
    public CutsceneCamPoint PaigeHowPoint;
    public CutsceneCamPoint RaphaelLearnPoint;
    public CutsceneCamPoint RaphaelPartnerPoint;
    public CutsceneCamPoint PaigeYouMeanPoint;
    public CutsceneCamPoint RaphaelIndeedPoint;
    public CutsceneCamPoint RaphaelBadRingPoint;
    public CutsceneCamPoint RaphaelLeavesPoint;
    public CutsceneCamPoint PaigeWaitPoint;
    public CutsceneCamPoint PaigeRunPoint;
    public CutsceneCamPoint FadePoint;

    /// <summary>
    /// Found by name, both by the delayed GetCam call and by FixedUpdate whenever it is still null.
    /// </summary>
    GameObject cam;

    // Use this for initialization
    void Start()
    {
        // The camera is looked up 0.25 s later rather than now, and FixedUpdate also retries each
        // step until it is found.
        Invoke("GetCam", 0.25f);

        // The first twelve points frame the whole room, the eight from RaphaelLetsPlayPoint to
        // BasiliskEndPoint use the zoomed-in position, the next nine return to the whole room, and
        // FadePoint uses the move-out position.
        PaigeEnterPoint.EndPoint = WholeRoomTrans.position;
        PaigeEnterPoint.NextPoint = PullBackPoint;

        PullBackPoint.EndPoint = WholeRoomTrans.position;
        PullBackPoint.NextPoint = PaigeYellSnakePoint;

        PaigeYellSnakePoint.EndPoint = WholeRoomTrans.position;
        PaigeYellSnakePoint.NextPoint = PaigeDrumPullPoint;

        PaigeDrumPullPoint.EndPoint = WholeRoomTrans.position;
        PaigeDrumPullPoint.NextPoint = RaphaelTurnYellPoint;

        RaphaelTurnYellPoint.EndPoint = WholeRoomTrans.position;
        RaphaelTurnYellPoint.NextPoint = PaigeAghastPoint;

        PaigeAghastPoint.EndPoint = WholeRoomTrans.position;
        PaigeAghastPoint.NextPoint = PaigePutItBackPoint;

        PaigePutItBackPoint.EndPoint = WholeRoomTrans.position;
        PaigePutItBackPoint.NextPoint = RaphaelTutsPoint;

        RaphaelTutsPoint.EndPoint = WholeRoomTrans.position;
        RaphaelTutsPoint.NextPoint = RaphaelSmarmPoint;

        RaphaelSmarmPoint.EndPoint = WholeRoomTrans.position;
        RaphaelSmarmPoint.NextPoint = PaigeWaitAMinutePoint;

        PaigeWaitAMinutePoint.EndPoint = WholeRoomTrans.position;
        PaigeWaitAMinutePoint.NextPoint = RaphaelBogDownPoint;

        RaphaelBogDownPoint.EndPoint = WholeRoomTrans.position;
        RaphaelBogDownPoint.NextPoint = RaphaelInstinctsPoint;

        RaphaelInstinctsPoint.EndPoint = WholeRoomTrans.position;
        RaphaelInstinctsPoint.NextPoint = RaphaelLetsPlayPoint;

        // The zoomed-in stretch begins here and runs through BasiliskEndPoint.
        RaphaelLetsPlayPoint.EndPoint = ZoomInTrans.position;
        RaphaelLetsPlayPoint.NextPoint = PaigeMythPoint;

        PaigeMythPoint.EndPoint = ZoomInTrans.position;
        PaigeMythPoint.NextPoint = RaphaelMyth1Point;

        RaphaelMyth1Point.EndPoint = ZoomInTrans.position;
        RaphaelMyth1Point.NextPoint = RaphaelMyth2Point;

        RaphaelMyth2Point.EndPoint = ZoomInTrans.position;
        RaphaelMyth2Point.NextPoint = RaphaelMyth3Point;

        RaphaelMyth3Point.EndPoint = ZoomInTrans.position;
        RaphaelMyth3Point.NextPoint = RaphaelMyth4Point;

        RaphaelMyth4Point.EndPoint = ZoomInTrans.position;
        RaphaelMyth4Point.NextPoint = BasiliskBallPoint;

        BasiliskBallPoint.EndPoint = ZoomInTrans.position;
        BasiliskBallPoint.NextPoint = BasiliskEndPoint;

        BasiliskEndPoint.EndPoint = ZoomInTrans.position;
        BasiliskEndPoint.NextPoint = PaigeHowPoint;

        PaigeHowPoint.EndPoint = WholeRoomTrans.position;
        PaigeHowPoint.NextPoint = RaphaelLearnPoint;

        RaphaelLearnPoint.EndPoint = WholeRoomTrans.position;
        RaphaelLearnPoint.NextPoint = RaphaelPartnerPoint;

        RaphaelPartnerPoint.EndPoint = WholeRoomTrans.position;
        RaphaelPartnerPoint.NextPoint = PaigeYouMeanPoint;

        PaigeYouMeanPoint.EndPoint = WholeRoomTrans.position;
        PaigeYouMeanPoint.NextPoint = RaphaelIndeedPoint;

        RaphaelIndeedPoint.EndPoint = WholeRoomTrans.position;
        RaphaelIndeedPoint.NextPoint = RaphaelBadRingPoint;

        RaphaelBadRingPoint.EndPoint = WholeRoomTrans.position;
        RaphaelBadRingPoint.NextPoint = RaphaelLeavesPoint;

        RaphaelLeavesPoint.EndPoint = WholeRoomTrans.position;
        RaphaelLeavesPoint.NextPoint = PaigeWaitPoint;

        PaigeWaitPoint.EndPoint = WholeRoomTrans.position;
        PaigeWaitPoint.NextPoint = PaigeRunPoint;

        PaigeRunPoint.EndPoint = WholeRoomTrans.position;
        PaigeRunPoint.NextPoint = FadePoint;

        // Last link: NextPoint is not set here, so the chain stops at FadePoint.
        FadePoint.EndPoint = MoveOutTrans.position;

        // These are the poses shown before the trigger fires; StartPlanetariumRoom later switches
        // the basilisk to its low idle.
        RaphAnim.ChangeRaphAnimation(RaphAni.BradishStab, 1f);
        BasAnim.ChangeBasAnimation(0, BasAnimations.FlinchLow, 1, 1);
    }

    void FixedUpdate()
    {
        // Looking the camera up by name each step until it is found covers a camera that appears
        // after the 0.25 s GetCam call.
        if (cam == null)
        {
            cam = GameObject.Find("Main Camera");
        }

        // Player state changes are forced off every step from the trigger until the fade ends, so
        // any other script that sets CanChangeState back to true is overridden on the next physics
        // step; RaphMoveStage 4, set by FadeOutObjects, lifts this.
        if (cutsceneStarted && RaphMoveStage != 4)
        {
            if (PlayerAnimationLogic.CanChangeState)
            {
                PlayerAnimationLogic.CanChangeState = false;
            }
        }

        if (cutsceneOver)
        {
            // A Lerp with a fixed factor closes that fraction of the remaining gap each physics
            // step, so colors approach their target without exactly reaching it; at 0.05, about 64
            // percent of the gap is closed after 20 steps.
            if (fadingOut)
            {
                logoImage.color = Color.Lerp(logoImage.color, Color.clear, 0.05f);
                endImage.color = Color.Lerp(endImage.color, Color.clear, 0.075f);                
            }
            else
            {
                // Before FadeOutObjects runs, the logo fades toward white and the end image toward
                // black.
                logoImage.color = Color.Lerp(logoImage.color, Color.white, 0.05f);
                endImage.color = Color.Lerp(endImage.color, Color.black, 0.1f);             
            }
        }

        // Raph's parent transform is eased the same way, and the smaller factors make later moves
        // slower: 0.01 closes only about 18 percent of the gap in 20 steps.
        if(RaphMoveStage == 1)
        {
            RaphAnim.transform.parent.position = Vector3.Lerp(RaphAnim.transform.parent.position, RaphWalkTrans.position, 0.05f);
        }
        else if(RaphMoveStage == 2)
        {
            RaphAnim.transform.parent.position = Vector3.Lerp(RaphAnim.transform.parent.position, RaphJumpTrans.position, 0.035f);
        }
        else if (RaphMoveStage == 3)
        {
            RaphAnim.transform.parent.position = Vector3.Lerp(RaphAnim.transform.parent.position, RaphLeaveTrans.position, 0.01f);
        }

        if (BasMoveStage == 1)
        {
            // Stage 1, set by RaphaelMyth3: the holder moves to the hide spot and the ball's tint
            // eases toward white, while the basilisk shrinks toward a tenth of its scale and
            // slides to the ball's local position as the ball grows toward 1.5.
            BasHolder.transform.position = Vector3.Lerp(BasHolder.transform.position, BasiliskHideTrans.position, 0.05f);
            BasBall.GetComponent<SpriteRenderer>().color = Color.Lerp(BasBall.GetComponent<SpriteRenderer>().color, Color.white, 0.01f);

            BasAnim.transform.localScale = Vector3.Lerp(BasAnim.transform.localScale, new Vector3(0.1f, 0.1f, 0.1f), 0.01f);
            BasAnim.transform.localPosition = Vector3.Lerp(BasAnim.transform.localPosition, BasBall.localPosition, 0.05f);
            BasBall.transform.localScale = Vector3.Lerp(BasBall.transform.localScale, new Vector3(1.5f, 1.5f, 1.5f), 0.05f);
        }
        else if (BasMoveStage == 2)
        {
            BasBall.GetComponent<SpriteRenderer>().color = Color.Lerp(BasBall.GetComponent<SpriteRenderer>().color, Color.white, 0.025f);
            // Random.Range with int arguments excludes its upper bound, so the vertical offset is
            // either -1 or 0, drawn anew each step, which makes the flight jitter.
            BasHolder.transform.position = Vector3.Lerp(BasHolder.transform.position, BasiliskFlyTrans.position + new Vector3(0, Random.Range(-1, 1), 0), 0.025f);
            BasBall.transform.localScale = Vector3.Lerp(new Vector3(BasBall.transform.localScale.x, BasBall.transform.localScale.y, BasBall.transform.localScale.z), new Vector3(0.5f, 0.5f, 0.5f), 0.05f);
        }
        else if (BasMoveStage == 3)
        {
            // Stage 3, set by BasiliskBall: the holder shrinks toward a quarter of its scale and
            // heads for the end spot with a float jitter of up to half a unit up or down.
            BasBall.GetComponent<SpriteRenderer>().color = Color.Lerp(BasBall.GetComponent<SpriteRenderer>().color, Color.white, 0.05f);
            BasHolder.transform.localScale = Vector3.Lerp(BasHolder.transform.localScale, new Vector3(0.25f, 0.25f, 0.25f), 0.05f);
            BasHolder.transform.position = Vector3.Lerp(BasHolder.transform.position, BasiliskEndTrans.position + new Vector3(0, Random.Range(-0.5f, 0.5f), 0), 0.04f);
        }
        else if (BasMoveStage == 4)
        {
            // Stage 4, set by BasiliskEnd: the holder shrinks toward 0.01 and sinks toward a point
            // 10 units below the end spot; PaigeHow later deactivates the holder, but this stage
            // still sets its transform each step.
            BasHolder.transform.localScale = Vector3.Lerp(BasHolder.transform.localScale, new Vector3(0.01f, 0.01f, 0.01f), 0.1f);
            BasHolder.transform.position = Vector3.Lerp(BasHolder.transform.position, BasiliskEndTrans.position - new Vector3(0, 10, 0), 0.01f);
        }
    }

    void StartPlanetariumRoom()
    {
        // Runs once, from OnTriggerEnter. Movement is locked through the CinematicLock constraint,
        // which FadeOutObjects clears, and the player is sent running to the start spot.
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Left);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", true);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 0.75f);
        PlayerAnimationLogic.CanChangeState = false;
        PlayerStaticFuntions.Self.SetPlayerPath(PaigeStartTrans.position, 1f);

        // cam must already be set, by GetCam or FixedUpdate; this call starts the camera on the
        // first point of the chain built in Start.
        cam.GetComponent<CameraLogic>().SetCutscenePoint(PaigeEnterPoint);

        // Raph is placed through his parent transform, the same transform FixedUpdate moves in
        // each RaphMoveStage.
        RaphAnimationController.Self.transform.parent.transform.position = RaphStartTrans.position;

        BasAnim.ChangeBasAnimation(0, BasAnimations.IdleLow, 1, 1);        
    }

    public void PaigeEnters()
    {
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Point, 1f);
    }

    public void PullBack()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumStart, 1f);
        RaphAnim.ChangeRaphAnimation(RaphAni.BrandishEnd, 1f);
        RaphAnim.SetFacing(RaphFacing.Left);
    }

    public void PaigeDrumPull()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat, 1f);
        RaphAnim.ChangeRaphAnimation(RaphAni.Idle, 1f);
    }

    public void BasiliskFlinches()
    {
        BasAnim.ChangeBasAnimation(0, BasAnimations.FlinchLow, 1f, 1);
    }

    public void RaphaelTurnYell()
    {
        BasAnim.ChangeBasAnimation(0, BasAnimations.IdleLow, 1f, 1);
        RaphAnim.ChangeRaphAnimation(RaphAni.InteractionStart, 1f);
    }

    public void PaigeAghast()
    {
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Shocked, 1f);
    }

    public void PaigePutsItBack()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.InteractIdle, 1f);
        RaphAnim.ChangeRaphAnimation(RaphAni.Idle, 1f);
        RaphAnim.SetFacing(RaphFacing.Right);
    }

    /// <summary>
    /// Starts RaphMoveStage 1; RaphaelStop sets it back to 0, which keeps Raph wherever the easing
    /// has brought him.
    /// </summary>
    public void RaphaelTuts()
    {
        RaphAnim.SetFacing(RaphFacing.Left);
        RaphAnim.ChangeRaphAnimation(RaphAni.RunOnFours, 1f);
        RaphMoveStage = 1;
    }

    public void RaphaelStop()
    {
        RaphMoveStage = 0;
        RaphAnim.ChangeRaphAnimation(RaphAni.InteractionIdle, 1f);
    }

    public void RaphaelSmarms()
    {
        RaphAnim.SetFacing(RaphFacing.Right);
        RaphAnim.ChangeRaphAnimation(RaphAni.Laugh, 1f);
    }
    
    public void PaigeWaitAMinute()
    {
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        RaphAnim.ChangeRaphAnimation(RaphAni.Idle, 1f);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Point, 1f);
    } 

    public void RaphaelBogDown()
    {
        RaphAnim.SetFacing(RaphFacing.Right);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.InteractIdle, 1f);
    }

    public void RaphaelInstincts()
    {
        PlayerStaticFuntions.Self.SetPlayerPath(PaigeMoveTrans.position, 1.35f);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 1f);

        RaphAnim.SetFacing(RaphFacing.Left);
        RaphAnim.ChangeRaphAnimation(RaphAni.BrandishStart, 1f);
    }

    public void RaphaelLetsPlay()
    {
        RaphAnim.ChangeRaphAnimation(RaphAni.BrandishEnd, 1f);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.InteractStart, 1f);
    }
            
    public void PaigeMyth()
    {
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumStart, 1f);
    }

    /// <summary>
    /// Each myth step plays a half-speed drum beat and emits a larger burst from the ball: 30, then
    /// 40, then 50 particles.
    /// </summary>
    public void RaphaelMyth1()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat, 0.5f);
        BasAnim.ChangeBasAnimation(0, BasAnimations.IdleLow, 0.5f, 1);
        BasBall.GetComponent<ParticleSystem>().Emit(30);
    }

    public void RaphaelMyth2()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat, 0.5f);
        BasAnim.ChangeBasAnimation(0, BasAnimations.IdleLow, 0.75f, 1);
        BasBall.GetComponent<ParticleSystem>().Emit(40);
    }

    public void RaphaelMyth3()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat, 0.5f);
        BasAnim.ChangeBasAnimation(0, BasAnimations.RetreatLow, 0.25f, 1);
        BasBall.GetComponent<ParticleSystem>().Emit(50);
        // Starts the basilisk's first motion stage, with the retreat animation at a quarter speed
        // while FixedUpdate shrinks it toward the ball.
        BasMoveStage = 1;
    }

    public void RaphaelMyth4()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat, 0.5f);
        BasHolder.GetComponent<ParticleSystem>().Play();
        // The basilisk itself is hidden here, leaving the holder's particles and the ball to carry
        // stage 2.
        BasAnim.gameObject.SetActive(false);
        BasMoveStage = 2;
    }
    
    public void BasiliskBall()
    {
        BasMoveStage = 3;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat, 0.5f);        
    }

    public void BasiliskEnd()
    {
        BasMoveStage = 4;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle, 1f);
    }

    public void PaigeHow()
    {
        // Hides the holder and starts Raph's stage 2 move toward the jump spot; the ball's
        // particle system is set playing again.
        BasHolder.gameObject.SetActive(false);
        RaphMoveStage = 2;
        RaphAnim.SetFacing(RaphFacing.Right);
        RaphAnim.ChangeRaphAnimation(RaphAni.RunOnFours, 1f);

        BasBall.GetComponent<ParticleSystem>().Play();
    }

    public void RaphaelLearn()
    {
        RaphAnim.ChangeRaphAnimation(RaphAni.Laugh, 1f);
    }

    public void RaphaelPartner()
    {        
        RaphAnim.ChangeRaphAnimation(RaphAni.InteractionStart, 1f);
    }

    public void PaigeYouMean()
    {
        RaphAnim.SetFacing(RaphFacing.Right);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Point, 1f);
        RaphAnim.ChangeRaphAnimation(RaphAni.BrandishStart, 1f);
    }

    public void RaphaelIndeed()
    {
        RaphAnim.ChangeRaphAnimation(RaphAni.BrandishIdle, 1f);
        PlayerStaticFuntions.Self.SetPlayerPath(PaigeJoyTrans.position, 1f);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 1f);
    }

    public void RaphaelBadRing()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.IdleLong, 1f);
        RaphAnim.SetFacing(RaphFacing.Left);
        RaphAnim.ChangeRaphAnimation(RaphAni.Idle, 1f);
    }

    public void RaphaelLeaves()
    {
        RaphAnim.ChangeRaphAnimation(RaphAni.RunOnFours, 1f);
        // Stage 3 uses the slowest factor, 0.01, so Raph drifts toward the leave spot over many
        // steps.
        RaphMoveStage = 3;
        RaphAnim.SetFacing(RaphFacing.Right);
    }

    public void PaigeWait()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.YellStart, 1f);
    }

    public void PaigeRun()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.YellEnd, 1f);
    }

    public void FadeNow()
    {        
        // Timeline from here: the end images start fading in now, FadeOutObjects runs 5.5 s later
        // and GoToCredits 2.5 s after that, so the credits load is requested 8 s after this call.
        Invoke("FadeOutObjects", 5.5f);
        cutsceneOver = true;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 1f);
        PlayerStaticFuntions.Self.SetPlayerPath(PaigeLeaveTrans.position, 2f);
    }

    void FadeOutObjects()
    {
        // Reverses the fade direction, ends the player lock through RaphMoveStage 4 and restores
        // control; no easing branch handles stage 4, so Raph also stops moving.
        Invoke("GoToCredits", 2.5f);
        fadingOut = true;
        RaphMoveStage = 4;
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", false);
        PlayerAnimationLogic.CanChangeState = true;
    }

    void GoToCredits()
    {
        SceneLoader.Self.LoadLevelAfterXSeconds("Credits", 1, true);
    }

    void GetCam()
    {
        cam = GameObject.Find("Main Camera");
    }

    void OnTriggerEnter(Collider otherObj)
    {
        // Only an object tagged Player starts the cutscene, and cutsceneStarted keeps later
        // entries from starting it again.
        if (!cutsceneStarted && otherObj.tag == "Player")
        {
            StartPlanetariumRoom();
            cutsceneStarted = true;
        }
    }
}
