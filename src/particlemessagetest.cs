using UnityEngine;

public class particlemessagetest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Logs once per particle collision message, to show that collisions reach this object.
	/// </summary>
	void OnParticleCollision(GameObject other)
	{
        Debug.Log("g");

    }
}
