// The host's table for the Spine stand-in (ours; Spine reads this from skeleton data): each animation's duration and events by name.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace StandIn
{
    public static class SpineClips
    {
        public static float DefaultDuration = 1f;
        static readonly Dictionary<string, Spine.Animation> clips = new Dictionary<string, Spine.Animation>();

        public static void Set(string animation, float duration, params (string name, float time)[] events) =>
            clips[animation] = new Spine.Animation(animation, duration, events);

        internal static Spine.Animation Find(string animation) =>
            clips.TryGetValue(animation, out var a) ? a : new Spine.Animation(animation, DefaultDuration, new (string, float)[0]);

        [ModuleInitializer]
        internal static void Init() => Host.ResetHooks += () => { clips.Clear(); DefaultDuration = 1f; };
    }
}
