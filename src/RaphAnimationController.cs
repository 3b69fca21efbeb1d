/*
 * Drives a Spine skeleton for Raph: SetFacing flips it to face left or right, and
 * ChangeRaphAnimation plays one of the inspector-named clips on track 0. The first instance
 * registers itself as Self in Awake. The chosen facing and clip are recorded in static fields that
 * other code can read. Start must run before either method, since it fetches the animation state
 * and skeleton that both of them use.
 */
using UnityEngine;
using Spine.Unity;

public class RaphAnimationController : MonoBehaviour
{
    private SkeletonAnimation SkelAni;
    private Spine.AnimationState spineAnimationState;
    private Spine.Skeleton skeleton;
    private Renderer skelRend;
    public static RaphFacing CurrentRaphFacing;
    public static RaphAni CurrentRaphAnimation;

    [SpineAnimation] public string BrandishStartAni;
    [SpineAnimation] public string BrandishIdleAni;
    [SpineAnimation] public string BrandishStabAni;
    [SpineAnimation] public string BrandishEndAni;
    [SpineAnimation] public string IdleAni;
    [SpineAnimation] public string InteractionAni;
    [SpineAnimation] public string InteractionIdleAni;
    [SpineAnimation] public string LaughAni;
    [SpineAnimation] public string RunOnFoursAni;
    [SpineAnimation] public string UnconciousAni;
    [SpineAnimation] public string ShockAni;
    [SpineAnimation] public string RunTransitionAni;
    public static RaphAnimationController Self;

    private void Awake()
    {
        SkelAni = GetComponent<SkeletonAnimation>();
        skelRend = SkelAni.gameObject.GetComponent<Renderer>();

        // Only the first instance becomes Self; later instances keep running but are not reachable
        // through it.
        if (Self == null)
        {
            Self = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        spineAnimationState = SkelAni.state;
        skeleton = SkelAni.skeleton;
        // Each time a track entry starts, the skeleton returns to its setup pose, so bones keyed
        // by the previous clip but not by the new one don't keep leftover transforms.
        spineAnimationState.Start += delegate(Spine.TrackEntry trackEntry)
        {
            skeleton.SetToSetupPose();
        };
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetFacing(RaphFacing face)
    {
        // Any other RaphFacing value leaves flipX as it was but is still recorded as the current
        // facing.
        switch (face)
        {
            case RaphFacing.Right:
                skeleton.flipX = false;
                break;
            case RaphFacing.Left:
                skeleton.flipX = true;
                break;
        }
        CurrentRaphFacing = face;
    }

    public void ChangeRaphAnimation(RaphAni clip, float speed = 1)
    {
        // TimeScale applies to the whole animation state and stays until the next call, so speed
        // 0.5 plays this and any other track at half rate.
        spineAnimationState.TimeScale = speed;
        switch (clip)
        {
            case RaphAni.BrandishStart:
                spineAnimationState.SetAnimation(0, BrandishStartAni, false);
                break;
            case RaphAni.BrandishIdle:
                spineAnimationState.SetAnimation(0, BrandishIdleAni, true);
                break;
            case RaphAni.BradishStab:
                spineAnimationState.SetAnimation(0, BrandishStabAni, false);
                break;
            case RaphAni.BrandishEnd:
                spineAnimationState.SetAnimation(0, BrandishEndAni, false);
                break;
            case RaphAni.Idle:
                spineAnimationState.SetAnimation(0, IdleAni, true);
                break;
            case RaphAni.InteractionStart:
                spineAnimationState.SetAnimation(0, InteractionAni, false);
                break;
            case RaphAni.InteractionIdle:
                spineAnimationState.SetAnimation(0, InteractionIdleAni, true);
                break;
            case RaphAni.Laugh:
                spineAnimationState.SetAnimation(0, LaughAni, true);
                break;
            case RaphAni.RunOnFours:
                spineAnimationState.SetAnimation(0, RunOnFoursAni, true);
                break;
            case RaphAni.Unconcious:
                spineAnimationState.SetAnimation(0, UnconciousAni, true);
                break;
            case RaphAni.Shock:
                spineAnimationState.SetAnimation(0, ShockAni, false);
                break;
            case RaphAni.RunTransition:
                spineAnimationState.SetAnimation(0, RunTransitionAni, false);
                break;
            // An unhandled value leaves the current clip playing, but the time scale has already
            // changed and CurrentRaphAnimation still records the requested value.
            default:
                break;
        }
        CurrentRaphAnimation = clip;
    }
}
