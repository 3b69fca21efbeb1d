using UnityEngine;

public class PixelMaskTrigger : MonoBehaviour {

    GameObject pixelMaskObject;

	void Start ()
    {
        pixelMaskObject = GameObject.Find("BigBlack_WithCircles");
    }
	
	void Update ()
    {
	
	}

    // kill the current texture and do a new texture with the new players position.
    void OnTriggerExit(Collider other)
    {
        // Redraws the mask each time a Player-tagged collider leaves this trigger. The found
        // object must carry a PixelMask.
        if(other.gameObject.tag == "Player")
        {
            pixelMaskObject.GetComponent<PixelMask>().doCircles();
        }
    }
}
