/*
 * Makes foxes dart at intervals: every DartTime seconds one tagged fox is picked at random. If its
 * parent's Fox_AI is circling, it is switched to darting. The tagged list is refetched each frame,
 * so the pick uses the current foxes. The x/z bounds are computed once from the foxes present at
 * start.
 */
using UnityEngine;

public class FoxConttrol : MonoBehaviour
{
    private GameObject[] foxes;

    public float DartTime;

    private float dartTimer;

    /// <summary>
    /// Start narrows these from infinities to the min and max fox positions; with no foxes they
    /// stay infinite.
    /// </summary>
    [HideInInspector]
    public float xmax = float.NegativeInfinity;
    [HideInInspector]
    public float xmin = float.PositiveInfinity;
    [HideInInspector]
    public float zmin = float.PositiveInfinity;
    [HideInInspector]
    public float zmax = float.NegativeInfinity;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        foxes = GameObject.FindGameObjectsWithTag("Fox");

        foreach (var fox in foxes)
        {
            if (fox.transform.position.x > xmax)
                xmax = fox.transform.position.x;
            if (fox.transform.position.x < xmin)
                xmin = fox.transform.position.x;
            if (fox.transform.position.z > zmax)
                zmax = fox.transform.position.z;
            if (fox.transform.position.z < zmin)
                zmin = fox.transform.position.z;
        }

        Debug.Log("xmax is " + xmax);
        Debug.Log("xmin is " + xmin);
        Debug.Log("zmin is " + zmin);
        Debug.Log("zmax is " + zmax);
    }

    // Update is called once per frame
    void Update()
    {
        foxes = GameObject.FindGameObjectsWithTag("Fox");

        // dartTimer starts at 0, so the first dart comes once Time.time passes DartTime.
        if (Time.time - dartTimer > DartTime)
        {
            MakeAFoxDart();
            dartTimer = Time.time;
        }

    }

    void MakeAFoxDart()
    {
        if (foxes.Length == 0)
        {
            return;
        }

        int randomFoxNum = UnityEngine.Random.Range(0, foxes.Length);

        GameObject randomFox = foxes[randomFoxNum];

        if (randomFox == null)
        {
            return;
        }

        if (randomFox.transform.parent.gameObject.GetComponent<Fox_AI>().state == Fox_AI.State.CIRCLING)
        {
            randomFox.transform.parent.gameObject.GetComponent<Fox_AI>().GoToDarting();
        }
    }

}
