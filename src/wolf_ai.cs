using UnityEngine;

/// <summary>
/// Each state is timed from the moment it is entered. Idle leads to a random attack, and an attack
/// leads to idle or straight into another attack.
/// </summary>
public class wolf_ai : MonoBehaviour {

	float bitehitboxmovespeed = 0.05f;

	//amount of time spent calling forth minions
	public float MinionTime;

	//amount of time spent on great biting
	public float biteTime;
	float biteforwardtime = 0.4f;

	//amount of time to be idle
	public float idletime;

	public enum State{BITING, CALLMINIONS, IDLE};

	//the hitbox for showing how big the wolf's hitbox is when attacking
	public GameObject BiteHitBox;

	bool bitingforward;
	bool bitingback;

	float timer;

	GameObject[] minionspawners;

	public State state;

	// Use this for initialization
	void Start () {
		timer = Time.time;
		minionspawners = GameObject.FindGameObjectsWithTag("wolfspawner");
		// The wolf waits idletime before its first attack.
		GoToIdle();
		bitingforward=false;
		bitingback = false;
	}
	
	// Update is called once per frame
	void Update () {
	switch(state){
		case State.BITING:
		BiteUpdate();
		break;
		case State.CALLMINIONS:
		CallMinionsUpdate();
		break;
		case State.IDLE:
		IdleUpdate();
		break;
		default:
		break;

	}
	}

	void GoToBiting(){
		bitingforward = true;
		bitingback = false;
		timer = Time.time;
		state = State.BITING;
	}
	void GoToIdle(){
		state = State.IDLE;
		timer = Time.time;
	}
	void GoToCallMinions(){
		timer = Time.time;
		state = State.CALLMINIONS;
		// Minions spawn once, on entering the state, not every frame.
		SpawnMinions();
	}

	void BiteUpdate(){
		if(bitingforward){
			BiteHitBox.transform.position = BiteHitBox.transform.position+transform.forward*bitehitboxmovespeed;
			// The hitbox moves a fixed step each frame, so how far it reaches depends on frame
			// rate.
			if(Time.time-timer>biteforwardtime){
				bitingforward = false;
				bitingback = true;
			}
		}
		if(bitingback){
			BiteHitBox.transform.position = BiteHitBox.transform.position+-transform.forward*bitehitboxmovespeed;
		}
		if(Time.time-timer>biteTime){
			BiteHitBox.transform.localPosition=Vector3.zero;
			GoToIdle();
		}
	}

	void CallMinionsUpdate(){
		if(Time.time-timer> MinionTime){
			// After calling minions the wolf picks another attack at once, with no idle.
			ChooseRandomAttack();
		}
	}
	void IdleUpdate(){
		if(Time.time-timer>idletime){
			ChooseRandomAttack();
		}
	}

	void ChooseRandomAttack(){
		// The int Range excludes the max, so value is 0 or 1, an even split.
		int value = Random.Range(0,2);
		if(value ==0){
			GoToBiting();
		}
		else{
			GoToCallMinions();
		}
	}

	void OnTriggerEnter(Collider other){
		
	}

	void SpawnMinions(){
		for(int i =0; i < minionspawners.Length; i++){
			minionspawners[i].GetComponent<WolfSpawner>().Spawn();
		}
	}
}
