/*
 * Runs a dash special on the player. Start locks control, movement and jumping under the name
 * BisonBasicAttack and attaches flames to the player. Update drives the player along direction
 * until bison_duration, then lifts the same locks and destroys itself. Tale objects touching it
 * take damage.
 */
using UnityEngine;

public class bisonbasic : MonoBehaviour
{
    public Vector3 direction;
    public float bison_speed;
    public float bison_duration; 

    public int bisonbasic_damage;
    public GameObject player;
	private Rigidbody playerRB;

		public GameObject flameParts;

	private float starttime;
	// Use this for initialization
	void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
		playerRB = player.GetComponent<Rigidbody> ();
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "BisonBasicAttack", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "BisonBasicAttack", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Jumping, "BisonBasicAttack", true);
        PlayerStatusManager.UsingMoveSpecial = true;
        Vector3 rot = PlayerStaticFuntions.Self.GetPlayerFacing().transform.localEulerAngles;
        // Adding 180 degrees of yaw points the flames opposite the player's facing.
        rot.y += 180;
        
        GameObject temp = Instantiate(flameParts, transform.position, Quaternion.Euler(rot));
        // The flames are parented to the player, not this object, so they follow the player and
        // outlive this object's destruction.
        temp.transform.SetParent(player.transform);

	       starttime = Time.time;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Setting velocity every frame overrides other forces on the player during the dash;
		// direction is not normalized, so its length scales the speed.
		playerRB.velocity = direction * bison_speed;
		if (Time.time - starttime > bison_duration)
        {
            PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "BisonBasicAttack", false);
            PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "BisonBasicAttack", false);
            PlayerStatusManager.SetConstraint(PlayerConstraints.Jumping, "BisonBasicAttack", false);
            PlayerStatusManager.UsingMoveSpecial = false;
            PlayerAnimationLogic.CanChangeState = true;
            Destroy(this.gameObject);

        }
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag ("Tale")) {
			other.gameObject.GetComponent<TaleTakeDamage>().TakeDamage(bisonbasic_damage);
		}
	}
}
