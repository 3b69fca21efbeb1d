/*
 * Runs a scripted cutscene when the player first enters this trigger. Start links seven
 * CutsceneCamPoint objects into a chain, each with an end position. StartEndBunnerRoom locks
 * player control, walks the player to PaigeStartTrans and hands the camera the first point. The
 * public methods in the event region then swap character animations step by step and drive
 * RaphMoveStage, which FixedUpdate turns into Raph's movement. PullOut releases control, and
 * OverCutscene, 0.25 s later, ends the animation lock.
 */
using UnityEngine;

public class EndBunnerCutsceneTrigger : MonoBehaviour {

    private GameObject cam;
    private GameObject myDrum;

    private bool cutsceneStarted = false;
    private bool cutsceneEnded = false;
    private int RaphMoveStage;

    public Transform ZoomInTrans;
    public Transform WholeRoomTrans;
    public Transform PaigeStartTrans;
    public Transform PaigeMoveTrans;
    public Transform PaigeLeaveTrans;
    public Transform RaphStartTrans;
    public Transform RaphWalkTrans;
    public Transform RaphLeaveTrans;
    public Transform RaphNextTrans;

    public BasiliskAnimationController BasAnim;
    public RaphAnimationController RaphAnim;

    public CutsceneCamPoint PaigeDrumPoint;
    public CutsceneCamPoint BasiliskCryPoint;
    public CutsceneCamPoint BasiliskRetractPoint;
    public CutsceneCamPoint RaphaelJumpPoint;
    public CutsceneCamPoint RaphaelEntersPoint;
    public CutsceneCamPoint PaigeWaitPoint;
    public CutsceneCamPoint PullOutPoint;

    // Use this for initialization
    void Start () {
        Invoke("GetCam", 0.25f);
        // The chain runs PaigeDrum, BasiliskCry, BasiliskRetract, RaphaelJump, RaphaelEnters,
        // PaigeWait, PullOut. Every point ends at ZoomInTrans except BasiliskRetract, which widens
        // to WholeRoomTrans.
        PaigeDrumPoint.EndPoint = ZoomInTrans.position;
        PaigeDrumPoint.NextPoint = BasiliskCryPoint;

        BasiliskCryPoint.EndPoint = ZoomInTrans.position;
        BasiliskCryPoint.NextPoint = BasiliskRetractPoint;

        BasiliskRetractPoint.EndPoint = WholeRoomTrans.position;
        BasiliskRetractPoint.NextPoint = RaphaelJumpPoint;

        RaphaelJumpPoint.EndPoint = ZoomInTrans.position;
        RaphaelJumpPoint.NextPoint = RaphaelEntersPoint;

        RaphaelEntersPoint.EndPoint = ZoomInTrans.position;
        RaphaelEntersPoint.NextPoint = PaigeWaitPoint;

        PaigeWaitPoint.EndPoint = ZoomInTrans.position;
        PaigeWaitPoint.NextPoint = PullOutPoint;

        // PullOutPoint gets no NextPoint, making it the chain's last link.
        PullOutPoint.EndPoint = ZoomInTrans.position;
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        // Between start and end this reasserts CanChangeState = false every physics tick,
        // overriding any other code that sets it true.
        if (cutsceneStarted == true && cutsceneEnded != true && PlayerAnimationLogic.CanChangeState == true) {
            PlayerAnimationLogic.CanChangeState = false;        
        }
        if (RaphMoveStage == 1)
        {
            // A fixed Lerp factor of 0.05 per tick closes 5% of the remaining gap, so about 64% is
            // covered after 20 ticks; Raph eases in without ever exactly arriving.
            RaphAnim.transform.parent.position = Vector3.Lerp(RaphAnim.transform.parent.position, RaphWalkTrans.position, 0.05f);
        }
        else if (RaphMoveStage == 2)
        {
            // At 0.015 the leave walk is slower: about 78% covered after 100 ticks.
            RaphAnim.transform.parent.position = Vector3.Lerp(RaphAnim.transform.parent.position, RaphLeaveTrans.position, 0.015f);
        }
    }

    private void StartEndBunnerRoom() {
        // Unity names instances with a (Clone) suffix, so this finds an instance of a prefab named
        // Drum; PaigeDrum later hides it.
        myDrum = GameObject.Find("Drum(Clone)");
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", true);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 0.25f);
        PlayerAnimationLogic.CanChangeState = false;
        PlayerStaticFuntions.Self.SetPlayerPath(PaigeStartTrans.position, 1.25f);
        cam.GetComponent<CameraLogic>().SetCutscenePoint(PaigeDrumPoint);
        RaphAnim.ChangeRaphAnimation(RaphAni.Unconcious, 1f);
        BasAnim.ChangeBasAnimation(0, BasAnimations.FlapLoop, 1f, 1);
    }

    #region Cutscene Animation Events
    public void PaigeDrum() {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat, 1f);
        myDrum.SetActive(false);
    }

    public void BasiliskCry() {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Shocked, 1f);
        RaphAnim.SetFacing(RaphFacing.Left);
        RaphAnim.ChangeRaphAnimation(RaphAni.Shock, 1f);
    }

    public void BasiliskRoar() {
        BasAnim.ChangeBasAnimation(0, BasAnimations.RoarHigh, 1f, 1);
        RaphAnim.ChangeRaphAnimation(RaphAni.BrandishIdle, 1f);
    }

    public void BasiliskRetreat() {
        RaphAnim.ChangeRaphAnimation(RaphAni.Idle, 1f);
        BasAnim.ChangeBasAnimation(0, BasAnimations.RetreatHigh, 1f, 1);
        RaphMoveStage = 1;
    }

    public void BasiliskRemove() {
        // Moved 1000 units up and 1000 along z rather than deactivated or destroyed.
        BasAnim.gameObject.transform.position += new Vector3(0, 1000, 1000);
    }

    public void RaphaelJump() {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle, 1f);
        RaphAnim.SetFacing(RaphFacing.Left);
        RaphAnim.ChangeRaphAnimation(RaphAni.Idle, 1f);
    }

    public void RaphaelEnters() {
        RaphAnim.SetFacing(RaphFacing.Right);
    }

    public void PaigeWait() {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumStart, 1f);
        RaphAnim.ChangeRaphAnimation(RaphAni.RunOnFours, 1f);
        RaphMoveStage = 2;
    }

    public void PullOut() {
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", false);
        PlayerAnimationLogic.CanChangeState = true;
        RaphAnimationController.Self.transform.parent.transform.position = RaphNextTrans.position;
        RaphAnim.ChangeRaphAnimation(RaphAni.BrandishIdle, 1f);
        // Stage 3 matches neither FixedUpdate branch, so Raph stays at RaphNextTrans.
        RaphMoveStage = 3;
        Invoke("OverCutscene", 0.25f);
    }

    private void OverCutscene() {
        cutsceneEnded = true;
        // PullOut already set this, but FixedUpdate clears it again until cutsceneEnded is true,
        // so this call is what actually releases it.
        PlayerAnimationLogic.CanChangeState = true;
    }
    #endregion

    void GetCam()
    {
        cam = GameObject.Find("Main Camera");
    }

    void OnTriggerEnter(Collider otherObj) {
        // cutsceneStarted is never reset, so only the first player entry starts the scene.
        if (cutsceneStarted != true && otherObj.tag == "Player") {
            cutsceneStarted = true;
            StartEndBunnerRoom();    
        }
    }
}
