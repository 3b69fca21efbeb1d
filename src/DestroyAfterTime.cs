using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{

    private float timer;

    public float timeToDestroy;

    // Use this for initialization
    void Start()
    {
        timer = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Measured from Start. The object lives slightly longer than timeToDestroy.
        if (Time.time - timer > timeToDestroy)
            Destroy(this.gameObject);
    }
}
