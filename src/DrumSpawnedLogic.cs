/*
 * A spawned drum gets one impulse of LaunchForce, (0, 50, 50) by default, on Start. When it
 * touches a Floor-tagged collider it becomes kinematic and plays each listed particle system.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class DrumSpawnedLogic : MonoBehaviour {

    public List<ParticleSystem> DrumPartList = new List<ParticleSystem>();

    public Vector3 LaunchForce = new Vector3(0, 50, 50);
    private bool launched;
    private Rigidbody myRB;
    
	// Use this for initialization
	void Start () {
        myRB = GetComponent<Rigidbody>();
        LaunchDrum();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void LaunchDrum()
    {
        myRB.AddForce(LaunchForce, ForceMode.Impulse);
        launched = true;
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.collider.tag == "Floor")
        {
            // Kinematic stops physics from moving it, so it stays where it landed.
            myRB.isKinematic = true;
            foreach (ParticleSystem part in DrumPartList)
            {
                part.Play();
            }
        }
    }
}
