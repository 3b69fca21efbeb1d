using UnityEngine;

// Fox state machine, on the parent of the "Fox" object. It runs circles round the player; when
// FoxConttrol picks it, it darts straight at where the player stood, and a hit knocks it along the
// player's facing. Both end after their time and it circles again.
public class Fox_AI : MonoBehaviour
{
    public enum State
    {
        CIRCLING,
        DARTING,
        TAKINGDAMAGE
    }

    public State state;
    public float circleradius;
    public float circlespeed;
    public float dartspeed;
    public float darttime;
    public float attack_hit_speed;
    public float damagetime;

    GameObject player;
    Rigidbody myRB;
    float timer;
    float statetime;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        myRB = GetComponent<Rigidbody>();
    }

    void Update()
    {
        // Stands still while the tales are stopped.
        if (GetComponent<TaleSpecialPause>().ispaused)
        {
            myRB.velocity = Vector3.zero;
            return;
        }
        if (state == State.CIRCLING)
        {
            CirclingUpdate();
        }
        else if (Time.time - timer > statetime)
        {
            state = State.CIRCLING;
        }
    }

    void CirclingUpdate()
    {
        // Runs sideways round the player while closing or opening the gap to circleradius.
        Vector3 away = transform.position - player.transform.position;
        away.y = 0;
        float dist = Vector3.Distance(away, Vector3.zero);
        away.Normalize();
        myRB.velocity = (Vector3.Cross(Vector3.up, away) + away * Mathf.Clamp(circleradius - dist, -1f, 1f)) * circlespeed;
    }

    public void GoToDarting()
    {
        Vector3 dir = player.transform.position - transform.position;
        dir.y = 0;
        dir.Normalize();
        myRB.velocity = dir * dartspeed;
        GoToTimedState(State.DARTING, darttime);
    }

    public void GoToTakeDamage()
    {
        myRB.velocity = PlayerStaticFuntions.Self.GetPlayerFacing().transform.forward * attack_hit_speed;
        GoToTimedState(State.TAKINGDAMAGE, damagetime);
    }

    void GoToTimedState(State newstate, float time)
    {
        timer = Time.time;
        statetime = time;
        state = newstate;
    }
}
