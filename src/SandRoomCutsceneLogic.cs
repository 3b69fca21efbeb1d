/*
 * Runs a scripted sand-room cutscene that starts when the player enters this trigger. Start chains
 * four camera points (Paige close-up, whole room, basilisk close-up, Bunner start) by end position
 * and next point. StartSandRoomCutscene then hands the first point to the camera. The public steps
 * (rumble, emerge, roar, move, arrival) are called from outside this class. ReachedBunnerSpot
 * starts the Bunner effects and marks the cutscene ended; until then, FixedUpdate holds
 * PlayerAnimationLogic.CanChangeState at false.
 */
using UnityEngine;

public class SandRoomCutsceneLogic : MonoBehaviour
{
    public Transform BunnerPaigeStartPoint;
    public Transform RaphFarTrans;
    public EndlessBunnerController BunnerCont;
    public BasiliskAnimationController BasAni;
    public RaphAnimationController RaphAnim;

    public Transform PaigeCloseUpTrans;
    public Transform WholeRoomTrans;
    public Transform BasCloseUpTrans;
    public Transform BunnerStartTrans;

    public CutsceneCamPoint PaigeCloseUpPoint;
    public CutsceneCamPoint WholeRoomPoint;
    public CutsceneCamPoint BasCloseUpPoint;
    public CutsceneCamPoint BunnerStartPoint;

    private GameObject cam;

    private bool cutsceneStarted;
    private bool cutsceneEnded;

    private void Start()
    {
        // The camera is looked up after 0.25 seconds, and FixedUpdate retries the search every
        // step while cam is still null.
        Invoke("GetCam", 0.25f);
        PaigeCloseUpPoint.EndPoint = PaigeCloseUpTrans.position;
        PaigeCloseUpPoint.NextPoint = WholeRoomPoint;
        WholeRoomPoint.EndPoint = WholeRoomTrans.position;
        WholeRoomPoint.NextPoint = BasCloseUpPoint;
        BasCloseUpPoint.EndPoint = BasCloseUpTrans.position;
        // BunnerStartPoint is given no NextPoint here, which makes it the last point in the chain.
        BasCloseUpPoint.NextPoint = BunnerStartPoint;
        BunnerStartPoint.EndPoint = BunnerStartTrans.position;
    }

    void FixedUpdate()
    {
        // This runs every physics step, so when BasEmerge sets CanChangeState to true
        // mid-cutscene, it is set back to false on the next step.
        if (cutsceneStarted && !cutsceneEnded && PlayerAnimationLogic.CanChangeState)
        {
            PlayerAnimationLogic.CanChangeState = false;
        }

        if (cam == null)
        {
            cam = GameObject.Find("Main Camera");
        }
    }

    void StartSandRoomCutscene()
    {
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", true);
        cam.GetComponent<CameraLogic>().SetCutscenePoint(PaigeCloseUpPoint);
        // Moves the parent of the registered Raph instance, not RaphAnim's own object, to the far
        // position.
        RaphAnimationController.Self.transform.parent.transform.position = RaphFarTrans.position;
        RaphAnim.ChangeRaphAnimation(RaphAni.Unconcious, 1);
    }

    public void BeginLowRumble()
    {
        PlayerAnimationLogic.CanChangeState = false;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Shocked, 1);
    }

    public void BasEmerge()
    {
        BasAni.ChangeBasAnimation(0, BasAnimations.EmergeHigh, 1, 1);
        PlayerAnimationLogic.CanChangeState = true;
    }

    public void BasRoar()
    {
        BasAni.ChangeBasAnimation(0, BasAnimations.RoarHigh, 1, 1);
    }

    public void MoveToBunnerSpot()
    {
        PlayerStaticFuntions.Self.SetPlayerPath(BunnerPaigeStartPoint.transform.position, 1);
    }

    public void ReachedBunnerSpot()
    {
        if (!BunnerCont.WindPart.isPlaying)
        {
            BunnerCont.WindPart.Play();
        }

        if (!BunnerCont.CloudPart.isPlaying)
        {
            BunnerCont.CloudPart.Play();
        }

        foreach (ParticleSystem p in BunnerCont.CloudDustPart)
        {
            p.GetComponent<RandomizedParticlePlayer>().SetParticlePlayer(true);
        }
        // StartEndlessBunner runs half a second later, invoked by method name.
        BunnerCont.Invoke("StartEndlessBunner", 0.5f);
        cutsceneEnded = true;
    }

    void GetCam()
    {
        cam = GameObject.Find("Main Camera");
    }

    private void OnTriggerEnter(Collider otherObj)
    {
        // cutsceneStarted makes this trigger start the cutscene at most once.
        if (!cutsceneStarted && otherObj.tag == "Player")
        {
            cutsceneStarted = true;
            StartSandRoomCutscene();
        }
    }
}
