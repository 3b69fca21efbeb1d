using UnityEngine;

// The dragon's quill: flies straight to target, set by RealDragon when it is fired, and is gone
// when it gets there.
public class quillshot : MonoBehaviour
{
    public Vector3 target;
    public float speed;

    void Update()
    {
        transform.LookAt(target);
        transform.position += transform.forward * speed * Time.deltaTime;
        if (Vector3.Distance(transform.position, target) <= speed * Time.deltaTime)
        {
            Destroy(gameObject);
        }
    }
}
