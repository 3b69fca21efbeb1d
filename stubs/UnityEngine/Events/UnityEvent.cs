// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (Unity engine), written for the game's scripts.
// The host wires listeners with AddListener, as the inspector would.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}
