/*
 * Crumbles a pillar when a collider tagged Tale enters its trigger: it plays the ink particles and
 * a sound, then spawns physics debris at intervals while fading its material. The object is
 * destroyed after finaltime seconds.
 */
using UnityEngine;

public class pillarexplode : MonoBehaviour {
    public GameObject pillarDebris;
   public  GameObject pillarDebris2;
    float timer;
    public float timeInBetweenDebris;
    public float finaltime;
    public float Turnoffmeshrend;
    public GameObject inkparticl;
    bool crumbling;
    public int countofdebris;
    int debrisSpawned;
    public float explosionforce;
    public AudioClip crumblesound;
   // Use this for initialization
    void Start()
    {
       
        crumbling = false;
    }

	
	// Update is called once per frame
	void Update () {
        if (crumbling)
        {
      

            // timer holds the last spawn time, so with a spacing of 0.1 s a piece appears on the
            // first frame more than 0.1 s after the previous one.
            if (Time.time - timer > timeInBetweenDebris)
            {

                SpawnDebris();

            }
            Color col = GetComponent<Renderer>().material.color;
            // Alpha drops 0.006 per frame, not per second, so from 1 it reaches 0 after about 167
            // frames.
            col.a -= 0.006f;
            GetComponent<Renderer>().material.color = col;

        }
        // The check is strict, so countofdebris 5 yields 6 pieces before spawning and fading stop.
        if (debrisSpawned > countofdebris)
        {
            crumbling = false;
        }
	}

    void SpawnDebris()
    {
        int debrisChoice;
        // Integer Range excludes its maximum, so the choice is 0 or 1, and each prefab is equally
        // likely.
        debrisChoice = Random.Range(0, 2);
        GameObject debris;
        if(debrisChoice == 0)
        {
             debris = Instantiate(pillarDebris, transform.position, Quaternion.identity);


        }
        else
        {
             debris = Instantiate(pillarDebris2, transform.position,Quaternion.identity);

        }
        // Both bounds are ints, so the scale is a whole number from 1 to 9.
        float randomscale = Random.Range(1, 10);

        debris.transform.localScale = new Vector3(randomscale, randomscale, randomscale);
            // x is drawn from -1 to 0, so debris flies only toward negative x, while y and z
            // spread both ways.
            Vector3 explosionDir = new Vector3(Random.Range(-1f, 0f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));

        debris.GetComponent<Rigidbody>().AddForce(explosionDir * explosionforce, ForceMode.Impulse);
        debrisSpawned++;
        timer = Time.time;

    }

    public void Crumble()
    {
        AudioSource.PlayClipAtPoint(crumblesound, this.transform.position);
        timer = Time.time;
        crumbling = true;
        Invoke("destroyThis", finaltime);
    }


    public void TurnOffMeshRend()
    {
        GetComponent<MeshRenderer>().enabled = false;
    }

    public void destroyThis()
    {
        Destroy(this.gameObject);
    }

    void ShootItOut()
    {
        inkparticl.GetComponent<ParticleSystem>().Play();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Tale")
        {
            ShootItOut();
            Crumble();
        }
    }


}
