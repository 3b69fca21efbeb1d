using UnityEngine;

/// <summary>
/// Trigger volume that switches the main camera into a lock point or back to free follow when the
/// player enters.
/// </summary>
public class CamLockSetter : MonoBehaviour {

    public CameraLockPoint LockPoint; // The SRE script for the camera component the player is currently in.

    public bool inTransHall = true; // Is the player within the Hall's confines?
    private CameraLogic cam;

    void Awake () {
        // The camera lookup is delayed 0.25 s; a player entering before then looks it up at once.
        Invoke("GetCam", 0.25f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void GetCam()
    {
        cam = GameObject.Find("Main Camera").GetComponent<CameraLogic>();
    }

    void OnTriggerEnter(Collider otherObj)
    {
        if (otherObj.tag == "Player")
        {
            print(name);
            if (cam == null) GetCam();
            // True locks the camera to LockPoint; false releases any lock.
            if (inTransHall == true)
            {
                cam.SetLockCam(LockPoint);
            }
            else {
                cam.DisableLockCam();
            }
        }
    }
}
