/*
 * When the player enters this trigger, shows the useDoor icon and sends PlayerInRange true to the
 * parent; when the player leaves, hides the icon and sends false.
 */
using UnityEngine;

public class TransitionActivation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Player") {
            PlayerStatusManager.Self.EnableIcon(IconStates.useDoor);
            transform.parent.SendMessage ("PlayerInRange", true);
		}
	}

	void OnTriggerExit(Collider coll)
	{
		if (coll.tag == "Player") {
            PlayerStatusManager.Self.DisableIcon(IconStates.useDoor);
            transform.parent.SendMessage("PlayerInRange", false);
		}
	}
}
