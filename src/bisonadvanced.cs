/*
 * Moves a projectile along its forward axis at speed; after duration seconds it tells
 * Special_TimeStop the player's special is over and destroys itself.
 */
using UnityEngine;

public class bisonadvanced : MonoBehaviour {

    private float starttime;
    public float speed;
    public float duration;
    private GameObject global;

    public int damagetodeal;

	// Use this for initialization
	void Start ()
	{
	    global = GameObject.Find("GlobalScripts");
	    GetComponent<Rigidbody>().velocity = transform.forward * speed;
	    starttime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - starttime > duration)
		{
		    global.GetComponent<Special_TimeStop>().PlayerIsDoneUsingSpecial();
			Destroy(this.gameObject);
		}
	}
}
