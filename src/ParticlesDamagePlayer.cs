using UnityEngine;

public class ParticlesDamagePlayer : MonoBehaviour
{

	public int damage;
	public GameObject player;
	public GameObject global;

	// Use this for initialization
	void Start () {


	}
	
	// Update is called once per frame
	void Update () {
		

	}

	/// <summary>
	/// Every particle collision with a PlayerCollider-tagged object applies damage again. Health is
	/// on the global object, not the player.
	/// </summary>
	void OnParticleCollision (GameObject other)
	{


		if (other.tag == "PlayerCollider") {
			global.GetComponent<HealthSystem> ().DecreaseHealth (damage);
		}
	}

}
