// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener (Unity engine), written for the game's scripts.
// Sounds are blank: a clip is a name and a length; what plays is written to StandIn.Sounds.Played.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace StandIn
{
    // Host side: the names of the clips started by Play, PlayOneShot and PlayClipAtPoint, in order.
    public static class Sounds
    {
        public static readonly List<string> Played = new List<string>();

        [ModuleInitializer]
        internal static void Init() => Host.ResetHooks += () => { Played.Clear(); UnityEngine.AudioListener.volume = 1f; };
    }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    // isPlaying holds from Play until the clip's length has passed (real time) unless loop, or until Stop/Pause.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] float time;

        public bool isPlaying => playing;
        public void Play() { if (clip == null) return; playing = true; time = 0; StandIn.Sounds.Played.Add(clip.name); }
        public void Stop() { playing = false; time = 0; }
        public void Pause() => playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) StandIn.Sounds.Played.Add(clip.name); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { if (clip != null) StandIn.Sounds.Played.Add(clip.name); }

        void Update()
        {
            if (!playing) return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length; else Stop();
        }
    }
}
