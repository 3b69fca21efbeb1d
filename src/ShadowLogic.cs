/*
 * On every physics step, casts a ray straight down from this object for up to 100 units.
 */
using UnityEngine;

public class ShadowLogic : MonoBehaviour {

    public GameObject Shadow;

    // Use this for initialization
    void Start () {
		
	}
	
	void FixedUpdate () {

        RaycastHit hit;

        if (Physics.Raycast(transform.position, new Vector3(0, -1, 0), out hit, 100))
        {
        }

    }
}
