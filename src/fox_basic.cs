/*
 * Fires a projectile at the nearest Tale object within radius at spawn; it flies to that point,
 * destroys the first Tale it touches, then plays particles and removes itself three seconds later.
 */
using UnityEngine;

public class fox_basic : MonoBehaviour {

    public float radius;
    private bool dead;
    private ParticleSystem foxparticles;
    private Vector3 target;
    public float foxprojectilespeed;

    public int damagetodeal;

	// Use this for initialization
	void Start () {

		Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
        foxparticles = GetComponent<ParticleSystem>();

	    // Starting at infinity lets the first Tale found become the nearest so far.
	    float dist = float.PositiveInfinity;

        foreach (Collider col in hitColliders)
		{
			if (col.gameObject.CompareTag("Tale"))
			{
                float tempdist = Vector3.Distance(col.gameObject.transform.position, this.transform.position);
			    if (tempdist < dist)
			    {
			        dist = tempdist;
			        target = col.gameObject.transform.position;
			    }
			}
		}


        dead = false;
        // target keeps its default zero vector when no Tale is in range, which this treats as
        // nothing to hit.
        if (target == Vector3.zero)
        {
            Die();
        }
	}
	
	// Update is called once per frame
	void Update () {
        if(dead == false)
        {
            transform.LookAt(target);
            // The projectile moves at full speed along its facing and does not stop on reaching
            // the point.
            transform.position += transform.forward * foxprojectilespeed * Time.deltaTime;
        }
    }


    void OnTriggerEnter(Collider other)
    {
        // dead blocks a second hit while the particles play before destruction.
        if (other.gameObject.CompareTag("Tale") && dead == false)
        {
            Die();
            Destroy(other.gameObject);
        }
    }

	void Die()
    {
        foxparticles.Play();
        GetComponent<Renderer>().material.color = Color.clear;
        dead = true;
        Invoke("DestroyThis", 3.0f);
    }

    public void DestroyThis()
    {
        Destroy(this.gameObject);
    }
}
