/*
 * Sends a projectile through the Tale objects within radius of its spawn point. Start collects
 * them and heads for the first one. Each Tale it touches is destroyed, and a random remaining
 * target becomes the goal. It dies when none remain, when none were found, or after standing still
 * over a second. Dying ends the special through Special_TimeStop and destroys the object three
 * seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class fox_advanced : MonoBehaviour
{

    private List<GameObject> listofTargets;

    public float radius;
    private Vector3 currentTarget;

    private bool dead;
    public float travelspeed;
    private ParticleSystem foxparticles;
    private GameObject global;
    public int damagetodeal;


    private float timer;
    private Vector3 lastPosition;
    private bool standingstill;

	// Use this for initialization
	void Start ()
	{
	    timer = Time.time;
	    listofTargets = new List<GameObject>();
	    global = GameObject.Find("GlobalScripts");
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
        foxparticles = GetComponent<ParticleSystem>();

        foreach (Collider col in hitColliders)
		{
			if (col.gameObject.CompareTag("Tale"))
			{
				listofTargets.Add(col.gameObject);
			}
		}

        dead = false;
        // No Tale in range ends the special at once.
        if (listofTargets.Count == 0)
        {
            Die();
        }
        else
        {
            // currentTarget holds a position, not the object, so a moving target is not followed.
            currentTarget = listofTargets[0].transform.position;
        }
        
	}
	
	// Update is called once per frame
	void Update ()
	{
        if(dead == false)
        {
            transform.LookAt(currentTarget);
            // The step is clamped to the remaining distance to avoid overshooting; at travelspeed
            // 10 and a 0.02-second frame the step is 0.2, so a point 0.1 away is reached exactly.
            transform.position += transform.forward * Mathf.Clamp(Vector3.Distance(transform.position, currentTarget), 0, travelspeed * Time.deltaTime);
        }

	    // Still for more than a second means the target point was reached without a hit, so the
	    // projectile gives up.
	    if (Time.time - timer > 1 && standingstill && dead == false)
	    {
            Die();

        }

        if (lastPosition == transform.position)
        {
	        // timer is reset only on the first still frame, so it measures how long the projectile
	        // has stayed still.
	        if (standingstill == false)
	        {
                timer = Time.time;
	        
            }
            standingstill = true;
        }
	    else
	    {
	        standingstill = false;
	    }

	    lastPosition = transform.position;
	    // Unity's overloaded == treats destroyed objects as null, so this drops targets destroyed
	    // elsewhere.
	    listofTargets.RemoveAll(IsNull);

	}


	void OnTriggerEnter(Collider other)
	{
	    // Any Tale touched is destroyed, whether or not it is in the target list.
	    if (other.gameObject.CompareTag("Tale") && dead == false)
	    {
	        listofTargets.Remove(other.gameObject);
	        Destroy(other.gameObject);
	        listofTargets.RemoveAll(IsNull);
	        Debug.Log("list size is " + listofTargets.Count);
	        if (listofTargets.Count > 0)
	        {
	            Debug.Log("list 0 is " + listofTargets[0]);
	            int randomIndex = Random.Range(0, listofTargets.Count);
	            currentTarget = listofTargets[randomIndex].transform.position;
                    Debug.Log("currentTarget is" + currentTarget);
                    Debug.Log("current pos is " + transform.position);
	        }
	        else
	        {
	            Die();
	        }
	    }
	}

    private static bool IsNull(GameObject s)
    {
        return s == null;
    }

	void Die()
    {
        global.GetComponent<Special_TimeStop>().PlayerIsDoneUsingSpecial();
        foxparticles.Play();
        // Sets the material fully transparent while the particles play during the delay before
        // DestroyThis.
        GetComponent<Renderer>().material.color = Color.clear;
        dead = true;
        Invoke("DestroyThis", 3.0f);
    }

    public void DestroyThis()
    {
        Destroy(this.gameObject);
    }
}
