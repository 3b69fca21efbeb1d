/*
 * Runs a one-shot door cutscene when a collider tagged Player enters this trigger. Start chains
 * four camera points from RoarPoint to PaigeWorriedPoint. The first point ends at the far door
 * view and the rest end at the close-up. StartDoorCutscene walks Paige to her mark, locks control
 * and gives the camera the chain's head, and the public beat methods set her poses. FixedUpdate
 * keeps PlayerAnimationLogic.CanChangeState false from the trigger until OverCutscene, which runs
 * 0.25 s after PaigeWorried releases the lock.
 */
using UnityEngine;

public class FoyerDoorCutsceneLogic : MonoBehaviour
{

    bool cutsceneStarted;
    bool cutsceneEnded;

    public Transform DoorCloseUpTrans;
    public Transform DoorFarTrans;

    public Transform PaigeDoorTrans;

    public CutsceneCamPoint RoarPoint;
    public CutsceneCamPoint PaigeScaredPoint;
    public CutsceneCamPoint PaigeYellsPoint;
    public CutsceneCamPoint PaigeWorriedPoint;

    
    // Start is called before the first frame update
    void Start()
    {
        Invoke("GetCam", 0.25f);

        RoarPoint.EndPoint = DoorFarTrans.position;
        RoarPoint.NextPoint = PaigeScaredPoint;

        PaigeScaredPoint.EndPoint = DoorCloseUpTrans.position;
        PaigeScaredPoint.NextPoint = PaigeYellsPoint;

        PaigeYellsPoint.EndPoint = DoorCloseUpTrans.position;
        PaigeYellsPoint.NextPoint = PaigeWorriedPoint;

        PaigeWorriedPoint.EndPoint = DoorCloseUpTrans.position;

    }

    void FixedUpdate()
    {
        if (cutsceneStarted && !cutsceneEnded)
        {
            // StartDoorCutscene does not close the gate itself; this closes it on the first
            // physics step after cutsceneStarted is set.
            if (PlayerAnimationLogic.CanChangeState)
            {
                PlayerAnimationLogic.CanChangeState = false;
            }
        }

        if (cam == null)
        {
            cam = GameObject.Find("Main Camera");
        }


    }


    void StartDoorCutscene()
    {
        PlayerStaticFuntions.Self.SetPlayerPath(PaigeDoorTrans.position, 1f);
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);


        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", true);
        // Paige idles while she is moved along the path, so her facing and pose stay fixed as she
        // goes.
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle, 1.5f);


        cam.GetComponent<CameraLogic>().SetCutscenePoint(RoarPoint);
    }


    public void PaigeScared ()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle, 0.75f);
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Left);
    }

    public void PaigeYells ()
    {
        // The gate is opened so the Idle change below can apply; the next physics step closes it
        // again.
        PlayerAnimationLogic.CanChangeState = true;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
    }

    public void PaigeWorried ()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Idle);
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);

        // Control comes back here, but the animation hold ends only when OverCutscene runs 0.25 s
        // later.
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", false);

        Invoke("OverCutscene", 0.25f);
    }



    void OverCutscene()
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
        if (!cutsceneStarted)
        {
            if (otherObj.tag == "Player")
            {
                StartDoorCutscene();
                cutsceneStarted = true;
            }
        }
    }

    GameObject cam;
}
