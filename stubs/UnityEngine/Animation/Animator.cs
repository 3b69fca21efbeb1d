// Stand-in for UnityEngine.Animator, AnimatorStateInfo, StateMachineBehaviour and TextAsset (Unity engine), written for the game's scripts.
// No controller asset: the host names the states with Play and attaches behaviours to them with AddBehaviour.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Keeps its parameters and current state; the state's behaviours get Enter/Exit on Play and Update each frame.
    public class Animator : Behaviour
    {
        [System.NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<(string state, StateMachineBehaviour b)> behaviours = new List<(string, StateMachineBehaviour)>();
        [System.NonSerialized] string state; // a clone starts with fresh parameters and no state

        public void SetBool(string name, bool value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public void AddBehaviour(StateMachineBehaviour behaviour, string stateName) => behaviours.Add((stateName, behaviour));

        public void Play(string stateName)
        {
            if (state != null) Each(b => b.OnStateExit(this, Info, 0));
            state = stateName;
            Each(b => b.OnStateEnter(this, Info, 0));
        }

        AnimatorStateInfo Info => new AnimatorStateInfo { name = state };
        void Each(System.Action<StateMachineBehaviour> f) { foreach (var e in behaviours.ToArray()) if (e.state == state) f(e.b); }
        void Update() { if (state != null) Each(b => b.OnStateUpdate(this, Info, 0)); }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }
}
