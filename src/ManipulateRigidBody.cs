using UnityEngine;

public class ManipulateRigidBody : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void TurnOnKinematicAfterTime(float time)
    {
        // Invoke resolves the method by name, so renaming TurnOnKinematic stops the delayed call.
        Invoke("TurnOnKinematic", time);
    }

    public void TurnOnKinematic()
    {
        GetComponent<Rigidbody>().isKinematic = true;
    }
}
