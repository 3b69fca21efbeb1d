/*
 * Drives a camera that picks one mode on each physics step, in priority order: interaction
 * framing, rail travel, scripted cutscene shots, a locked point, the endless-runner view, and
 * otherwise a side view that trails the target. The public Start/End and Set methods flip the mode
 * flags and record a start pose and time. The per-step methods then blend from that pose toward a
 * goal, mostly through Mathf.SmoothStep. stopPoint is shared by the trailing and runner views, and
 * entering or leaving rail and interact modes also halts the target's rigidbody and moves the
 * letterbox bars.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CameraLogic : MonoBehaviour {

  public Transform targetObj;                 //Object the camera will follow
  public float camDistance = 2.0f;            //Max horizontal distance Player/Camera
  public float floorDistance = 3.0f;          //Max distance Player/Floor
  public float depthDistance = 10.5f;         //Max distance Player/Back of Stage

  /// <summary>
  /// Trails the target in halves: it jumps halfway toward the target whenever the target's XZ
  /// distance from it exceeds camDistance.
  /// </summary>
  Vector3 stopPoint;                          //Where the camera stops following the player's Z axis
  Vector3 interactPoint;                      //Point the camera will set up at during interact
  bool isInteracting;                         //Indicates when the camera is in interact mode
  bool isRailing;                             //Indicates when the camera is following a rail
  public bool bossfight;

  bool cutsceneCam;					                  //Indicates when the camera is in cutscene mode

  public CanvasBarBehavior topPanel;          //Info for topbar letterboxing
  public CanvasBarBehavior bottomPanel;       //Info for bottombar letterboxing
  public InteractTextBehavior interactText;   //Info for interact text

  public UnityEngine.UI.Image blackBox;		  //Black box used for fading camera

  RailObjBehavior currentRail;                //Info for rail to follow
  float railTimeStart;                        //Start time for rail travel
  float fadeTimeStart;                        //Start time for camera fading
  Quaternion originalRot;

  [HideInInspector]
  public CutsceneCamPoint CurrentCutscenePoint; //Cutscene camera point the camera will travel to

  Vector3 cutsceneStartPoint;                 //Start XYZ for cutscene camera travel
  Vector3 cutsceneStartAngle;                 //Start rotation for cutscene camera

  float travelTimer;                          //Timer for cutscene travel speed
  float shotTimer;                            //Timer for cutscene shot standstill length

	void Start ()
  {
    bossfight = false;
    // Seeding with the target position keeps the first trailing step from jumping.
    stopPoint = targetObj.position;
    isInteracting = false;
    isRailing = false;
    railComplete = false;
    originalRot = transform.rotation;
	}

	/// <summary>
	/// The branches are exclusive and ordered, so setting a lower mode while a higher flag is still
	/// on has no visible effect until that flag clears.
	/// </summary>
	void FixedUpdate ()
  {
    if (isInteracting)
    {
      InteractCam();          //Move camera to interact position
    }
    else if (isRailing)
    {
      FollowRailCam();        //Follow the given rail
    }
    else if (cutsceneCam)
    {
      CutsceneCamUpdate();    //Travel to the next Cutscene spot
    }
    else if (camLocked)
    {
      LockCam();  //Lock the camera to a set spot
    }
    else if (EndlessBunnerController.EndlessBunnerRunning)
    {
      BunnerCam();
    }
    else
    {
      LimitCam();             //Follow player until you reach the limit
    }
  }

  /// <summary>
  /// Records the current pose as the blend start, so each shot travels from wherever the camera is,
  /// including from the end of the previous shot when chained. The point's ReachedShot and event
  /// flags are not cleared here, so a point that was already reached starts directly in its hold
  /// phase.
  /// </summary>
  public void SetCutscenePoint(CutsceneCamPoint targetPoint)
  {
    CurrentCutscenePoint = targetPoint;
    cutsceneStartAngle = transform.rotation.eulerAngles;
    cutsceneStartPoint = transform.position;
    travelTimer = 0.0f;
    shotTimer = 0.0f;
    if (!cutsceneCam)
      cutsceneCam = true;
  }

  public void EndCutscene()
  {
    if (cutsceneCam)
      cutsceneCam = false;
  }

  /// <summary>
  /// On each step the camera either travels toward the point or, once it has arrived, counts the
  /// hold time before chaining to NextPoint or leaving cutscene mode.
  /// </summary>
  void CutsceneCamUpdate()
  {
    if (CurrentCutscenePoint != null)
    {//If there's a valid camera position to use...
      if (!CurrentCutscenePoint.ReachedShot)
      {//And the camera hasn't reached it's destination...
        // With a TravelDur of zero or less this branch is skipped, so the camera snaps to the end
        // pose and TravelStartedEvent never fires.
        if (travelTimer < CurrentCutscenePoint.TravelDur)
        {//If the camera hasn't finished traveling...
          if (!CurrentCutscenePoint.TravelEventDone)
          {//If the travel event hasn't happened yet...
            CurrentCutscenePoint.TravelStartedEvent.Invoke();
            CurrentCutscenePoint.TravelEventDone = true;
          }

          travelTimer += Time.deltaTime;
          // The fraction travelTimer / TravelDur runs from 0 to 1 over TravelDur seconds.
          // SmoothStep eases it so motion starts and stops slowly; at half time the camera is
          // exactly halfway.
          float updateX = Mathf.SmoothStep(cutsceneStartPoint.x, CurrentCutscenePoint.EndPoint.x, (travelTimer / CurrentCutscenePoint.TravelDur) );
          float updateY = Mathf.SmoothStep(cutsceneStartPoint.y, CurrentCutscenePoint.EndPoint.y, (travelTimer / CurrentCutscenePoint.TravelDur) );
          float updateZ = Mathf.SmoothStep(cutsceneStartPoint.z, CurrentCutscenePoint.EndPoint.z, (travelTimer / CurrentCutscenePoint.TravelDur) );

          // Angles are blended per component as plain numbers, so a yaw from 350 to 10 sweeps back
          // through 180 rather than crossing 0.
          float updateXR = Mathf.SmoothStep(cutsceneStartAngle.x, CurrentCutscenePoint.EndAngle.x, (travelTimer / CurrentCutscenePoint.TravelDur));
          float updateYR = Mathf.SmoothStep(cutsceneStartAngle.y, CurrentCutscenePoint.EndAngle.y, (travelTimer / CurrentCutscenePoint.TravelDur));
          float updateZR = Mathf.SmoothStep(cutsceneStartAngle.z, CurrentCutscenePoint.EndAngle.z, (travelTimer / CurrentCutscenePoint.TravelDur));

          //Update position and rotation
          transform.position = new Vector3(updateX, updateY, updateZ);
          transform.rotation = Quaternion.Euler(new Vector3(updateXR, updateYR, updateZR));
        }
        else
        {
          // Snapping removes any small gap left by the last eased step.
          transform.position = CurrentCutscenePoint.EndPoint;
          transform.rotation = Quaternion.Euler(CurrentCutscenePoint.EndAngle);
          CurrentCutscenePoint.ReachedShot = true;

          if (!CurrentCutscenePoint.DestEventDone)
          {//If the destination reached event hasn't happened yet...
            CurrentCutscenePoint.DestinationReachedEvent.Invoke();
            CurrentCutscenePoint.DestEventDone = true;
          }

          travelTimer = 0.0f;
        }
      }
      else
      {
        // A negative ShotLength holds this shot with no timeout, and the camera stays in cutscene
        // mode until EndCutscene or another SetCutscenePoint.
        if (CurrentCutscenePoint.ShotLength >= 0f)
        {
          if (shotTimer < CurrentCutscenePoint.ShotLength)
            shotTimer += Time.deltaTime;
          else
          {
            if (CurrentCutscenePoint.NextPoint != null)
            {//If there's another shot after the current one...
              shotTimer = 0.0f;
              SetCutscenePoint(CurrentCutscenePoint.NextPoint);
            }
            else
            {//If this was the last shot, return the camera to normal mode...
              shotTimer = 0.0f;
              cutsceneCam = false;
            }
          }
        }
      }
    }
  }

  #region LockingCamera
  bool camLocked = false;
  CameraLockPoint currentLockPoint;
  Vector3 lockStartPoint;
  Vector3 lockStartAngle;
  float lockTimer = 0;
  bool atLockDest = false;
  /// <summary>
  /// A null point is ignored. Lock mode turns cutscene mode off but sits below interaction and rail
  /// in the FixedUpdate order.
  /// </summary>
  public void SetLockCam(CameraLockPoint lp)
  {
    if (lp != null)
    {
      currentLockPoint = lp;
      lockStartPoint = transform.position;
      lockStartAngle = transform.rotation.eulerAngles;
      lockTimer = 0;
      atLockDest = false;
      camLocked = true;
      cutsceneCam = false;
    }
  }
  public void DisableLockCam()
  {
    Debug.Log("We have ended the lock");
    atLockDest = false;
    lockTimer = 0; //Set back to 0 for next time it's set.
    camLocked = false;
  }
  /// <summary>
  /// The goal is read from the lock transform on each step, so a moving lock point is followed
  /// during travel. Once atLockDest is set, the method does nothing and the camera holds its pose
  /// until DisableLockCam.
  /// </summary>
  void LockCam()
  {
    if (!atLockDest)
    {//If the camera is still moving to the lockpoint...
      if (lockTimer < currentLockPoint.TravelDur)
      {//If the camera hasn't finished traveling...
        lockTimer  += Time.deltaTime;
        float updateX = Mathf.SmoothStep(lockStartPoint.x, currentLockPoint.LockPoint.position.x, (lockTimer / currentLockPoint.TravelDur));
        float updateY = Mathf.SmoothStep(lockStartPoint.y, currentLockPoint.LockPoint.position.y, (lockTimer / currentLockPoint.TravelDur));
        float updateZ = Mathf.SmoothStep(lockStartPoint.z, currentLockPoint.LockPoint.position.z, (lockTimer / currentLockPoint.TravelDur));

        float updateXR = Mathf.SmoothStep(lockStartAngle.x, currentLockPoint.LockPoint.rotation.eulerAngles.x, (lockTimer / currentLockPoint.TravelDur));
        float updateYR = Mathf.SmoothStep(lockStartAngle.y, currentLockPoint.LockPoint.rotation.eulerAngles.y, (lockTimer / currentLockPoint.TravelDur));
        float updateZR = Mathf.SmoothStep(lockStartAngle.z, currentLockPoint.LockPoint.rotation.eulerAngles.z, (lockTimer / currentLockPoint.TravelDur));

        //Update position and rotation
        transform.position = new Vector3(updateX, updateY, updateZ);
        transform.rotation = Quaternion.Euler(new Vector3(updateXR, updateYR, updateZR));
      }
      else
      {
        transform.position = currentLockPoint.LockPoint.position;
        transform.rotation = currentLockPoint.LockPoint.rotation;
        atLockDest = true;
      }
    }
  }
  #endregion
  /// <summary>
  /// Rotation is forced to a fixed 15 degree pitch and 90 degree yaw on every step, even when
  /// PlayerStatusManager.CanCamera() blocks all movement.
  /// </summary>
  void LimitCam()
  {
    transform.rotation = Quaternion.Euler(new Vector3(15.0f, 90.0f, 0.0f));
    if (Vector2.Distance (new Vector2 (targetObj.position.x, targetObj.position.z), new Vector2 (stopPoint.x, stopPoint.z)) > camDistance)
    {
      // Example with camDistance 2: a target 5 ahead moves stopPoint to 2.5, then to 3.75, after
      // which the remaining 1.25 is within range and the halving stops.
      stopPoint = stopPoint + ((targetObj.position - stopPoint) / 2);
    }

    // SmoothStep with a small t acts as a per-step approach. With a 0.02 s step, t is 0.1 and
    // eases to 0.028, so the camera covers 2.8% of the remaining gap each step.
    float updateX = Mathf.SmoothStep(transform.position.x, stopPoint.x - 16.5f, Time.deltaTime * 5.0f);
    float updateY = Mathf.SmoothStep(transform.position.y, targetObj.position.y + 4.0f, Time.deltaTime * 5.0f);
    float updateZ = Mathf.SmoothStep(transform.position.z, stopPoint.z, Time.deltaTime * 5.0f);

    if (PlayerStatusManager.CanCamera())
    {
      // With ground within floorDistance below the target, the camera also follows height. Without
      // it, the camera moves only on X and Z, so a jump leaves the camera height unchanged.
      if (FindFloor())
      {
        Vector3 followPoint = new Vector3(stopPoint.x - depthDistance, targetObj.position.y + 4.0f, stopPoint.z);
        // A camera more than 10 units away catches up at 10% of the gap per step; a nearer one at
        // 4.5%.
        if(Vector3.Distance(transform.position,followPoint) > 10.0f)
        {
          transform.position = Vector3.Lerp(transform.position, followPoint, 0.1f);
        }
        else
        {
          transform.position = Vector3.Lerp(transform.position, followPoint, 0.045f);
        }
      }
      else
      {
        transform.position = new Vector3 (updateX, transform.position.y, updateZ);
      }
    }
  }

  [HideInInspector]
  public Vector3 BunnerStartPos = Vector3.zero;
  public float BunnerCamDropSpeed = 0.1f;
  /// <summary>
  /// The endless-runner view keeps a level yaw and eases, then lerps, toward a goal point that
  /// sinks on each step.
  /// </summary>
  public void BunnerCam()
  {
    transform.rotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f));
    // stopPoint keeps trailing here as in LimitCam, so LimitCam resumes from a current point when
    // the runner ends.
    if (Vector2.Distance(new Vector2(targetObj.position.x, targetObj.position.z), new Vector2(stopPoint.x, stopPoint.z)) > camDistance)
    {
      stopPoint = stopPoint + ((targetObj.position - stopPoint) / 2);
    }
    float updateX = Mathf.SmoothStep(transform.position.x, BunnerStartPos.x, Time.deltaTime * 15.0f);
    float updateY = Mathf.SmoothStep(transform.position.y, BunnerStartPos.y, Time.deltaTime * 30.0f);
    float updateZ = Mathf.SmoothStep(transform.position.z, BunnerStartPos.z, Time.deltaTime * 15.0f);
    // The goal drops by BunnerCamDropSpeed on each fixed step; 0.1 at 50 steps per second is 5
    // units per second. BunnerStartPos is not restored here.
    BunnerStartPos.y -= BunnerCamDropSpeed;
    // The final 3.5% Lerp further damps the eased step, so the camera trails well behind the
    // sinking goal.
    transform.position = Vector3.Lerp(transform.position, new Vector3(updateX, updateY, updateZ), 0.035f);
  }

  /// <summary>
  /// Eases toward a point 12.5 units back on X and 3 units above interactPoint without touching
  /// rotation, so the view keeps the rotation it had when interaction began.
  /// </summary>
  void InteractCam()
  {
    float updateX = Mathf.SmoothStep(transform.position.x, interactPoint.x - 12.5f, Time.deltaTime * 6.5f);
    float updateY = Mathf.SmoothStep(transform.position.y, interactPoint.y + 3.0f, Time.deltaTime * 6.5f);
    float updateZ = Mathf.SmoothStep(transform.position.z, interactPoint.z, Time.deltaTime * 6.5f);

    transform.position = new Vector3(updateX, updateY, updateZ);
  }

  /// <summary>
  /// Guards the arrival check so that GoToNewRail is started at most once per rail.
  /// </summary>
  bool railComplete;
  void FollowRailCam ()
  {
    // Elapsed time multiplied by railSpeed gives the blend fraction, which reaches 1 after
    // 1/railSpeed seconds; for example, railSpeed 0.25 gives a 4 second rail. After that
    // SmoothStep clamps and the camera rests on railTwo.
    float timeDif = Time.time - railTimeStart;

    float updateX = Mathf.SmoothStep(currentRail.railOne.position.x, currentRail.railTwo.position.x, timeDif * currentRail.railSpeed);
    float updateY = Mathf.SmoothStep(currentRail.railOne.position.y, currentRail.railTwo.position.y, timeDif * currentRail.railSpeed);
    float updateZ = Mathf.SmoothStep(currentRail.railOne.position.z, currentRail.railTwo.position.z, timeDif * currentRail.railSpeed);

    transform.position = new Vector3 (updateX, updateY, updateZ);

    if (currentRail.keepLooking)
    {//If the rail object wants the camera to look at it every frame...
      transform.LookAt(currentRail.lookObj); 
    }

    // Vector3 equality compares within a tiny tolerance, and it holds once the clamped fraction
    // places the camera on railTwo.
    if (!railComplete && transform.position == currentRail.railTwo.position)
    {
      if (currentRail.nextRail != null)
      {
        // The coroutine runs on this component, so stopping this component's coroutines also stops
        // the rail change.
        StartCoroutine(currentRail.GoToNewRail());
      }
      railComplete = true;
    }
  }

  /// <summary>
  /// The black image is moved to the local origin for the fade and put back afterward. fadeIn_ true
  /// starts fully black and clears it; false starts clear and darkens it.
  /// </summary>
  public IEnumerator FadeCam(float fadeTime_, float fadeSpeed_, bool fadeIn_)
  {
    Vector3 tempBoxPos = blackBox.transform.localPosition;
    blackBox.transform.localPosition = Vector3.zero;
    fadeTimeStart = Time.time;
    if (fadeIn_)
      blackBox.color = Color.black;
    else
      blackBox.color = Color.clear;

    while (Time.time < fadeTimeStart + fadeTime_)
    {
      float tempAlpha;
      if (fadeIn_)
      {
        // The start value is the current alpha, re-read every frame, while t grows with elapsed
        // time times fadeSpeed_, so the approach compounds. Alpha is not forced to its end value
        // when fadeTime_ runs out.
        tempAlpha = Mathf.SmoothStep(blackBox.color.a, Color.clear.a, ((Time.time - fadeTimeStart) * fadeSpeed_));
      }
      else
      {
        tempAlpha = Mathf.SmoothStep(blackBox.color.a, Color.black.a, ((Time.time - fadeTimeStart) * fadeSpeed_));
      }

      blackBox.color = new Color(0, 0, 0, tempAlpha);
      yield return new WaitForEndOfFrame ();
    }
    blackBox.transform.localPosition = tempBoxPos;
  }

  /// <summary>
  /// start_ true needs a non-null rail_, whose railOne and lookObj are used at once. false leaves
  /// rail mode and resets rotation to the default side yaw.
  /// </summary>
  public void StartEndFollowLine (bool start_, RailObjBehavior rail_ = null)
  {
    isRailing = start_;

    if (start_)
    {
      currentRail = rail_;
      transform.position = currentRail.railOne.position;
      railTimeStart = Time.time;
      transform.LookAt(currentRail.lookObj);
    }
    else
    {
      transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
    }

    // Zeroing the target's velocity stops it sliding while the camera changes mode.
    targetObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
    topPanel.StopAllCoroutines();
    bottomPanel.StopAllCoroutines();
    StartCoroutine (topPanel.StartEndMove (start_));
    StartCoroutine (bottomPanel.StartEndMove (start_));
    interactText.NewTextMessage ("No Text");
    // Resetting railComplete lets the next rail report its arrival again.
    railComplete = false;
  }

  /// <summary>
  /// Returns true only when a downward ray from the target, cast up to 50 units, hits something
  /// closer than floorDistance. No hit, or a farther hit, counts as airborne.
  /// </summary>
  bool FindFloor()
  {
    RaycastHit hit;
    if(Physics.Raycast(targetObj.position,new Vector3(0,-1,0), out hit, 50.0f))
    {
      if(hit.distance < floorDistance)
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// interactPoint is the midpoint between the other object and the target. When ending,
  /// otherObjPoint_ is unused and the bars receive StartEndMove(false).
  /// </summary>
  public void StartEndCamInteract (bool start_, Vector3 otherObjPoint_ = new Vector3())
  {
    isInteracting = start_;

    if (start_)
    {
      interactPoint = otherObjPoint_ + ((targetObj.position - otherObjPoint_) / 2);
    }

    targetObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
    topPanel.StopAllCoroutines();
    bottomPanel.StopAllCoroutines();
    StartCoroutine (topPanel.StartEndMove (start_));
    StartCoroutine (bottomPanel.StartEndMove (start_));
  }

}
