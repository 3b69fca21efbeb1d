using UnityEngine;

// The owl's basic attack: flies from origpos along direction, hurting each "Tale" it touches, and
// is gone once it is range away.
public class Bird_Basic : MonoBehaviour
{
    public Vector3 origpos;
    public Vector3 direction;
    public float speed;
    public float range;
    public int damagetodeal;

    void Start()
    {
        transform.position = origpos;
    }

    void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
        if (Vector3.Distance(origpos, transform.position) > range)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Tale"))
        {
            other.gameObject.GetComponent<TaleTakeDamage>().TakeDamage(damagetodeal);
        }
    }
}
