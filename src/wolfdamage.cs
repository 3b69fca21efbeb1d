/*
 * Deals contact damage and knockback to the player, then ignores further touches until
 * invincibilitytime has passed.
 */
using UnityEngine;

public class wolfdamage : MonoBehaviour {

	public float invincibilitytime;
	float timer;
	bool colliding;
	public int damagetodeal;

	GameObject global;
	GameObject Player;


	// Use this for initialization
	void Start () {
		global = GameObject.FindGameObjectWithTag("globalscripts");
		Player = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if(colliding){
			if(Time.time-timer>invincibilitytime){
				colliding=false;
			}
		}
	}
	void OnTriggerEnter(Collider other){
		if(other.tag=="Player" && !colliding){
			colliding=true;
			timer = Time.time;
			global.GetComponent<HealthSystem>().DecreaseHealth(damagetodeal);
			// Points from this object to the player, with y made non-negative and then raised by
			// 1. For example, an offset of (2,-1,0) becomes (2,2,0) before it is scaled by 1.5.
			Vector3 Direction =Player.transform.position-transform.position;
			if(Direction.y<0){
				Direction.y = Direction.y * -1;
			}
			Direction.y++;

			PlayerStaticFuntions.Self.KnockPlayerBack(Direction*1.5f);
		}
	}
}
