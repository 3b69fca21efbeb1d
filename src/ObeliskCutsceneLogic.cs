/*
 * Runs the one-shot obelisk cutscene when a collider tagged Player enters the trigger. Start
 * chains six camera points from PaigeStartPoint to ObeliskEndPoint. They move from a zoom-in to
 * the whole room and then to a final zoom. StartObeliskRoom locks control, runs Paige to her start
 * mark and gives the camera the chain's head. The public beat methods pose Paige and drive the
 * basilisk through BasAni. FixedUpdate keeps CanChangeState false until cutsceneEnded is set,
 * which happens either in PaigeNormal or 0.25 s after ObeliskEnd.
 */
using UnityEngine;

public class ObeliskCutsceneLogic : MonoBehaviour
{

    bool cutsceneStarted;
    bool cutsceneEnded;

    public Transform ZoomInTrans;
    public Transform WholeRoomTrans;
    public Transform FinalZoomTrans;

    public Transform PaigeStartTrans;

    public BasiliskAnimationController BasAni;

    public CutsceneCamPoint PaigeStartPoint;
    public CutsceneCamPoint PullOutDrumPoint;
    public CutsceneCamPoint PaigeHitsDrumPoint;
    public CutsceneCamPoint BasiliskReactsPoint;
    public CutsceneCamPoint PaigeDarnPoint;
    public CutsceneCamPoint ObeliskEndPoint;


    // Start is called before the first frame update
    void Start()
    {
        Invoke("GetCam", 0.25f);

        PaigeStartPoint.EndPoint = ZoomInTrans.position;
        PaigeStartPoint.NextPoint = PullOutDrumPoint;

        PullOutDrumPoint.EndPoint = ZoomInTrans.position;
        PullOutDrumPoint.NextPoint = PaigeHitsDrumPoint;

        PaigeHitsDrumPoint.EndPoint = ZoomInTrans.position;
        PaigeHitsDrumPoint.NextPoint = BasiliskReactsPoint;

        // The chain widens to the whole room for the basilisk's reaction, then closes in on
        // FinalZoomTrans for the last two points.
        BasiliskReactsPoint.EndPoint = WholeRoomTrans.position;
        BasiliskReactsPoint.NextPoint = PaigeDarnPoint;

        PaigeDarnPoint.EndPoint = FinalZoomTrans.position;
        PaigeDarnPoint.NextPoint = ObeliskEndPoint;

        ObeliskEndPoint.EndPoint = FinalZoomTrans.position;
    }

    void FixedUpdate()
    {
        if (cutsceneStarted && !cutsceneEnded)
        {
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

    void StartObeliskRoom()
    {
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Left);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", true);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 0.75f);
        // The gate is closed here, right after the Run request, so the run pose is kept while the
        // path moves Paige.
        PlayerAnimationLogic.CanChangeState = false;
        PlayerStaticFuntions.Self.SetPlayerPath(PaigeStartTrans.position, 1f);

        // Needs cam to be set; it comes from GetCam or the retry in FixedUpdate.
        cam.GetComponent<CameraLogic>().SetCutscenePoint(PaigeStartPoint);
    }

    public void PaigeStart ()
    {

        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Point);
        BasAni.ChangeBasAnimation(0, BasAnimations.IdleLow, 1f, 1);
    }

    public void PullOutDrum ()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumStart);
        BasAni.ChangeBasAnimation(0, BasAnimations.IdleHigh, 1f, 1);
    }

    public void PaigeHitsDrum ()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat);
    }

    public void BasiliskReacts ()
    {
        // Only the basilisk changes here, so Paige keeps the DrumBeat pose from the previous beat.
        BasAni.ChangeBasAnimation(0, BasAnimations.RetreatHigh, 1f, 1);
    }

    public void PaigeDarn ()
    {
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Jump);
    }

    /// <summary>
    /// Ends the hold directly, with no delay; ObeliskEnd reaches the same state 0.25 s after it
    /// releases the lock.
    /// </summary>
    public void PaigeNormal ()
    {
        cutsceneEnded = true;
        PlayerAnimationLogic.CanChangeState = true;
    }

    public void ObeliskEnd ()
    {
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", false);
        // The control lock is released now, and the animation hold ends 0.25 s later in
        // OverCutscene.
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
                StartObeliskRoom();
                cutsceneStarted = true;
            }
        }
    }

    GameObject cam;
}
