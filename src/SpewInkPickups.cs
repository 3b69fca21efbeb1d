/*
 * Throws ink pickups out of this object over several frames. SpewSmallInks or SpewBigInks, or the
 * T and N keys, turn on a spawn flag. While a flag is on, each frame may spawn one prefab with
 * gravity and a random impulse, and the frame is counted. Once the count passes a random limit,
 * that flag and its counter reset. Small and big bursts run separately.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpewInkPickups : MonoBehaviour {

    public GameObject smallink;
    public GameObject bigink;

    public int minNumberOfSmallInks;
    public int maxNumberOfSmallInks;

    public int minNumberOfBigInks;
    public int maxNumberOfBigInks;

    public float inkforce;

    private bool spawnsmallinks;
    private bool spawnbiginks;

    private int smallspawncounter;
    private int bigspawncounter;

    public float percentDropchance;
    public float flytime;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if(Input.GetKeyDown(KeyCode.T))
        {
            SpewSmallInks();
        }

        if(Input.GetKeyDown(KeyCode.N))
        {
            SpewBigInks();
        }


        if (spawnsmallinks)
        {
            // A percentDropchance of 0.3 spawns on about 30% of frames. A value of 1 or more
            // spawns on every frame.
            float randnum = Random.Range(0.0f, 1.0f);

            if (randnum < percentDropchance)
            {

                Vector3 randomInkForceDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                // The spawn point is up to 2 units from this object on each axis.
                Vector3 randomInkSpawnOffset = new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f));

                GameObject ink = Instantiate(smallink, transform.position + randomInkSpawnOffset, Quaternion.identity);

                ink.GetComponent<Rigidbody>().useGravity = true;
                // The impulse is a random vector (each axis in [-1,1]) times inkforce, plus 5
                // times inkforce along this object's up. With inkforce 2, the upward part is 10
                // and the random part is at most 2 per axis.
                ink.GetComponent<Rigidbody>().AddForce(randomInkForceDirection * inkforce + transform.up * 5 * inkforce, ForceMode.Impulse);
            }

            // Counts frames while the flag is on, not the pickups actually spawned.
            smallspawncounter++;
        }

        if (spawnbiginks)
        {

            float randnum = Random.Range(0.0f, 1.0f);

            if (randnum < percentDropchance)
            {

                Vector3 randomInkForceDirection = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                Vector3 randomInkSpawnOffset = new Vector3(Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f), Random.Range(-2.0f, 2.0f));

                GameObject ink = Instantiate(bigink, transform.position + randomInkSpawnOffset, Quaternion.identity);

                ink.GetComponent<Rigidbody>().useGravity = true;
                ink.GetComponent<Rigidbody>().AddForce(randomInkForceDirection * inkforce + transform.up * 5 * inkforce, ForceMode.Impulse);
            }
            bigspawncounter++;
        }

        // The limit is drawn again every frame. The int Range excludes its maximum, so the +1
        // makes maxNumberOfSmallInks reachable. With min 3 and max 5, the count must exceed 3, 4
        // or 5, whichever is drawn that frame.
        if (smallspawncounter > Random.Range(minNumberOfSmallInks, maxNumberOfSmallInks + 1) && spawnsmallinks)
        {
            spawnsmallinks = false;
            smallspawncounter = 0;
        }

        if (bigspawncounter > Random.Range(minNumberOfBigInks, maxNumberOfBigInks + 1) && spawnbiginks)
        {
            spawnbiginks = false;
            bigspawncounter = 0;
        }
    }

    public void SpewSmallInks()
    {
        spawnsmallinks = true;
    }

    public void SpewBigInks()
    {
        spawnbiginks = true;
    }
}
