/*
 * Creates one wolfminion prefab at this object's position each time Spawn is called.
 */
using UnityEngine;

public class WolfSpawner : MonoBehaviour {
    public GameObject wolfminion;
	public WolfSpawner()
	{

	}
	
	public void Spawn()
    {
        Instantiate(wolfminion, transform.position, Quaternion.identity);
    }
}
