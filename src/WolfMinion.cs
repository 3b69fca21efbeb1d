/*
 * A minion that runs at the player along the ground and explodes. Start fixes a flat direction
 * toward where the player was at spawn. Every walktime seconds, Update adds another speed along
 * that direction, so the minion speeds up in steps and never steers. It explodes on touching
 * PlayerCollider or after timetoexplode seconds; either way the player takes the damage and
 * knockback, however far away.
 */
using UnityEngine;

public class WolfMinion : MonoBehaviour {
    public float speed;
    public GameObject particles;
    GameObject Player;
    public int damageToDealToPlayer;
    GameObject global;
    Vector3 attackvector;
    public float timetoexplode;
    float timer;

    float walktimer;
    public float walktime;
	// Use this for initialization
	void Start () {
        global = GameObject.FindGameObjectWithTag("globalscripts");
        Player = GameObject.FindGameObjectWithTag("Player");
        attackvector = Player.transform.position - transform.position;
        attackvector.y = 0;
        attackvector.Normalize();
        timer = Time.time;
        walktimer = Time.time;
        GetComponent<Rigidbody>().velocity = attackvector * speed;
	}
	
	// Update is called once per frame
	void Update () {
        if(Time.time - walktimer > walktime)
        {
            GetComponent<Rigidbody>().velocity += attackvector * speed;
            walktimer = Time.time;
        }
        if (Time.time - timer > timetoexplode)
        {
            Explode();
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "PlayerCollider")
        {
            Explode();
        }
    }

    void Explode()
    {
        Instantiate(particles, transform.position, Quaternion.identity);
        global.GetComponent<HealthSystem>().DecreaseHealth(damageToDealToPlayer);
        // Knockback points from the wolf to the player, with y made non-negative and raised by 1,
        // then scaled by 1.5. For example, (2, -0.5, 0) becomes (2, 1.5, 0) and then (3, 2.25, 0).
        Vector3 knockbackvector = Player.transform.position - transform.position;
        if(knockbackvector.y < 0)
        {
            knockbackvector.y *= -1;
        }
        knockbackvector.y++;
        PlayerStaticFuntions.Self.KnockPlayerBack(knockbackvector * 1.5f);
        
        Destroy(gameObject);
    }
}
