using UnityEngine;

/// <summary>
/// Moves the cloud speed units along its forward axis every frame, so the drift depends on frame
/// rate.
/// </summary>
public class cloudmovement : MonoBehaviour {

    public bool isgoingleft;
    public float speed;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (isgoingleft == false) {
			transform.position += -transform.forward * speed;
		} else {
			transform.position += transform.forward * speed;
		}
	}
}
