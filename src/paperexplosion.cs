using UnityEngine;

public class paperexplosion : MonoBehaviour {

    ParticleSystem p;
	// Use this for initialization
	void Start () {
        // Requires a ParticleSystem on the same object.
        p = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Plays the burst each time a PlayerCollider-tagged object enters the trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "PlayerCollider")
        {
            p.Play();
        }
    }
}
