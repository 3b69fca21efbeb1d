/*
 * Fades an object out after timetofade seconds or on touching DragonFloor, destroying it when
 * alpha reaches zero or 8 seconds after start.
 */
using UnityEngine;

public class fadeaftertime : MonoBehaviour {

    private bool fading;
    private float timer;
    public float timetofade;

	// Use this for initialization
	void Start () {
        fading = false;
	    timer = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time - timer > timetofade && fading == false)
        {
            fading = true;
        }
        if(fading == true)
        {
            Color temp = GetComponent<Renderer>().material.color;
            // Alpha drops 0.008 per frame, so a full fade from 1 takes 125 frames and lasts longer
            // at lower frame rates.
            temp.a -= 0.008f;
            GetComponent<Renderer>().material.color = temp;
        }
        if(GetComponent<Renderer>().material.color.a == 0)
        {
            Destroy(this.gameObject);
        }

        // The object is destroyed 8 seconds after Start whether or not the fade has finished.
        if (Time.time - timer > 8.0f)
        {
            Destroy(this.gameObject);

        }
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "DragonFloor" && fading == false)
        {
            fading = true;
        }
    }
}
