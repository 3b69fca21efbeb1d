using UnityEngine;

public class CamShakeEventLogic : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShakeCamBigForXSeconds(float sec)
    {
        // Requires a CameraShake component on this same object; it is looked up on every call.
        GetComponent<CameraShake>().BigShakeStart(sec);
    }

    public void ShakeCamSmallForXSeconds(float sec)
    {
        GetComponent<CameraShake>().SmallShakeStart(sec);
    }

}
