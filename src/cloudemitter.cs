/*
 * Keeps one cloud at a time: every timeToErase seconds it destroys the previous cloud and spawns a
 * random prefab, passing on speed and direction.
 */
using UnityEngine;

public class cloudemitter : MonoBehaviour {

    public bool active;
    public GameObject[] ar;
    private float timer;

    public float speed;
    public float timeToErase;
    public bool isgoingleft;

    private GameObject cloud;

	// Use this for initialization
	void Start () {
		active = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (active == true && Time.time - timer > (timeToErase)) {
			Destroy (cloud);
			ShootOutACloud ();
		}
	}

	private void ShootOutACloud(){
		timer = Time.time;
		// Range(0, 6) with ints picks 0 to 5, so ar needs at least six entries.
		int index = Random.Range (0, 6);
		cloud = Instantiate (ar [index], this.transform.position, Quaternion.identity);
        cloud.GetComponent<cloudmovement>().speed = speed;
        cloud.GetComponent<cloudmovement>().isgoingleft = isgoingleft;

	}
}
