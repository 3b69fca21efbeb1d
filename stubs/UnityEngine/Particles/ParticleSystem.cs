// Stand-in for UnityEngine.ParticleSystem (Unity engine), written for the game's scripts. No particles are drawn.
// Play starts it (and the systems below it); a non-looping one stops startDelay + duration (game time) later.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startDelay, duration = 5f, startLifetime = 5f;
        public bool loop = true;
        [System.NonSerialized] bool playing; [System.NonSerialized] float started;
        [System.NonSerialized] readonly List<float> births = new List<float>();
        readonly List<Transform> planes = new List<Transform>();

        public bool isPlaying => playing && (loop || Time.time - started < startDelay + duration);
        /// <summary>
        /// Only particles added by Emit are counted. Playing emits none here, whereas a playing
        /// system in Unity spawns particles from its emission settings.
        /// </summary>
        public int particleCount => births.Count(t => Time.time - t < startLifetime);

        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) { p.playing = true; p.started = Time.time; } }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = false; }
        public void Emit(int count) { for (int i = 0; i < count; i++) births.Add(Time.time); }

        public CollisionModule collision => new CollisionModule(this);

        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }
            public void SetPlane(int index, Transform transform)
            {
                while (ps.planes.Count <= index) ps.planes.Add(null);
                ps.planes[index] = transform;
            }
            public Transform GetPlane(int index) => index < ps.planes.Count ? ps.planes[index] : null;
        }
    }
}
