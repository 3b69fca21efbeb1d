/*
 * Activates the barriers on the globalscripts object the first time a PlayerCollider enters this
 * trigger; hasactivated then blocks repeats until Start resets it.
 */
using UnityEngine;

public class activatebarriertrigger : MonoBehaviour {
    GameObject global;
    public bool hasactivated;
	// Use this for initialization
	void Start () {
        hasactivated = false;
        global = GameObject.FindGameObjectWithTag("globalscripts");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerCollider" && !hasactivated)
        {
            global.GetComponent<Barriers>().ActivateBarriers();
            hasactivated = true;
        }
    }
}
