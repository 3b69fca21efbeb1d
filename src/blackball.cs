/*
 * Launches a ball straight up while each physics step also shifts it toward where the player stood
 * at launch. Hitting DragonFloor explodes and destroys it, and touching the player deals damage
 * with an upward knockback.
 */
using UnityEngine;

public class blackball : MonoBehaviour {

    private GameObject player;

    public float strengthOfAttraction;
    public GameObject explosionParts;

    public float launchSpeed;

    public int damagetodeal;
    private GameObject global;

    public AudioClip explodesound;
    private float knockbackforce = 1;
    private float y_boost_knockback = 0.5f;

	// Use this for initialization
	void Start ()
	{
	    global = GameObject.FindGameObjectWithTag("globalscripts");
	    player = GameObject.FindGameObjectWithTag("Player");
	    GetComponent<Rigidbody>().velocity = new Vector3(0, launchSpeed, 0);
	    // Captured once, so later player movement does not steer the ball.
	    direction = player.transform.position - transform.position;
	}
	
	// Update is called once per frame
    void Update () {
        
	}

    private Vector3 direction;

	void FixedUpdate () {
        direction.Normalize();
        // The shift is a fixed distance per physics step, not scaled by time: a strength of 0.1 at
        // a 0.02-second step moves 5 units per second, on top of the rigidbody velocity.
        transform.position += strengthOfAttraction * direction;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("DragonFloor"))
        {
            Explode();
            Destroy(this.gameObject);
        }

        if (other.tag == "PlayerCollider")
        {
            DoDamage();
        }
    }

    private void DoDamage()
    {
        global.GetComponent<HealthSystem>().DecreaseHealth(damagetodeal);
        
        Vector3 knockback_direction = player.transform.position - transform.position;
        if (knockback_direction.y < 0)
        {
            knockback_direction.y *= -1;
        }
        knockback_direction.y += y_boost_knockback;
        PlayerStaticFuntions.Self.KnockPlayerBack(knockback_direction * knockbackforce);
    }

    private void Explode()
    {
        AudioSource.PlayClipAtPoint(explodesound, transform.position);
        Instantiate(explosionParts, transform.position, Quaternion.identity);
    }
}
