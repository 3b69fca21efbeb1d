/*
 * Plays the basilisk's Spine animations from a small enum. ChangeBasAnimation looks up the
 * animation name set in the inspector, sets it on a track and records the choice in CurrentBasAni.
 * When asked, it also hooks a Complete handler that starts the next step: RoarHigh leads to
 * FlapStart and then FlapLoop, EmergeHigh to IdleHigh, and Headbump to RetreatLow, whose
 * completion calls InteriorLog.RunComplete. Start must run before the first ChangeBasAnimation
 * call, since it caches the animation state and builds the handlers. Spine events raised during
 * FlapLoop play the flap particles.
 */
using UnityEngine;

using Spine;
using Spine.Unity;
using AnimationState = Spine.AnimationState;

public class BasiliskAnimationController : MonoBehaviour
{
    public SkeletonAnimation SkelAni;
    AnimationState spineAnimationState;
    Skeleton skeleton;

    #region AnimationDelegates Variables

    /// <summary>
    /// Kept in fields so the exact same delegate instance can later be removed with -=; an inline
    /// anonymous method could not be unsubscribed.
    /// </summary>
    AnimationState.TrackEntryDelegate roarIntoFlapCycleDel;
    AnimationState.TrackEntryDelegate flapStartToLoopDel;
    AnimationState.TrackEntryDelegate emergeToIdleDel;
    AnimationState.TrackEntryDelegate bonkToRunDel;
    AnimationState.TrackEntryDelegate intRetDoneDel;

    AnimationState.TrackEntryEventDelegate mainEventHandler;

    #endregion

    #region Game_Objects

    public ParticleSystem FlapPart;
    /// <summary>
    /// Only RetreatDone uses this, so it must be set before a RetreatLow chain finishes.
    /// </summary>
    public BasInteriorLogic InteriorLog;

    #endregion

    #region Type Settings

    /// <summary>
    /// Written at the end of every ChangeBasAnimation call; BasInteriorLogic compares against it so
    /// a looping animation is not restarted each frame.
    /// </summary>
    [HideInInspector]
    public BasAnimations CurrentBasAni;

    #endregion

    #region Anim Names

    /// <summary>
    /// The SpineAnimation attribute lets each name be picked in the inspector from the skeleton's
    /// animations; the switch in ChangeBasAnimation maps enum values onto these fields.
    /// </summary>
    [SpineAnimation()]
    public string IdleLowAni;
    [SpineAnimation()]
    public string IdleHighAni;
    [SpineAnimation()]
    public string WingFlapStartAni;
    [SpineAnimation()]
    public string WingFlapLoopAni;
    [SpineAnimation()]
    public string WindFlapEndAni;
    [SpineAnimation()]
    public string RoarHighAni;
    [SpineAnimation()]
    public string RetreatHighAni;
    [SpineAnimation()]
    public string RetreatLowAni;
    [SpineAnimation()]
    public string ChompLowAni;
    [SpineAnimation()]
    public string EmergeHighAni;
    [SpineAnimation()]
    public string FlinchLowAni;
    [SpineAnimation()]
    public string HeadBumpAni;

    /// <summary>
    /// When set, Start stops the whole animation state at time scale 0 until the first
    /// ChangeBasAnimation call sets the scale to its speed.
    /// </summary>
    public bool StartFrozen = true;

    #endregion

    #region Unity Functions

    void Start ()
    {
        //Initializing Delegates

        roarIntoFlapCycleDel = delegate(TrackEntry a)
        {
            // The handlers ignore the Spine arguments; each one only forwards to its chain step.
            RoarToFlapCycle();
        };

        flapStartToLoopDel = delegate(TrackEntry a)
        {
            FlapStartToLoop();
        };

        emergeToIdleDel = delegate(TrackEntry a)
        {
            EmergeToIdle();
        };

        mainEventHandler = delegate(TrackEntry a, Event b)
        {
            MainEventHandler();
        };

        bonkToRunDel = delegate(TrackEntry a)
        {
            BonkToRun();
        };

        intRetDoneDel = delegate(TrackEntry a)
        {
            RetreatDone();
        };


        //Adding Delegate
        spineAnimationState = SkelAni.state;
        skeleton = SkelAni.skeleton;
        // Each new entry starting on any track resets bones and slots to the setup pose, so values
        // keyed only by the previous animation do not linger.
        spineAnimationState.Start += delegate { skeleton.SetToSetupPose(); };
        spineAnimationState.Event += mainEventHandler;

        if (StartFrozen)
        {
            spineAnimationState.TimeScale = 0;
        }
    }
	
	void Update ()
    {
		
	}

    #endregion

    #region Spine_Animation_Functions

    /// <summary>
    /// delToRun 1 subscribes the matching chain handler for the five animations that have one; 0,
    /// or any other value, plays the animation with no follow-up. For example, (0, RoarHigh, 1f, 1)
    /// plays the roar once and, on completion, FlapStart with delToRun 1, which then loops
    /// FlapLoop.
    /// </summary>
    public void ChangeBasAnimation(int track, BasAnimations ani, float speed = 1f, int delToRun = 0)
    {
        // TimeScale belongs to the whole AnimationState, so speed changes every track, not only
        // the one passed in.
        spineAnimationState.TimeScale = speed;
        // A chain step still waiting for the animation this one replaces is dropped with it.
        spineAnimationState.Complete -= roarIntoFlapCycleDel;
        spineAnimationState.Complete -= flapStartToLoopDel;
        spineAnimationState.Complete -= emergeToIdleDel;
        spineAnimationState.Complete -= bonkToRunDel;
        spineAnimationState.Complete -= intRetDoneDel;
        // The last SetAnimation argument is the loop flag: the idle, flap loop and chomp
        // animations repeat, and all the others play once.
        switch(ani)
        {
            case BasAnimations.EmergeHigh:
                spineAnimationState.SetAnimation(track, EmergeHighAni, false);
                switch(delToRun)
                {
                    case 1:
                    {
                        spineAnimationState.Complete += emergeToIdleDel;
                        break;
                    }
                    case 0:
                    {
                        break;
                    }
                }
                break;
            case BasAnimations.RetreatHigh:
                spineAnimationState.SetAnimation(track, RetreatHighAni, false);
                break;
            case BasAnimations.RetreatLow:
                spineAnimationState.SetAnimation(track, RetreatLowAni, false);
                switch (delToRun)
                {
                    case 1:
                        {
                            // This is the last link of the run-away chain: completion goes through
                            // RetreatDone to the interior logic.
                            spineAnimationState.Complete += intRetDoneDel;
                            break;
                        }
                    case 0:
                        {
                            break;
                        }
                }
                break;
            case BasAnimations.IdleLow:
                spineAnimationState.SetAnimation(track, IdleLowAni, true);
                break;
            case BasAnimations.IdleHigh:
                spineAnimationState.SetAnimation(track, IdleHighAni, true);
                break;
            case BasAnimations.FlapStart:
                spineAnimationState.SetAnimation(track, WingFlapStartAni, false);
                switch (delToRun)
                {
                    case 1:
                        {
                            spineAnimationState.Complete += flapStartToLoopDel;
                            break;
                        }
                    case 0:
                        {
                            break;
                        }
                }
                break;
            case BasAnimations.FlapLoop:
                spineAnimationState.SetAnimation(track, WingFlapLoopAni, true);
                break;
            case BasAnimations.FlapEnd:
                spineAnimationState.SetAnimation(track, WindFlapEndAni, false);
                break;
            case BasAnimations.RoarHigh:
                spineAnimationState.SetAnimation(track, RoarHighAni, false);
                switch (delToRun)
                {
                    case 1:
                        {
                            spineAnimationState.Complete += roarIntoFlapCycleDel;
                            break;
                        }
                    case 0:
                        {
                            break;
                        }
                }
                break;
            case BasAnimations.ChompLow:
                spineAnimationState.SetAnimation(track, ChompLowAni, true);
                break;
            case BasAnimations.FlinchLow:
                spineAnimationState.SetAnimation(track, FlinchLowAni, false);
                break;
            case BasAnimations.Headbump:
                spineAnimationState.SetAnimation(track, HeadBumpAni, false);
                switch (delToRun)
                {
                    case 1:
                        {
                            spineAnimationState.Complete += bonkToRunDel;
                            break;
                        }
                    case 0:
                        {
                            break;
                        }
                }
                break;
        }

        CurrentBasAni = ani;
    }

    #endregion

    #region AnimationDelegateFunctions

    /// <summary>
    /// Runs for every Spine event on any track; the particles only fire while FlapLoop is the
    /// recorded animation, and only if a particle system is assigned.
    /// </summary>
    private void MainEventHandler()
    {
        if(CurrentBasAni == BasAnimations.FlapLoop)
        {
            if(FlapPart != null)
            {
                FlapPart.Play();
            }
        }
    }

    private void RoarToFlapCycle()
    {
        // ChangeBasAnimation has already dropped this handler, so the removal here finds nothing;
        // the other chain steps remove first.
        ChangeBasAnimation(0, BasAnimations.FlapStart, 1f, 1);
        spineAnimationState.Complete -= roarIntoFlapCycleDel;
    }
    private void FlapStartToLoop()
    {
        spineAnimationState.Complete -= flapStartToLoopDel;
        ChangeBasAnimation(0, BasAnimations.FlapLoop, 1, 0);
    }

    private void EmergeToIdle()
    {
        spineAnimationState.Complete -= emergeToIdleDel;
        ChangeBasAnimation(0, BasAnimations.IdleHigh, 1, 0);
    }

    /// <summary>
    /// Passing 1 keeps the chain going, so the retreat's completion reaches RetreatDone.
    /// </summary>
    private void BonkToRun()
    {
        spineAnimationState.Complete -= bonkToRunDel;
        ChangeBasAnimation(0, BasAnimations.RetreatLow, 1, 1);
    }

    private void RetreatDone()
    {
        spineAnimationState.Complete -= intRetDoneDel;
        InteriorLog.RunComplete();
    }

    #endregion
}
