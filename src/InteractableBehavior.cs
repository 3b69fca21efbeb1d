using UnityEngine;

// Base of things the player interacts with. NextEvent moves on to the next event and says whether
// there was one; a plain interactable has none.
public class InteractableBehavior : MonoBehaviour
{
    public bool canNextEvent = false;

    public virtual bool NextEvent()
    {
        return false;
    }
}
