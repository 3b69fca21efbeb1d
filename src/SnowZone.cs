/*
 * Plays the child particle system while an object tagged Player is inside this trigger and stops
 * it when that object leaves. The particle system is looked up once, in Start.
 */
using UnityEngine;

public class SnowZone : MonoBehaviour {

    private ParticleSystem snowparts;

	// Use this for initialization
	void Start () {

        snowparts = GetComponentInChildren<ParticleSystem>();

	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            snowparts.Play();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            snowparts.Stop();
        }
    }
}
