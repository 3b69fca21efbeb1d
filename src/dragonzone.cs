/*
 * Starts the dragon boss fight the first time a PlayerCollider enters: the camera switches to boss
 * mode and the dragon picks its first attack; later entries are ignored.
 */
using UnityEngine;

public class dragonzone : MonoBehaviour {

    private bool triggered;
    public GameObject drag;
    private CameraLogic camlogi;
	// Use this for initialization
	void Start () {
	    camlogi = FindObjectOfType<CameraLogic>();
        triggered = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "PlayerCollider" && !triggered) {
            camlogi.bossfight = true;
			triggered = true;
            drag.GetComponent<RealDragon>().ChooseRandomAttack();
		}
	}
}
