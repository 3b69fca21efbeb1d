// Stand-in for the Spine runtime's core (spine-csharp 3.5/3.6: AnimationState, TrackEntry, Animation, Event, Skeleton), written for the game's scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace Spine
{
    // Entries are set by name; time comes from SkeletonAnimation's Update. Start and End fire at once in
    // SetAnimation; Complete and Event as the entry's time passes them. A non-looping entry leaves its
    // track (End fires, GetCurrent turns null) once its duration has passed.
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;
        public float TimeScale = 1;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            var e = new TrackEntry { Animation = SpineClips.Find(animationName), Loop = loop };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var old = tracks[trackIndex];
            tracks[trackIndex] = e;
            if (old != null) End?.Invoke(old);
            if (tracks[trackIndex] == e) Start?.Invoke(e);
            return e;
        }

        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var e = tracks[i];
                if (e == null) continue;
                // Times within 0.1 ms count as reached, so float sums of frame times do not slip a frame.
                float now = Math.Max(0, e.TrackTime + delta * TimeScale), lo = e.lastTime, hi = now + 1e-4f, d = e.Animation.Duration;
                e.TrackTime = now; e.lastTime = hi;
                if (hi <= lo) continue;
                var due = new List<(float at, string name, float time)>();
                if (d <= 0) due.Add((hi, null, 0));
                else for (int k = e.Loop ? Math.Max(0, (int)(lo / d)) : 0, k1 = e.Loop ? (int)(hi / d) : 0; k <= k1; k++)
                {
                    foreach (var (name, time) in e.Animation.events) due.Add((k * d + time, name, time));
                    due.Add(((k + 1) * d, null, d));
                }
                foreach (var (at, name, time) in due.Where(x => x.at > lo && x.at <= hi).OrderBy(x => x.at).ThenBy(x => x.name == null))
                {
                    if (tracks[i] != e) break;
                    if (name == null) Complete?.Invoke(e);
                    else Event?.Invoke(e, new Event(time, new EventData(name)));
                }
                if (tracks[i] == e && !e.Loop && hi >= d) { tracks[i] = null; End?.Invoke(e); }
            }
        }
    }

    public class TrackEntry
    {
        public Animation Animation;
        public bool Loop;
        public float TrackTime;
        internal float lastTime = -1;
    }

    public class Animation
    {
        public readonly string Name;
        public readonly float Duration;
        internal readonly (string name, float time)[] events;
        internal Animation(string name, float duration, (string, float)[] events) { Name = name; Duration = duration; this.events = events; }
    }

    public class Event
    {
        public readonly EventData Data;
        public readonly float Time;
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    public class EventData
    {
        public readonly string Name;
        public EventData(string name) { Name = name; }
    }

    public class Skeleton
    {
        public bool flipX;
        internal float r = 1, g = 1, b = 1, a = 1;
        // No bones or slots are modelled, so there is no pose to put back.
        public void SetToSetupPose() { }
    }
}
