/*
 * Steers this object boids-style: each frame it adds cohesion, alignment, separation and a
 * boundary push to its right axis, then moves along that axis. Bounds come from the SpawnObjects
 * component on the object named GlobalScripts. Neighbours are the objects tagged Shark found once
 * at Start, and each must carry this component because Alignment reads their velocity.
 */
using UnityEngine;

public class flocking : MonoBehaviour {
	GameObject[] sharks;
	private bool doingthespin;

	//our variables 
	public int sharkspeed;
	public float separationdistance; 
	public float cohesiondistance;
	public float alignmentdistance;
	public float cohesionweight;
	public float separationweight;
	public float alignmentweight;
	public Vector3 velocity; 
	Vector3 previous;
	/// <summary>
	/// Set in Start by the integer Random.Range, which excludes its upper bound, so it lands
	/// between sharkspeed and sharkspeed + 9.
	/// </summary>
	public int randomspeed;

	//our skybox values 
	float rotationspeed = 300;
	float xmax;
	float xmin;
	float ymax;
	float ymin;
	float zmax;
	float zmin; 

	//our new variables for our godgiven states
	public bool dostuff; 

	void  Start () {

		GameObject tempobj = GameObject.Find ("GlobalScripts");
		xmin = tempobj.GetComponent<SpawnObjects>().xmin;
		xmax = tempobj.GetComponent<SpawnObjects>().xmax;
		ymin = tempobj.GetComponent<SpawnObjects>().ymin;
		ymax = tempobj.GetComponent<SpawnObjects>().ymax;
		zmin = tempobj.GetComponent<SpawnObjects>().zmin;
		zmax = tempobj.GetComponent<SpawnObjects>().zmax;



		doingthespin = false;
		//randomly selecting the speed distance for each object
		randomspeed = Random.Range (sharkspeed, sharkspeed + 10);

		// creating our array, putting all the objects that have same tag into our array 
		sharks = GameObject.FindGameObjectsWithTag("Shark");

		// Update stays idle until this is set; setting it false elsewhere freezes the shark.
		dostuff = true; 


	}

	public void TurnOffFishSpin()
	{
		doingthespin = false;
	}

	// Update is called once per frame
	void Update () {
		if (dostuff == false) 
		{
			return; 
		}
		// Measured from the position change since last frame and kept public so neighbours'
		// Alignment can average it.
		velocity = (transform.position - previous)/ Time.deltaTime;
		previous = transform.position;

		if (Time.timeScale == 0) {
		return;
		}

		// The steering sum changes the facing direction rather than the position, so it turns the
		// shark; the next line moves it forward at randomspeed units per second.
		transform.right +=  Cohesion () + Alignment () + Separation () + wallavoid ();
		transform.position += transform.right * Time.deltaTime * randomspeed;
	}

	Vector3 Cohesion ()
	{
		Vector3 v1 = new Vector3(0f, 0f, 0f);
		Vector3 vCenter = new Vector3(0f, 0f, 0f);
		int count = 0;

		for (int i = 0; i < sharks.Length; ++i) 
		{
			if (sharks[i] != gameObject) // skip ourselves
			{
				float d = Vector3.Distance(transform.position, sharks[i].transform.position);
				if( d < cohesiondistance)
				{
					count++;
					vCenter = vCenter + sharks[i].transform.position; 
						
				}

			}
		}

		// With no neighbour inside cohesiondistance the zero vector is returned, adding no pull.
		if (count == 0) 
		{
			return vCenter;
		}
		vCenter = vCenter/count;
		v1 = vCenter - transform.position;

		v1.Normalize();
		v1 = v1 * cohesionweight;
		return  v1;
	}

	Vector3 Separation ()
	{
		Vector3 v2 = new Vector3 (0f, 0f, 0f);
		int count = 0;

		for (int i = 0; i < sharks.Length; ++i) 
		{
			if (sharks[i] != gameObject) // skip ourselves
			{
				float d = Vector3.Distance(transform.position, sharks[i].transform.position);
				if( d < separationdistance)
				{
					count++;
					v2 = v2 + (sharks[i].transform.position - transform.position); 
						
				}

			}
		}

		if (count == 0) 
		{
			return v2;
		}
		v2 = v2/count;
		// Negating the mean offset points away from close neighbours; one neighbour 2 units along
		// +x gives (-2,0,0), normalized to (-1,0,0) times separationweight.
		v2 = v2 * -1;

		v2.Normalize();
		v2 = v2 * separationweight;
		return v2;
	}

	/// <summary>
	/// Each axis nudges back by 0.09 on its own when outside its bound; y above ymax with x below
	/// xmin gives (0.09, -0.09, 0).
	/// </summary>
	Vector3 wallavoid()
	{
	Vector3 returnvalue = new Vector3 (0f, 0f, 0f); 
		if (transform.position.y > ymax) {
		returnvalue.y = -.09f; 
		}
		if (transform.position.y < ymin) {
		returnvalue.y = .09f; 
		}
		if (transform.position.x > xmax) {
		returnvalue.x = -.09f; 
		}
		if (transform.position.x < xmin) {
		returnvalue.x = .09f; 
		}
		if (transform.position.z > zmax) {
		returnvalue.z = -.09f; 
		}
		if (transform.position.z < zmin) {
			returnvalue.z = .09f; 
		}
		 
		return returnvalue; 
	}
	Vector3 Alignment ()
	{
		Vector3 v3 = new Vector3 (0f, 0f, 0f);
		int count = 0;

		for (int i = 0; i < sharks.Length; ++i) 
		{
			if (sharks[i] != gameObject) // skip ourselves
			{
				float d = Vector3.Distance(sharks[i].transform.position, transform.position);
				if( d < alignmentdistance)
				{
					count++;
					v3 = v3 + sharks[i].GetComponent<flocking>().velocity; 
						
				}

			}
		}

		if (count == 0) {
			return v3;
		}
		v3 = v3/count;
		v3.Normalize();
		v3 = v3 * alignmentweight;
		return  v3;

		
	}



}
