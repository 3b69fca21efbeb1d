/*
 * Spins the object about its local up axis at rotationspeed degrees per second. Its y bobs as y0 +
 * amplitude·sin(speed·time), so with the defaults it swings 0.8 above and below its start height.
 */
using UnityEngine;

public class SpinBob : MonoBehaviour {

    public float y0;
    public float amplitude = .8f;
    public float speed = 3.5f;
    public int rotationspeed = 400;
    public Vector3 indicatorposition;

    // Use this for initialization
    void Start()
    {
        y0 = transform.position.y;
        // Stores a point one unit above the start position.
        Vector3 datpos = transform.position; datpos.y++;
        indicatorposition = datpos;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * rotationspeed);

        Vector3 pos = transform.position;

        pos.y = y0 + amplitude * Mathf.Sin(speed * Time.time);

        transform.position = pos;

    }


}
