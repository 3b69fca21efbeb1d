using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// Holds an inspector animation name and the fields for a skeleton. Start and Update do nothing.
/// </summary>
public class PlayerForwardAnimations : MonoBehaviour {
    //completely useless script for the work I've done here so far, only useful if you're going to have paige flying towards
    //or if the camera is going in reverse
    public SkeletonAnimation SkelAni;                           //same as player animation script
    private Spine.AnimationState spineAnimationState;
    private Skeleton skeleton;

    #region Animation Names
    [SpineAnimation()]
    public string IdleForwardAni;
    #endregion

    // Use this for initialization
    void Start() {
    }

    void Update() {
    }
}
