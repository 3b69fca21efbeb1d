/*
 * Shakes the camera for a set time. Shake sets the camera constraint on PlayerStatusManager,
 * repeats DoShake every 0.01 s, and schedules EndShake after the duration. EndShake clears the
 * constraint, stops the repeat and resets is_shaking. Awake and Update take Camera.main whenever
 * cam is unset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenShake : MonoBehaviour
{
    [HideInInspector]
    public Camera cam;
    private float Magnitude;
    [HideInInspector]
    public bool is_shaking = false;

    private Vector3 origpos;

    // Use this for initialization
    void Awake()
    {
        if (cam == null)
        {
            cam = Camera.main;
        }
        origpos = cam.transform.localPosition;
        is_shaking = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(cam == null)
        {
            cam = Camera.main;
        }
    }

    void DoShake()
    {
        if (Magnitude > 0)
        {
            Vector3 pos = cam.transform.position;
            // Random.value lies in [0,1], so the offset lies in [-Magnitude, Magnitude]. With
            // Magnitude 0.5 and a value of 0.8, the offset is 0.3. Each call starts from the
            // current world position, so the offsets add up over the shake.
            float offsetY = Random.value * Magnitude * 2 - Magnitude;
            float offsetZ = Random.value * Magnitude * 2 - Magnitude;
            pos.y += offsetY;
            pos.z += offsetZ;
            cam.transform.position = pos;
        }
    }

    void EndShake()
    {
        print("end shake now");
        PlayerStatusManager.SetConstraint(PlayerConstraints.Camera, "ScreenShake", false);
        CancelInvoke("DoShake");
        is_shaking = false;
    }

    public void Shake(float amount, float duration)
    {
        print("start shake now");
        PlayerStatusManager.SetConstraint(PlayerConstraints.Camera, "ScreenShake", true);
        is_shaking = true;
        Magnitude = amount;
        InvokeRepeating("DoShake", 0, 0.01f);
        Invoke("EndShake", duration);
    }

    void MoveCamera()
    {
        cam.transform.localPosition = Random.insideUnitSphere * Magnitude + origpos;
    }
}
