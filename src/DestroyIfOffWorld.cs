using UnityEngine;

public class DestroyIfOffWorld : MonoBehaviour {

    public float ybound;

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		// Compares world-space height against ybound.
		if (transform.position.y < ybound)
        {
            Destroy(this.gameObject);
        }
	}
}
