using UnityEngine;

// The sloth. Its NavMeshAgent drives it; a hit switches the agent off and knocks the sloth along the
// player's facing for damagetime, then gives the agent back.
public class sloth_ai : MonoBehaviour
{
    public enum State
    {
        IDLE,
        TAKINGDAMAGE
    }

    public State state;
    public float damagetime;
    public float player_hit_speed;

    Vector3 attackdamagevector;
    float damagestarttime;

    void Update()
    {
        if (GetComponent<TaleSpecialPause>().ispaused || state != State.TAKINGDAMAGE)
        {
            return;
        }
        transform.position += attackdamagevector * player_hit_speed * Time.deltaTime;
        if (Time.time - damagestarttime > damagetime)
        {
            GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            state = State.IDLE;
        }
    }

    public void GoToTakeDamage()
    {
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        attackdamagevector = PlayerStaticFuntions.Self.GetPlayerFacing().transform.forward;
        damagestarttime = Time.time;
        state = State.TAKINGDAMAGE;
    }
}
