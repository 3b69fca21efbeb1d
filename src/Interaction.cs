using UnityEngine.Events;

// A named event in InteractionLogic's list; Perform(name) invokes it.
[System.Serializable]
public class Interaction
{
    public string InteractionName;
    public UnityEvent InteractionEvent;
}
