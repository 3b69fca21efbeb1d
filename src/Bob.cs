using UnityEngine;

public class Bob : MonoBehaviour {
    public float y0;
    float t0;
    bool bobbing;
    public float amplitude=0.8f;
    public float speed = 3.5f;

    void Start() {
        bobbing = false;
        y0 = transform.position.y;
    }

    void Update()
    {
        if (bobbing==true){
            Vector3 modifiedPosition = transform.position;
            // Oscillates y0 ± amplitude; with speed 3.5 one cycle takes about 1.8 s.
            modifiedPosition.y = y0 + amplitude * Mathf.Sin(speed * (Time.time - t0));

            transform.position = modifiedPosition;
        }
    }

    public void TurnOffBobbing()
    {
        bobbing = false;
    }

    public void TurnOnBobbing()
    {
        // Recaptures the base height and starts the swing at zero, so bobbing starts around the
        // current position instead of jumping.
        y0 = transform.position.y;
        t0 = Time.time;
        bobbing = true;
    }

    public void TurnOnBobbingAfterTime(float time)
    {
        // Invoke uses the method name as a string, so renaming TurnOnBobbing breaks this silently.
        Invoke("TurnOnBobbing", time);
    }
}
