using UnityEngine;

public class SetCollisionPlaneForParticles : MonoBehaviour {
    // Use this for initialization
    void Start () {
        // Looked up by name, so the floor must be named exactly "InkFloor". If it is missing, the
        // particle collision planes stay as they are.
        GameObject floor = GameObject.Find("InkFloor");
        if (floor)
        {
            Transform floorplane = floor.transform;
            // Plane slot 0 is replaced, and the ParticleSystem must exist in a child or this
            // throws.
            GetComponentInChildren<ParticleSystem>().collision.SetPlane(0, floorplane);
        }
    }
    
    // Update is called once per frame
    void Update () {
		
	}
}
