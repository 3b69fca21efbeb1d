/*
 * Runs an owl as a state machine. It patrols to a random roost point, then roosts and watches the
 * player. If the player comes within AlertDistance, it swoops in a straight line at the player's
 * position. It returns to patrol after a hit, after striking the floor, or on a timeout. Update
 * dispatches on state to a per-state update, and GoTo* methods make the transitions, some delayed
 * through Invoke. Being hit by the player pushes the owl back in TAKEDAMAGE, which then restores
 * its earlier state.
 */
using UnityEngine;

public class bird_ai : MonoBehaviour {
    private GameObject[] roostpoints;
    //how much time the owl spends at a roost point before going to patrol
    [Tooltip("How much time the owl spends at a roost point before going to patrol")]
    public float roosttime;
    [Tooltip("How much time the owl spends on the ground after failing an attack")]
    public float groundedtime;
    //number of roost points 
    int roostpointscount;

    public State state;
    [Tooltip("Speed at which the owl flies to the roost point")]
    public float FlyToRoostSpeed;
    [Tooltip("Speed at which the owl attacks")]
    public float attackspeed;
    //alert range of roosting owl to trigger attack mode
    [Tooltip("Distance at which the owl will notice the player")]
    public float AlertDistance;
    [Tooltip("When attacking, how long before the owl goes back to patrol")]
    public float attack_time;
    [Tooltip("If the owl hit the player, how long before they go back to patrol")]
    public float attackhittime;
    [Tooltip("The speed at which the owl recoils after hitting the player")]
    public float attack_hit_speed;
    [Tooltip("How long owl bobs for during patrol (when its flying to roost)")]
    public float BobPatrolTime;
    private float circleheight;
    public float damagespeed;
    public int attackdamage;
    public float damagetime;
    
    

    Transform roostpointTarget;
    float startTime;
    GameObject Player;
    Vector3 attackTarget;
	GameObject global;
    public float knockbackforce; // for knocking player back if they touch owl
    public float yboost_for_knockback;
    public float yboost_for_player_that_is_attacking_owl;
    float damagestarttime;
    public float player_hit_owl_speed;
    Vector3 attackdamagevector;
    /// <summary>
    /// The state to resume when TAKEDAMAGE ends.
    /// </summary>
    State saved;
    int roostpointindex;
    public AudioClip screechsound;
	// Use this for initialization
	void Start () {
		global = GameObject.Find ("GlobalScripts");
        Player = GameObject.FindGameObjectWithTag("Player");
        roostpoints = GameObject.FindGameObjectsWithTag("RoostPoint");
        if (roostpoints != null) {
            roostpointscount = roostpoints.Length;
		}
        // GoToPatrol runs before the closest roost point is found, so the first target only avoids
        // index 0 (the default roostpointindex). The loops below then store the closest point's
        // index, which is the one the next patrol avoids.
        GoToPatrol();
        float closestdistance = float.PositiveInfinity;
        GameObject closest = null;
        foreach (GameObject go in roostpoints)
        {
            float distance = Vector3.Distance(go.transform.position, transform.position);
            if (closestdistance > distance)
            {
                closestdistance = distance;
                closest = go;
            }
        }
        //detect closest roost point
        for(int i = 0; i < roostpoints.Length; i++)
        {
            if(roostpoints[i] == closest)
            {
                roostpointindex = i;
            }
        }
        
	}
	
	void Update () {
        if(GetComponent<TaleSpecialPause>().ispaused)
        {
            return;
        }
        switch (state)
        {
            case State.ATTACK:
                AttackUpdate();
                break;
            case State.ROOST:
                RoostUpdate();
                break;
            case State.PATROL:
                PatrolUpdate();
                break;
            case State.GROUNDED:
                GroundedUpdate();
                break;
            case State.ATTACKHIT:
                AttackHitUpdate();
                break;
            case State.TAKEDAMAGE:
                TakeDamageUpdate();
                break;
            // STUNNED freezes all movement, and it also blocks the touch knockback in
            // OnTriggerEnter.
            case State.STUNNED:
                break;
            // DEAD, and any other value, falls through to AttackUpdate.
            default:
                AttackUpdate();
                break;
        }
	}


    void TakeDamageUpdate()
    {
        // Each frame the owl moves by the x axis of the player's FacingLogic child as it was at
        // hit time, lifted by yboost_for_player_that_is_attacking_owl and multiplied by
        // player_hit_owl_speed.
        transform.position += attackdamagevector * player_hit_owl_speed;
        if(Time.time - damagestarttime > damagetime)
        {
            // Returns to the state the owl was in when the first of its hits landed.
            state = saved;
        }
    }

    public void GoToStunned()
    {
        state = State.STUNNED;
    }
    public void GoToTakeDamage()
    {
        attackdamagevector = Player.GetComponentInChildren<FacingLogic>().transform.right;
        attackdamagevector.y += yboost_for_player_that_is_attacking_owl;
        damagestarttime = Time.time;
        // Every hit restarts the timer and direction; on repeat hits saved is left alone, so it
        // never holds TAKEDAMAGE.
        if (state != State.TAKEDAMAGE)
        {
            saved = state;
        }
        state = State.TAKEDAMAGE;
    }

    void GoToPatrol()
    {
        // Bobbing lasts BobPatrolTime seconds, until HurryUp turns it off; GoToRoost turns it off
        // sooner if the roost point is reached first.
        GetComponent<Bob>().TurnOnBobbing();
        Invoke("HurryUp", BobPatrolTime);
        // With no roost points, no new target is chosen and roostpointTarget keeps its previous
        // value.
        if (roostpointscount != 0)
        {
            int randomindex = UnityEngine.Random.Range(0, roostpointscount);
            //don't target same one twice
            while(randomindex == roostpointindex && roostpointscount > 1)
            {
                randomindex = UnityEngine.Random.Range(0, roostpointscount);
                
            }
            roostpointindex = randomindex;
            transform.LookAt(roostpoints[randomindex].transform);
            roostpointTarget = roostpoints [randomindex].transform;

        }
        
        state = State.PATROL;
    }
    //called in invoke
    public void HurryUp()
    {
        GetComponent<Bob>().TurnOffBobbing();
    }
    void PatrolUpdate()
    {
        transform.LookAt(roostpointTarget);
        // Speeds here and in the other updates are distances per frame, since Time.deltaTime is
        // not applied.
        transform.position += transform.forward * FlyToRoostSpeed;
      
    }



    void OnTriggerEnter(Collider other)
    {
        // Any roost point counts, not only the targeted one, but only while patrolling.
        if (other.gameObject.CompareTag("RoostPoint") && state == State.PATROL)
        {
            GoToRoost();

        }
        if(other.gameObject.CompareTag("OwlFloor") && state == State.ATTACK)
        {
            GoToGrounded();
        }
        if (other.gameObject.CompareTag("Floor") && state == State.ATTACK)
        {
            GoToGrounded();
        }
        // The touch knockback applies in every state except STUNNED, so an attacking owl that
        // touches the player both knocks the player back and deals damage below.
        if(other.gameObject.CompareTag("PlayerCollider") && state != State.STUNNED)
        {
            // Knockback follows the owl's facing, with y made non-negative and raised by
            // yboost_for_knockback. For example, forward (0, -0.6, 0.8) with a boost of 0.5 gives
            // (0, 1.1, 0.8) before scaling by knockbackforce.
            Vector3 knockbackvector = transform.forward;
            if(knockbackvector.y < 0)
            {
                knockbackvector.y *= -1;
            }
            knockbackvector.y += yboost_for_knockback;
            PlayerStaticFuntions.Self.KnockPlayerBack(knockbackvector * knockbackforce);
        }
        if (other.gameObject.CompareTag("PlayerCollider") && state == State.ATTACK)
        {
			global.GetComponent<HealthSystem>().DecreaseHealth(attackdamage);
			global.GetComponent<DamageOverlayScript>().FadeInOutDamage();
            GoToAttackHit();
        }
    }

    //roost → attack (when player is near)
    void GoToAttack()
    {
        
        startTime = Time.time;
        //do not follow player, item can avoid attacks
        attackTarget = Player.transform.position;
        transform.LookAt(Player.transform);
        state = State.ATTACK;
        AudioSource.PlayClipAtPoint(screechsound, transform.position);
    }
    //attack
    void AttackUpdate()
    {
        transform.position += transform.forward * attackspeed;
        //after time attack, go back to patrol
        if (Time.time - startTime > attack_time)
        {
            GoToPatrol();
        }
        
    }

    
    
    void GoToRoost()
    {
        GetComponent<Bob>().TurnOffBobbing();
        startTime = Time.time;
        state = State.ROOST;
    }
   
    void RoostUpdate()
    {
        transform.LookAt(Player.transform);
        if (Vector3.Distance(Player.transform.position, transform.position) < AlertDistance)
        {
            GoToAttack();
        }
        if(Time.time - startTime > roosttime)
        {
            GoToPatrol();
        }
    }


    void GoToAttackHit()
    {
        // Nothing cancels this Invoke, so GoToPatrol still fires after attackhittime even if the
        // state has changed in the meantime.
        Invoke("GoToPatrol", attackhittime);
        state = State.ATTACKHIT;
    }
    void AttackHitUpdate()
    {
        transform.position += -transform.forward * attack_hit_speed;
        //after passed, go back to patrol
    }

    void GoToGrounded()
    {
        Invoke("GoToPatrol", groundedtime);
        state = State.GROUNDED;
    }
    void GroundedUpdate()
    {
    }
    
    
    public enum State
    {
        PATROL,
        ROOST,
        ATTACK,
        ATTACKHIT,
        GROUNDED,
        TAKEDAMAGE,
        STUNNED,
        DEAD
    }
}
