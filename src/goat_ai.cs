using UnityEngine;

// The goat. It answers a hit as the sloth does (see sloth_ai): its NavMeshAgent is switched off while
// it is knocked along the player's facing.
public class goat_ai : sloth_ai
{
}
