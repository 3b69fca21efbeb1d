/*
 * Runs a boss fight as a state machine stepped from Update. Each GoTo method sets the state,
 * stamps timer and usually starts a Spine animation. The matching Update method waits on elapsed
 * time, the end of the animation or a flag before moving on. Every attack ends in VULNERABLE,
 * which after vulnerabletime draws the next attack by weight from a set that grows with
 * currentPhase. After GoToDead the body drifts off, then either restores all health and crosses to
 * the other resting point to roar, or, on the third defeat, starts the end sequence. Every frame
 * the body is damageable only while both wings are at zero health and it is not repositioning.
 */
using UnityEngine;
using System;
using UnityEngine.Assertions;
using Spine.Unity;
using Spine;

public class RealDragon : MonoBehaviour {
  public enum State {
    NOTACTIVATED,
    SHOOTINGPISS,
    REDBALLS,
    BLACKBALL, 
    VULNERABLE,
    WINGSWIPE,
    QUILLVOMIT,
    FLYINGLEFT,
    FLYINGRIGHT,
    WINGSLAM,
    MOVEINTOPOSITIONRIGHT,
    MOVEBACKPOSITIONRIGHT,
    MOVEINTOPOSITIONLEFT,
    MOVEBACKPOSITIONLEFT,
    ROAR,
    LYINGONGROUND,
    DEAD
  };
  public State state;
  /// <summary>
  /// Time.time at which the current state began; RedBallsUpdate instead overwrites it with the time
  /// of the last shot so it can space the shots.
  /// </summary>
  private float timer;

  private float timebetweenRedballs = 0.8f;
  private bool leftwingalive;
  private bool rightwingalive;

  public SkeletonAnimation SkelAni;
  public float vulnerabletime;

  /// <summary>
  /// Entry time written by both GoToPiss and GoToBlackball; only BlackballUpdate reads it, to
  /// launch the ball 1.9 seconds in.
  /// </summary>
  private float pisstimer;
  private float blackBall_time;

  private int redballslaunched;
  public int RedBalls_To_shoot;

  public float pissTime;

  public GameObject targetpoint;
  public GameObject player;

  public GameObject BigBlackBall;
  public GameObject RedBall;

  public GameObject ParticleShooter;

  public GameObject EmitPoint;
  public GameObject SlamPoint;

  public GameObject leftwing;
  public GameObject rightwing;

  public float timeBeforeBlackBallLaunch;
  private bool bbHasBeenLaunched;
  public bool wingswipeisdone;
  public float deadtime;

  private GameObject Hose;
  public float redball_speed;

  private bool vulnerable;

  public int Weight_InkStream;
  public int Weight_QuillMines;
  public int Weight_InkBlast;
  public int Weight_WingSlam;
  public int Weight_QuillVomit;
  public int Weight_WingSwipe;
  int total;
  public float slamtime;

  /// <summary>
  /// Refilled on every draw in ChooseRandomAttack in the order quill mines, quill vomit, ink blast,
  /// wing swipe, ink stream, wing slam; Start replaces any Inspector array with six zeros.
  /// </summary>
  public int[] arrayofweights;

  public float movebackspeed;

  public float flyspeed;

  public Transform leftFlyPoint;
  public Transform rightFlyPoint;

  public Transform leftPosition;
  public Transform rightPosition;

   GameObject global;

  [SpineAnimation]
  public string IdleAnimation;
  [SpineAnimation]
  public string WingSwipeAnimation;
  [SpineAnimation]
  public string InkSpewAnimation;
  [SpineAnimation]
  public string SlamAnimation;
  [SpineAnimation]
  public string SmallProjectilesAnimation;
  [SpineAnimation]
  public string QuillShotAnimation;
  [SpineAnimation]
  public string BigBallAnimation;
  [SpineAnimation]
  public string DefeatAnimation;
  
  [SpineAnimation]
  public string HurtAnimation;
  [SpineAnimation]
  public string RoarAnimation;
  //0 2
  //1 4
  //2 6

  public GameObject quillshot;

  /// <summary>
  /// 0, 1 or 2 during the fight; DeadUpdate raises it to 3 after the last defeat, and no branch
  /// reacts to 3.
  /// </summary>
  public int currentPhase;

  private int quillsvomited;
  public int QuillsToVomit;

  private float vomitTimer;
  public float timeBetweenVomits;

  Spine.AnimationState spineAnimationState;
  Skeleton skeleton;

  public int slamdamage;

  public int slamStuntime;

  public float closeRadius;

  public ParticleSystem slamParts;
  public GameObject quillemitpoint;
  /// <summary>
  /// Captured once when the volley starts, so every quill in it aims at the same point even if the
  /// player moves.
  /// </summary>
  private Vector3 oldPlayerLocation;

  private bool hasfiredstream;
  /// <summary>
  /// Spawns one quill at quillemitpoint and counts it; QuillVomitUpdate compares the count with
  /// QuillsToVomit to end the volley.
  /// </summary>
  private void VomitQuill() {
    Vector3 targetdir = transform.position - player.transform.position;

    //EMITQUILL AT player
    GameObject quill = Instantiate(quillshot, quillemitpoint.transform.position, Quaternion.identity);
    quill.GetComponent<quillshot>().target = oldPlayerLocation;
    quillsvomited++;
  }
  void GoToRoar() {
    global.GetComponent<SoundManager>().PlaySFX("DragonRoar", 0.95f);
    timer = Time.time;
    state = State.ROAR;
    spineAnimationState.SetAnimation(0, RoarAnimation, false);
  }

  public GameObject bigballpoint;

  void RoarUpdate() {
    // Waits until track 0 has no current entry, then draws the first attack after the boss reaches
    // its resting point.
    if (spineAnimationState.GetCurrent(0) == null) {
      ChooseRandomAttack();
    }
  }

  /// <summary>
  /// Sets only the defeat animation and state; LyingOnGroundUpdate is empty, so nothing in this
  /// class leaves LYINGONGROUND.
  /// </summary>
  public void GoToLyingOnGround() {
    global.GetComponent<SoundManager>().PlaySFX("DragonRoar", 0.95f);
    spineAnimationState.SetAnimation(0, DefeatAnimation, false);
    state = State.LYINGONGROUND;
  }
  void LyingOnGroundUpdate() {
  }

  /// <summary>
  /// Nothing fires for 1.3 s. vomitTimer was set at entry, so with timeBetweenVomits 0.5 and
  /// QuillsToVomit 3 quills fire at about 1.3, 1.8 and 2.3 s. The boss turns vulnerable in the same
  /// frame as the third, because the count is checked after firing.
  /// </summary>
  void QuillVomitUpdate() {
    if (Time.time - timer > 1.3f) {
      if (Time.time - vomitTimer > timeBetweenVomits) {
        VomitQuill();
        vomitTimer = Time.time;
      }
      if (quillsvomited >= QuillsToVomit) {
        GoToVulnerable();
      }
    }
  }
  void Start() {
    arrayofweights = new int[6];
    // Found by tag; the SoundManager, HealthSystem and EndSequence used through the fight are all
    // read from this object.
    global = GameObject.FindGameObjectWithTag("globalscripts");
    currentPhase = 0;
    state = State.NOTACTIVATED;

    spineAnimationState = SkelAni.state;
    skeleton = SkelAni.skeleton;

    // The fight starts at the right resting point. NOTACTIVATED has no case in Update, so the boss
    // idles until its state changes.
    transform.position = rightPosition.position;
  }

  /// <summary>
  /// Starts the defeat sequence only when the body's health is at or below zero; otherwise it does
  /// nothing.
  /// </summary>
  public void CheckHealth() {
    if (GetComponent<TaleTakeDamage>().health <= 0) {
      GoToDead();
    }
  }

  /// <summary>
  /// Fills six weights, sums the first initweight of them, then walks a running sum until it
  /// reaches a random value in 1..total. Each attack's chance is therefore its weight over total.
  /// </summary>
  public void ChooseRandomAttack() {
    int wingswipeweights = Weight_WingSwipe; int wingslamweights = Weight_WingSlam;
    // Closeness is measured to EmitPoint. The +1 on swipe counts from phase 1 and the +3 on slam
    // only in phase 2, because lower phases sum fewer entries.
    if (Vector3.Distance(player.transform.position, EmitPoint.transform.position) < closeRadius) {
      wingslamweights+=3;
      wingswipeweights += 1;
    }
    arrayofweights[0] = Weight_QuillMines;
    arrayofweights[1] = Weight_QuillVomit;
    arrayofweights[2] = Weight_InkBlast;
    arrayofweights[3] = wingswipeweights;
    arrayofweights[4] = Weight_InkStream;
    arrayofweights[5] = wingslamweights;

    int initweight;

    // Phase 0 draws from red balls and quill vomit. Phase 1 adds black ball and wing swipe. Phase
    // 2 adds ink stream and slam.
    if (currentPhase == 0) {
      initweight = 2;
    } else if (currentPhase == 1) {
      initweight = 4;
    } else {
      initweight = 6;
    }
    total = 0;
    for (int i = 0; i < initweight; i++) {
      total += arrayofweights[i];
    }

       //choose attack based on the total
       int rand = UnityEngine.Random.Range(1, total +1);

    int weightamount = 0;
    int j;
    // In phase 2 the first two weights stay in total but are pre-added, so the walk starts at
    // index 2 and black ball takes their share. Example weights 2,2,1,1,1,1: total is 8 and the
    // sum is 5 at j=2, so black ball wins 5 times in 8.
    if (currentPhase == 2) {
      weightamount += arrayofweights[0];
      weightamount += arrayofweights[1];
      j = 2;
    }
    else {
      j = 0;
    }
    // rand runs from 1 to total, so an index whose weight is zero is never the first to reach it. If
    // every weight is zero, no index reaches rand, j ends at initweight, and in phase 0 or 1 that
    // index is still chosen by the switch.
    for(;j < initweight; j++) {
      weightamount += arrayofweights[j];
      if (weightamount >= rand) {
                
                break;
              }
    }
        // In phase 2 a walk that runs out leaves j at 6, which falls to default and keeps the
        // current state, so the caller's state runs again.
        switch (j) {
          case 0:
            GoToRedBalls();
            break;
          case 1:
                GoToQuillVomit();
                break;
          case 2:
                GoToBlackball();
                break;
          case 3:
                GoToWingSwipe();
                break;
          case 4:
                GoToPiss();
                break;
          case 5:
                GoToSlam();
                break;
          default:
                break;
          }

  }

  void GoToQuillVomit() {
    global.GetComponent<SoundManager>().PlaySFX("DragonBreath", 0.95f);
    
    quillsvomited = 0;
    vomitTimer = Time.time;

    oldPlayerLocation = player.transform.position;

    timer = Time.time;
    state = State.QUILLVOMIT;
    spineAnimationState.SetAnimation(0, QuillShotAnimation, false);

  }

  /// <summary>
  /// The null tests use Unity's object check, so a destroyed wing is skipped rather than
  /// dereferenced.
  /// </summary>
  void MakeWingsInvuln() {
    if (leftwing) {
      leftwing.GetComponent<TaleTakeDamage>().invulnerable = true;
    }
    if (rightwing) {
      rightwing.GetComponent<TaleTakeDamage>().invulnerable = true;
    }
  }

  void MakeWingsVuln() {
    if (leftwing) {
      leftwing.GetComponent<TaleTakeDamage>().invulnerable = false;
    }
    if (rightwing) {
      rightwing.GetComponent<TaleTakeDamage>().invulnerable = false;
    }
  }
  /// <summary>
  /// Wings stay invulnerable from the start of the slam until SlamUpdate ends it after slamtime, or
  /// GoToDead ends it when the body falls.
  /// </summary>
  void GoToSlam() {
    MakeWingsInvuln();
    state = State.WINGSLAM;
    spineAnimationState.SetAnimation(0, SlamAnimation, false);
    // Invoke is not cancelled by later state changes, so the ground hit lands one second after the
    // wind-up whatever state the boss is in by then.
    Invoke("ActualSlam", 1f);
    timer = Time.time;
    global.GetComponent<SoundManager>().PlaySFX("DragonSwipe", 0.95f);

  }

  public void ActualSlam() {
    slamParts.Play();
    //detect if player is in a sphere on the ground
    if (Vector3.Distance(player.transform.position, transform.position) < closeRadius) {
      //damage player
      global.GetComponent<HealthSystem>().DecreaseHealth(slamdamage);
      //knock him back a bit
      Vector3 dif = player.transform.position - transform.position;
      // The push always has an upward part. Example: an offset of (0,-1,3) becomes (0,1,3), then
      // (0,3,3), and doubled the push is (0,6,6).
      if (dif.y < 0) {
        dif.y *= -1;
      }
      dif.y += 2f;
      PlayerStaticFuntions.Self.KnockPlayerBack(dif*2f);

      StunPlayer();
      // The three constraints share the key "HitByDragonSlam", which UnstunPlayer clears after
      // slamStuntime whole seconds.
      Invoke("UnstunPlayer", slamStuntime);
    }
  }

  void StunPlayer() {
    PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "HitByDragonSlam", true);
    PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "HitByDragonSlam", true);
    PlayerStatusManager.SetConstraint(PlayerConstraints.Jumping, "HitByDragonSlam", true);
  }

  public void UnstunPlayer() {
    PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "HitByDragonSlam", false);
    PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "HitByDragonSlam", false);
    PlayerStatusManager.SetConstraint(PlayerConstraints.Jumping, "HitByDragonSlam", false);
  }

  void SlamUpdate() {
    if (Time.time - timer > slamtime) {
      MakeWingsVuln();
      GoToVulnerable();
         }
  }
  void Update () {

    switch (state) {
      case State.REDBALLS:
        RedBallsUpdate();
        break;

      case State.BLACKBALL:
        BlackballUpdate();
        break;

      case State.VULNERABLE:
        VulnerableUpdate();
        break;

      case State.SHOOTINGPISS:
        PissUpdate();
        break;
      case State.WINGSLAM:
        SlamUpdate();
        break;
      case State.QUILLVOMIT:
        QuillVomitUpdate();
        break;
      case State.WINGSWIPE:
        WingSwipeUpdate();
        break;
      case State.FLYINGLEFT:
        FlyingLeftUpdate();
        break;
      case State.FLYINGRIGHT:
        FlyingRightUpdate();
        break;
      case State.MOVEINTOPOSITIONRIGHT:
        MoveIntoPositionRightUpdate();
        break;
      case State.MOVEINTOPOSITIONLEFT:
        MoveIntoPositionLeftUpdate();
        break;
      case State.MOVEBACKPOSITIONRIGHT:
        MoveBackPositionRightUpdate();
        break;
      case State.MOVEBACKPOSITIONLEFT:
        MoveBackPositionLeftUpdate();
        break;

      case State.ROAR:
        RoarUpdate();
        break;

      case State.LYINGONGROUND:
        LyingOnGroundUpdate();
        break;
      case State.DEAD:
        DeadUpdate();
        break;
    }

    // This runs after the state step and overwrites the body's invulnerable flag every frame, so
    // any value set elsewhere lasts at most one frame. While moving into or back to position, the
    // body stays invulnerable even with both wings down.
    if (leftwing.GetComponent<TaleTakeDamage>().health <= 0 && rightwing.GetComponent<TaleTakeDamage>().health <= 0 && state != State.MOVEBACKPOSITIONLEFT && state != State.MOVEBACKPOSITIONRIGHT && state != State.MOVEINTOPOSITIONLEFT && state != State.MOVEINTOPOSITIONRIGHT) {
      GetComponent<TaleTakeDamage>().invulnerable = false;
      GetComponent<TaleTakeDamage>().wingsaredead = true;
    } else {
      GetComponent<TaleTakeDamage>().invulnerable = true;
      GetComponent<TaleTakeDamage>().wingsaredead = false;
    }
  }

  void FlyingRightUpdate() {
    // Moves a fixed distance per frame, not scaled by Time.deltaTime, so flight speed follows
    // frame rate. The z exit test needs -forward to point toward lower z, which the rotation of 0
    // set after a left flight gives.
    transform.position += -transform.forward * flyspeed;
    if (transform.position.z < rightFlyPoint.position.z) {
      GoToMoveBackPositionRight();
      transform.rotation = Quaternion.Euler(0, 180, 0);
      //flip 180
    }
  }

  void GoToMoveIntoPositionRight() {
      state = State.MOVEINTOPOSITIONRIGHT;
  }

  void GoToMoveBackPositionRight() {
    state = State.MOVEBACKPOSITIONRIGHT;
  }

  void GoToMoveBackPositionLeft() {
    state = State.MOVEBACKPOSITIONLEFT;
  }
  /// <summary>
  /// Steps 2*flyspeed per frame toward the fly point; a step much larger than 0.6 can jump past the
  /// 0.3 arrival radius.
  /// </summary>
  void MoveIntoPositionRightUpdate() {
    Vector3 dif = rightFlyPoint.position - transform.position;
    transform.position += dif.normalized * flyspeed * 2;
    if (Vector3.Distance(transform.position, rightFlyPoint.position) < .3f) {
      GoToFlyLeft();
    }
  }

  void MoveIntoPositionLeftUpdate() {
    Vector3 dif = leftFlyPoint.position - transform.position;
    transform.position += dif.normalized * flyspeed * 2;
    if (Vector3.Distance(transform.position, leftFlyPoint.position) < .3f) {
      GoToFlyRight();
    }

  }
  void GoToFlyLeft() {
    state = State.FLYINGLEFT;
    spineAnimationState.SetAnimation(0, IdleAnimation, true);
  }

  void GoToFlyRight() {
    state = State.FLYINGRIGHT;
    spineAnimationState.SetAnimation(0, IdleAnimation, true);

  }
  void MoveBackPositionRightUpdate() {
    Vector3 dif = rightPosition.position - transform.position;
    transform.position += dif.normalized * flyspeed*2;
    if (Vector3.Distance(transform.position, rightPosition.position) < .3f) {
      GoToRoar();
      //go to roar
    }
  }

  void MoveBackPositionLeftUpdate() {
    Vector3 dif = leftPosition.position - transform.position;
    transform.position += dif.normalized * flyspeed*2;
    if (Vector3.Distance(transform.position, leftPosition.position) < .3f) {
      GoToRoar();
      //go to roar
    }
  }
  void GoToMoveIntoPositionLeft() {
    state = State.MOVEINTOPOSITIONLEFT;
  }
  void FlyingLeftUpdate() {
    transform.position += -transform.forward * flyspeed;
    if (transform.position.z > leftFlyPoint.position.z) {
      GoToMoveBackPositionLeft();
      transform.rotation = Quaternion.Euler(0,0,0);
    }
  }

  /// <summary>
  /// timer marks the moment of defeat; DeadUpdate waits deadtime from it before changing phase.
  /// </summary>
  public void GoToDead() {
    MakeWingsVuln();
    state = State.DEAD;
    player.GetComponent<ScreenShake>().Shake(0.03f, 2f);
    timer = Time.time;
  }

  void DeadUpdate() {
    float diff = Time.time - timer;
    if (currentPhase == 0 || currentPhase == 1) {
      // In the first two defeats the body drifts along forward each frame until deadtime runs out;
      // after the last one it stays in place.
      transform.position += transform.forward * flyspeed;
    }
    if (Time.time - timer > deadtime) {
      // After the first defeat, the boss enters phase 1 and flies in past the right fly point,
      // then crosses leftward to the left resting point. Phase 2 makes the same trip in the
      // opposite direction.
      if (currentPhase == 0) {
        currentPhase++;
        GoToMoveIntoPositionRight();
        ResetHealthBars();
        // Raising these makes close-range attacks likelier from phase 1 on, though slam still only
        // enters the draw in phase 2.
        Weight_WingSlam++;
        Weight_WingSwipe++;
      }
      else if (currentPhase == 1) {
        currentPhase++;
        Debug.Log("going to phase 2");
        GoToMoveIntoPositionLeft();
        ResetHealthBars();
      }
      else if (currentPhase == 2) {
        currentPhase++;
        global.GetComponent<EndSequence>().DoEndSequence();
      }
    }
  }

  /// <summary>
  /// Restores the body and both wings to starthealth and clears their hasdied flags so the next
  /// phase can be fought from full health.
  /// </summary>
  void ResetHealthBars() {
    GetComponent<TaleTakeDamage>().hasdied = false;
    GetComponent<TaleTakeDamage>().health = GetComponent<TaleTakeDamage>().starthealth;
    leftwing.GetComponent<TaleTakeDamage>().hasdied = false;
    leftwing.GetComponent<TaleTakeDamage>().health = leftwing.GetComponent<TaleTakeDamage>().starthealth;
    leftwing.GetComponent<TaleTakeDamage>().ResetTag();
    rightwing.GetComponent<TaleTakeDamage>().hasdied = false;
    rightwing.GetComponent<TaleTakeDamage>().health = rightwing.GetComponent<TaleTakeDamage>().starthealth;
    rightwing.GetComponent<TaleTakeDamage>().ResetTag();
    GetComponent<TaleTakeDamage>().isnotlyingonground = true;
  }

  /// <summary>
  /// Uses its own order, unrelated to the weight indices: 0 ink stream, 1 black ball, 2 red balls,
  /// 3 wing swipe; any other value changes nothing.
  /// </summary>
  void SetRandomAttack(int randomstate) {
    switch (randomstate) {
      case 0:
        GoToPiss();
        break;
      case 1:
        GoToBlackball();
        break;

      case 2:
        GoToRedBalls();
        break;
      case 3:
        GoToWingSwipe();
        break;

    }
  }

  void GoToPiss() {
    pisstimer = Time.time;
    timer = Time.time;
    hasfiredstream = false;
    state = State.SHOOTINGPISS;
    spineAnimationState.SetAnimation(0, InkSpewAnimation, false);


  }

  void PissUpdate() {
    // hasfiredstream flags that the stream has already fired; the particles play once, 1.1
    // seconds in.
    if (Time.time - timer > 1.1f && !hasfiredstream) {
      ParticleShooter.GetComponent<ParticleSystem>().Play();
      hasfiredstream = true;
    }
    if (spineAnimationState.GetCurrent(0) == null) {
      GoToVulnerable();
    }
  }
  void GoToBlackball() {
    global.GetComponent<SoundManager>().PlaySFX("DragonGlob", 0.95f);

    bbHasBeenLaunched = false;
    timer = Time.time;
    pisstimer = Time.time;
    spineAnimationState.SetAnimation(0, BigBallAnimation, false);
    state = State.BLACKBALL;
  }

  void BlackballUpdate() {
    if (!bbHasBeenLaunched) {
      if (Time.time - pisstimer > 1.9f) {
        LaunchBigBlack();

      }
    }
    // The state lasts 5 s from entry whatever happens to the launched ball.
    if (Time.time - timer > 5) {
      GoToVulnerable();
    }
  }
  
  void LaunchBigBlack() {
    bbHasBeenLaunched = true;

    GameObject ball = Instantiate(BigBlackBall, bigballpoint.transform.position, Quaternion.identity);
    }

  /// <summary>
  /// Shared exit of every attack; starts the vulnerable wait from this moment.
  /// </summary>
  void GoToVulnerable() {
    timer = Time.time;
    state = State.VULNERABLE;
  }

  void VulnerableUpdate() {
    // timer is not reset here, so if the draw leaves the state unchanged it is retried on the next
    // frame.
    if (Time.time - timer > vulnerabletime) {
      ChooseRandomAttack();
    }
    
  }

  void GoToWingSwipe() {
    spineAnimationState.SetAnimation(0, WingSwipeAnimation, false);

    state = State.WINGSWIPE;
    MakeWingsInvuln();
    // With int arguments Range excludes the max, giving 0 or 1, so each wing swipes half the time.
    int randwing = UnityEngine.Random.Range(0, 2);
    wingswipeisdone = false;
      if (randwing == 0) {
        if (leftwing != null) {
          leftwing.GetComponent<wing>().Swipe();
        }
      }
      else {
        if (rightwing != null) {
          rightwing.GetComponent<wing>().Swipe();
        }
      }
  }

  void WingSwipeUpdate() {
    // wingswipeisdone is public and this class only ever clears it; the swipe ends when it turns
    // true or when both wings are gone.
    if (wingswipeisdone) {
      MakeWingsVuln();
      GoToVulnerable();
    }
    else {
      if (rightwing == null && leftwing == null) {
        MakeWingsVuln();
        GoToVulnerable();
      }
    }
  }

  void GoToRedBalls() {
    global.GetComponent<SoundManager>().PlaySFX("DragonGlob", 0.95f);
    timer = Time.time;
    state = State.REDBALLS;
    redballslaunched = 0;
    spineAnimationState.SetAnimation(0, SmallProjectilesAnimation, false);

  }
  void RedBallsUpdate() {
    // Shots are spaced by timebetweenRedballs from the last one. With RedBalls_To_shoot 3 balls
    // leave at about 0.8, 1.6 and 2.4 s, and the next frame goes vulnerable.
    if (redballslaunched >= RedBalls_To_shoot) {
      GoToVulnerable();
    }
    else {
      if (Time.time - timer > timebetweenRedballs) {
        timer = Time.time;
        redballslaunched++;
        LaunchRedBall();


      }
    }
  }

  private void LaunchRedBall() {
    Instantiate(RedBall, EmitPoint.transform.position, Quaternion.identity);
  }
}
