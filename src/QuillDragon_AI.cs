/*
 * Runs a flying enemy as a state machine driven from Update, which does nothing while its
 * TaleSpecialPause component reports paused. While moving, it flies straight toward a random point
 * near its spawn position for flytime seconds, then starts the next attack picked by a rotating
 * index. While firing, it stands still facing where the player was, plays its particles for
 * FireTime seconds, and then goes back to moving. GoToTakeDamage pushes it along the player's
 * facing direction and resumes the earlier state after damagetime seconds.
 */
using UnityEngine;

public class QuillDragon_AI : MonoBehaviour {

	public enum State
	{
		FIRING,
		MOVING,
		TAKINGDAMAGE,
		DIVING,
		CIRCLING,
		PRE_CHARGING,
		CHARGING,
		GROUNDED
	}

	public float MovementRadius,VerticalRadius,FireTime,flyspeed;

	Vector3 movementTarget;
	Vector3 origin;
	Vector3 fireTarget;
	GameObject player;
	public ParticleSystem parts;


	public State state;

	float damagestarttime;
	public float damagetime;
    public float flytime;
	float starttime;
	Vector3 attackdamagevector;
	public float attack_hit_speed;

	int attackindex;

	State saved;

	int numberOfAttackStates = 3;

	
	void Start () {
		GetComponent<TaleSpecialPause>().ispaused = false;
		player = GameObject.FindGameObjectWithTag("Player");
		origin = transform.position;
		GoToMovement();
	}
	

	void Update () {

		if (GetComponent<TaleSpecialPause>().ispaused)
			return;

		switch(state)
		{
			case State.MOVING:
				MoveUpdate();
				break;
			case State.FIRING:
				FireUpdate();
				break;
			case State.TAKINGDAMAGE:
				TakeDamageUpdate();
				break;

		}
	}

	void TakeDamageUpdate()
	{

		// Resumes the state that was active when first hit. The hit velocity is left as it is.
		if(Time.time - damagestarttime> damagetime)
			state = saved;

	}
	public void GoToTakeDamage()
	{
		attackdamagevector = player.GetComponentInChildren<FacingLogic>().transform.forward;
		damagestarttime = Time.time;
		// Repeated hits during the stagger keep the first saved state and restart the timer, so
		// the state resumed is the one from before the first hit.
		if(state != State.TAKINGDAMAGE)
			saved = state;
		GetComponent<Rigidbody>().velocity = attackdamagevector * attack_hit_speed;
		state = State.TAKINGDAMAGE;
	}

	void AcquireNewStandingPosition()
	{
		// Picks a point uniformly inside a box around origin. For example, origin (0, 5, 0) with
		// MovementRadius 4 and VerticalRadius 1 gives x and z in -4..4 and y in 4..6.
		movementTarget = new Vector3(Random.Range(origin.x-MovementRadius, origin.x+MovementRadius),Random.Range(origin.y-VerticalRadius, origin.y+VerticalRadius),Random.Range(origin.z-MovementRadius, origin.z+MovementRadius));
		Vector3 dir = movementTarget - transform.position;
		transform.forward = dir.normalized;
	}

	void AcquireNewFireTarget()
	{
		fireTarget = player.transform.position;
		Vector3 dir = fireTarget - transform.position;
		transform.forward = dir.normalized;
	}

	void GoToFiring()
	{
		state = State.FIRING;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		starttime = Time.time;
		AcquireNewFireTarget();
		parts.Play();
	}

	void GoToMovement()
	{
		state = State.MOVING;
		// This must run before the velocity is set, because the velocity is taken from the
		// transform.forward that it sets.
		AcquireNewStandingPosition();
		GetComponent<Rigidbody>().velocity = transform.forward * flyspeed;
		parts.Stop();
		starttime = Time.time;
	}

	void MoveUpdate()
	{	
		if(Time.time-starttime > flytime)
		{
			switch(attackindex)
			{
			case 0:
				GoToFiring();
				break;

			case 1:
				GoToPreCharging();
				break;

			case 2:
				GoToCircling();
				break;

			default:
				break;
			}


			// The modulo wraps the index, so the attack order cycles 0, 1, 2, 0.
			attackindex++;
			attackindex %= numberOfAttackStates;
		}
	}

	void FireUpdate()
	{
		if(Time.time - starttime > FireTime)
			GoToMovement();
	}

	void DiveUpdate()
	{
	}
	void GoToDiving()
	{
	}

	void CirclingUpdate()
	{
	}

	void GoToCircling()
	{
	
	}

	void PreChargingUpdate()
	{
	}

	void GoToPreCharging()
	{
	}

	void ChargingUpdate()
	{

	}

	void GoToCharging()
	{

	}

	void GoToGrounded()
	{

	}

	void GroundedUpdate()
	{
	}
}
