/*
 * At Start, if spawnsharks is set, creates amountofsharks copies of the prefab, each at a random
 * point inside the x, y and z bounds with a random rotation.
 */
using UnityEngine;

public class SpawnObjects : MonoBehaviour {
	public GameObject sharkprefab; 
	public int amountofsharks;
	public bool spawnsharks;

	public float zmax;
	public float zmin;
	public float ymax;
	public float ymin;
	public float xmax;
	public float xmin;

	void SpawnSharks()
	{
		for (int i =0 ; i < amountofsharks; i++) {
			Vector3 pos = new Vector3 (Random.Range(xmin, xmax), Random.Range(ymin, ymax), Random.Range(zmin, zmax));
			// Integer Random.Range excludes 360, so each angle is a whole degree from 0 to 359.
			Vector3 rotat = new Vector3 (Random.Range (0,360), Random.Range (0,360), Random.Range (0,360));

			Instantiate(sharkprefab, pos, Quaternion.Euler(rotat));
		}
	}

	void Awake()
	{

	}

	void Start () {
		if(spawnsharks == true)
		{
			SpawnSharks();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
