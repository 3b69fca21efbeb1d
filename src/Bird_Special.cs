using UnityEngine;

// The owl's special, flown while the tales are stopped: it rises for RisingTime, then dives for
// AttackTime at the nearest "Tale" (straight down if none), hurting each one it touches, and is gone.
public class Bird_Special : MonoBehaviour
{
    public float AttackTime;
    public float RisingTime;
    public float risespeed;
    public float attackspeed;
    public int damagetodeal;

    float starttime;
    bool attacking;
    Vector3 attackdirection = Vector3.down;

    void Start()
    {
        starttime = Time.time;
    }

    void Update()
    {
        if (!attacking)
        {
            transform.position += Vector3.up * risespeed * Time.deltaTime;
            if (Time.time - starttime > RisingTime)
            {
                GoToAttack();
            }
        }
        else
        {
            transform.position += attackdirection * attackspeed * Time.deltaTime;
            if (Time.time - starttime > RisingTime + AttackTime)
            {
                Destroy(gameObject);
            }
        }
    }

    void GoToAttack()
    {
        attacking = true;
        float dist = float.PositiveInfinity;
        foreach (GameObject tale in GameObject.FindGameObjectsWithTag("Tale"))
        {
            if (Vector3.Distance(tale.transform.position, transform.position) < dist)
            {
                dist = Vector3.Distance(tale.transform.position, transform.position);
                attackdirection = (tale.transform.position - transform.position).normalized;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (attacking && other.gameObject.CompareTag("Tale"))
        {
            other.gameObject.GetComponent<TaleTakeDamage>().TakeDamage(damagetodeal);
        }
    }
}
