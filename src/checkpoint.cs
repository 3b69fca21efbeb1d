/*
 * Marks a respawn point: the first PlayerCollider to enter turns on the light, plays particles and
 * stores its position in RespawnCodeNet.origposition, and triggered blocks later entries.
 */
using UnityEngine;

public class checkpoint : MonoBehaviour {

    private bool triggered;
    public ParticleSystem parts;
    public Light l;
    private RespawnCodeNet res;

	// Use this for initialization
	void Start () {
	    res = FindObjectOfType<RespawnCodeNet>();
        triggered = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "PlayerCollider" && !triggered) {
            l.enabled = true;
            parts.Play();
            res.origposition = other.gameObject.transform.position;
			triggered = true;
		}
	}
}
