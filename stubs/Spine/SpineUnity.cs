// Stand-in for the Spine runtime's Unity side (spine-unity 3.5/3.6: SkeletonRenderer, SkeletonAnimation, SkeletonExtensions, inspector attributes), written for the game's scripts.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        // Not serialized, as in Unity: an instantiated copy gets its own skeleton and state.
        [NonSerialized] public Skeleton skeleton = new Skeleton();
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public Spine.AnimationState state = new Spine.AnimationState();

        void Update() => state.Update(Time.deltaTime);
    }

    public static class SkeletonExtensions
    {
        public static Color GetColor(this Skeleton skeleton) => new Color(skeleton.r, skeleton.g, skeleton.b, skeleton.a);
        public static void SetColor(this Skeleton skeleton, Color color) { skeleton.r = color.r; skeleton.g = color.g; skeleton.b = color.b; skeleton.a = color.a; }
    }

    // Inspector pickers in Unity; here they only mark the fields.
    public class SpineAnimation : Attribute { }
    public class SpineSlot : Attribute { }
    public class SpineAttachment : Attribute { }
}
