using UnityEngine;

public class ExPointBehavior : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    private void OnEnable()
    {
        transform.rotation = Quaternion.identity;
    }

    // Update is called once per frame
    void Update () {
        // Five degrees per frame, so the spin speed depends on frame rate: 300 degrees per second
        // at 60 fps.
        transform.Rotate(new Vector3(0, 5));
	}
}
