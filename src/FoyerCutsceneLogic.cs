/*
 * Runs a one-shot foyer cutscene that starts when the player enters this object's trigger. Start
 * links eight camera points into a chain, each with its end position, and the camera is given the
 * first one when the scene begins. The public beat methods then set Paige's and Raph's poses and
 * advance RaphMoveStage, which FixedUpdate reads to glide Raph's parent between three marker
 * positions. While the scene runs, FixedUpdate holds PlayerAnimationLogic.CanChangeState false on
 * every physics step, and the cinematic control lock is held from the start until PaigeSighs.
 * OverCutscene ends that hold 0.25 s after PaigeSighs.
 */
using UnityEngine;

public class FoyerCutsceneLogic : MonoBehaviour
{

    /// <summary>
    /// Set once, by the trigger, after StartFoyerCutscene has run; nothing clears it, so the scene
    /// plays only once per instance.
    /// </summary>
    bool cutsceneStarted;
    /// <summary>
    /// Set by OverCutscene; from then on FixedUpdate no longer forces CanChangeState false.
    /// </summary>
    bool cutsceneEnded;

    public Transform PaigeCloseUpTrans;
    public Transform BaseCloseUpTrans;
    public Transform WholeRoomTrans;
    public Transform RaphLeaveTrans;
    public Transform RaphJumpTrans;
    public Transform RaphExitTrans;

    public CutsceneCamPoint WholeCloseUpPoint;
    public CutsceneCamPoint WatchRaphPaigePoint;
    public CutsceneCamPoint PaigeRebuttalPoint;
    public CutsceneCamPoint RaphaelLaughsPoint;
    public CutsceneCamPoint RaphaelLeavesPoint;
    public CutsceneCamPoint RaphaelJumpPoint;
    public CutsceneCamPoint PaigeYellPoint;
    public CutsceneCamPoint PaigeSighPoint;

    /// <summary>
    /// Selects Raph's movement target in FixedUpdate: 0 keeps him still, 1 to 3 pick
    /// RaphLeaveTrans, RaphJumpTrans and RaphExitTrans, and 4 matches no branch, so he stops.
    /// </summary>
    int RaphMoveStage;


    // Start is called before the first frame update
    void Start()
    {
        // The camera is looked up by name after a 0.25 s delay, and FixedUpdate retries the lookup
        // on every step while it is still null.
        Invoke("GetCam", 0.25f);

        // Each point gets its end position and its successor, which forms a chain from
        // WholeCloseUpPoint to PaigeSighPoint; only the last point uses the whole-room view, and
        // it has no successor.
        WholeCloseUpPoint.EndPoint = BaseCloseUpTrans.position;
        WholeCloseUpPoint.NextPoint = WatchRaphPaigePoint;

        WatchRaphPaigePoint.EndPoint = BaseCloseUpTrans.position;
        WatchRaphPaigePoint.NextPoint = PaigeRebuttalPoint;

        PaigeRebuttalPoint.EndPoint = BaseCloseUpTrans.position;
        PaigeRebuttalPoint.NextPoint = RaphaelLaughsPoint;

        RaphaelLaughsPoint.EndPoint = BaseCloseUpTrans.position;
        RaphaelLaughsPoint.NextPoint = RaphaelLeavesPoint;

        RaphaelLeavesPoint.EndPoint = BaseCloseUpTrans.position;
        RaphaelLeavesPoint.NextPoint = RaphaelJumpPoint;

        RaphaelJumpPoint.EndPoint = BaseCloseUpTrans.position;
        RaphaelJumpPoint.NextPoint = PaigeYellPoint;

        PaigeYellPoint.EndPoint = BaseCloseUpTrans.position;
        PaigeYellPoint.NextPoint = PaigeSighPoint;

        PaigeSighPoint.EndPoint = WholeRoomTrans.position;


    }

    void FixedUpdate ()
    {
        // Any code that reopens the gate during the scene only keeps it open until the next
        // physics step, when this sets it back to false.
        if (cutsceneStarted && !cutsceneEnded) {
            if (PlayerAnimationLogic.CanChangeState) {
                PlayerAnimationLogic.CanChangeState = false;
            }
        }

        if (cam == null) {
            cam = GameObject.Find("Main Camera");
        }

        if (RaphMoveStage == 1) {
            // Each physics step covers 25% of the remaining distance: from 10 units away Raph is
            // 7.5 away after one step and 5.625 after two. He comes close to the target but never
            // lands exactly on it.
            RaphAnimationController.Self.transform.parent.position = Vector3.Lerp(RaphAnimationController.Self.transform.parent.position, RaphLeaveTrans.position, 0.25f);
        }

        else if (RaphMoveStage == 2) {
            // The jump and exit stages close only 15% of the gap per step, so they move more
            // slowly than the leave stage.
            RaphAnimationController.Self.transform.parent.position = Vector3.Lerp(RaphAnimationController.Self.transform.parent.position, RaphJumpTrans.position, 0.15f);
        }

        else if (RaphMoveStage == 3) {
            RaphAnimationController.Self.transform.parent.position = Vector3.Lerp(RaphAnimationController.Self.transform.parent.position, RaphExitTrans.position, 0.15f);
        }

    }


    void StartFoyerCutscene()
    {
        // Paige is sent along a path to the close-up marker while the control lock keeps player
        // input out of the scene.
        PlayerStaticFuntions.Self.SetPlayerPath(PaigeCloseUpTrans.position, 2.25f);

        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", true);
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);

        PlayerAnimationLogic.CanChangeState = false;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run);

        // Hands the camera the head of the chain built in Start; this needs cam to have been found
        // already.
        cam.GetComponent<CameraLogic>().SetCutscenePoint(WholeCloseUpPoint);
    }

    public void BeginRaphaelTalking()
    {
        // Opens the gate just before the animation call, so the switch to Idle can happen;
        // FixedUpdate closes it again on the next step.
        PlayerAnimationLogic.CanChangeState = true;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Left);

        RaphAnimationController.Self.ChangeRaphAnimation(RaphAni.BrandishStart);
        RaphAnimationController.Self.SetFacing(RaphFacing.Left);
    }

    public void PaigeRebuttal ()
    {
        PlayerAnimationLogic.CanChangeState = true;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);

        RaphAnimationController.Self.ChangeRaphAnimation(RaphAni.BrandishEnd);

        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
    }

    public void RaphaelLaughs ()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Left);
        RaphAnimationController.Self.ChangeRaphAnimation(RaphAni.Laugh);
        RaphAnimationController.Self.SetFacing(RaphFacing.Right);
    }

    public void RaphaelLeaves ()
    {
        PlayerAnimationLogic.CanChangeState = false;

        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
        RaphAnimationController.Self.ChangeRaphAnimation(RaphAni.RunTransition);
        RaphAnimationController.Self.SetFacing(RaphFacing.Left);
        // Starts the leave glide; the value stays until RaphaelJumps replaces it.
        RaphMoveStage = 1;
    }

    public void RaphaelJumps ()
    {

        RaphAnimationController.Self.ChangeRaphAnimation(RaphAni.RunTransition);
        RaphAnimationController.Self.SetFacing(RaphFacing.Right);
        RaphMoveStage = 2;
    }

    public void PaigeYells ()
    {
        PlayerAnimationLogic.CanChangeState = true;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
        RaphAnimationController.Self.ChangeRaphAnimation(RaphAni.RunOnFours);
        RaphMoveStage = 3;
    }

    public void PaigeSighs ()
    {
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", false);
        RaphAnimationController.Self.ChangeRaphAnimation(RaphAni.Idle);
        // Lifts Raph's parent 100 units on y; because stage 4 matches no branch in FixedUpdate, he
        // stays there.
        RaphAnimationController.Self.transform.parent.position += new Vector3(0f, 100f, 0f);
        RaphMoveStage = 4;

        // The lock is released at once, but the hold on CanChangeState lasts 0.25 s more, until
        // OverCutscene runs.
        Invoke("OverCutscene", 0.25f);

    }
    

    void OverCutscene ()
    {
        cutsceneEnded = true;
        PlayerAnimationLogic.CanChangeState = true;
    }

    void GetCam()
    {
        cam = GameObject.Find("Main Camera");
    }


    private void OnTriggerEnter(Collider otherObj)
    {
        if (!cutsceneStarted) {
            // Only a collider tagged Player starts the scene; the flag makes any later entries do
            // nothing.
            if (otherObj.tag == "Player")
            {
                StartFoyerCutscene();
                cutsceneStarted = true;
            }
        }
    }

    GameObject cam;
}
