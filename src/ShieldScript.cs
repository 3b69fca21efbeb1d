/*
 * Spawns the shield prefab once as a child of this object, shifted by xaxisoffset along x. It then
 * plays the shield's particle system each time the button named by shieldbutton goes down.
 */
using UnityEngine;

public class ShieldScript : MonoBehaviour {

    public GameObject ShieldPrefab;

    public string shieldbutton;

    public float xaxisoffset;

    private GameObject shieldobj;

	// Use this for initialization
	void Start () {
        Vector3 postoinstantiate = transform.position;
        postoinstantiate.x += xaxisoffset;
        shieldobj = Instantiate(ShieldPrefab, postoinstantiate, Quaternion.identity,gameObject.transform);
        
    }
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown(shieldbutton))
        {
            DoShield();
        }
	}

    void DoShield()
    {
        shieldobj.GetComponent<ParticleSystem>().Play();
    }
}
