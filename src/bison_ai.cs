/*
 * Drives a boss bison through a state machine. Update runs the handler for the current State, and
 * each GoTo method sets the state, resets the shared timer and starts a Spine animation. From IDLE
 * the bison stomps when the player is close, or roars when the player is farther away. The roar
 * leads through PRE_CHARGE into a straight charge toward where the player stood when the roar
 * began. Trigger contacts during the charge hurt the player or crash the bison into a wall, and
 * delayed effects run through Invoke.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class bison_ai : MonoBehaviour
{
    //This is the splatter effect.
    public bool useSplatter = false;
    private float lastSplatterTime = 0;
    public float splatTimeout;
    public Vector3 splatPositionOffset;

    public GameObject crashParts;

    public ParticleSystem roarParts;
    public ParticleSystem stompParts;

    public Transform playerTransform;

    public float chargespeed;
    public float stomp_damage_done;
    public float stomptime;
    private float stomptimer;
    //for roar
    public float far_player_distance;
    /// <summary>
    /// IdleUpdate tests close_player_distance before far_player_distance, so a player inside both
    /// gets a stomp; if this is not smaller than far_player_distance, the roar and charge are never
    /// chosen.
    /// </summary>
    public float close_player_distance;
    
    public GameObject global;
    public GameObject player;
    private int triggercounter;
    public enum State
    {
        IDLE,
        CHARGING,
        PRE_CHARGE,
        PAST_CHARGING,
        HIT_CHARGING,
        CLOSE_STOMPING,
        TAKINGDAMAGE,
        STUNNED,
        DEAD,
        ROAR,
        RUNNINGAWAY
    }

    public State state;
    private State saved;

    private float idletimerforstomping;

    public float TimeAfterCharging;
    private Vector3 attackdamagevector;
    public float damagetime;
    private float damagestarttime;

    public float stunned_flyback_speed;
    public float stomp_y_boost_knockback;
    public float knockbackforce;
    public float stompforce;

    private Vector3 target;

    public float chargetime;
    private float chargetimer;

    public SkeletonAnimation SkelAni;
    
    public float roartime;
    public float prechargeTime;

    [SpineAnimation]
    public string IdleAnimation;
    [SpineAnimation]
    public string PreChargeAnimation;
    [SpineAnimation]
    public string ChargeAnimation;
    [SpineAnimation]
    public string RoarAnimation;
    [SpineAnimation]
    public string WalkAnimation;
    [SpineAnimation]
    public string StompAnimation;

    private Spine.AnimationState spineAnimationState;
    private Spine.Skeleton skeleton;

    public AudioClip roar;
    public AudioClip wallcrash;

    public int damagetodeal;

    public SplatterSystem.AbstractSplatterManager bisonsplatter;

    /// <summary>
    /// Start time of the current timed state; IDLE, STUNNED, CLOSE_STOMPING, PAST_CHARGING and
    /// RUNNINGAWAY all measure against it, so each GoTo that resets it starts that state's
    /// countdown.
    /// </summary>
    private float timer;
    public float stuntime;
    private bool leftOrRight;

    public float shake_amount;
    public float shake_duration;

    void Start ()
    {
        // Both lookups run once here, so the player and the GlobalScripts object must exist when
        // the bison starts.
        player = GameObject.FindGameObjectWithTag("Player");
        global = GameObject.Find("GlobalScripts");
        spineAnimationState = SkelAni.state;
        skeleton = SkelAni.skeleton;
        // Entering IDLE with a fresh timer means the first attack check waits a full idleTime.
        GoToIdle(true);
        hasSeenplayer = false;
    }

    public void DeadFunction()
    {
        global.GetComponent<SoundManager>().PlaySFX("BisonHurt");
        // Besides the hurt sound, calls DeactivateBarriers on the global Barriers component.
        global.GetComponent<Barriers>().DeactivateBarriers();
        
    }


    public float walkspeed;
    public float runawaytime;

    public float preStompTime;

    private Vector3 dirtoplayer;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerCollider"))
        {
            // Contact during the wind-up, PRE_CHARGE, also counts as a hit, not only the charge
            // itself.
            if (state == State.CHARGING || state == State.PAST_CHARGING
                                        || state == State.PRE_CHARGE)
            {
                Vector3 knockback_direction = transform.forward;

                // Flipping a downward component and adding 0.5 keeps the push lifting the player;
                // a forward of (0, -0.2, 0.98) becomes (0, 0.7, 0.98) before knockbackforce scales
                // it.
                if (knockback_direction.y < 0)
                {
                    knockback_direction.y *= -1;
                }
                knockback_direction.y += 0.5f;
                player.GetComponent<ScreenShake>().Shake(shake_amount, shake_duration);
                
                global.GetComponent<HealthSystem>().DecreaseHealth(damagetodeal);
                global.GetComponent<DamageOverlayScript>().FadeInOutDamage();
                PlayerStaticFuntions.Self.KnockPlayerBack(knockback_direction * knockbackforce);

                // After landing a hit the bison backs away instead of continuing the charge.
                GoToRunningAway();

            }
        }

        if (other.gameObject.tag == "Wall")
        {
            // The crash leaves state unchanged, so ChargeUpdate still returns the bison to IDLE
            // once chargetime has passed since the charge began.
            if (state == State.CHARGING || state == State.PAST_CHARGING)
            {
                CrashIntoWall();
                
            }

        }
    }

    private void CrashIntoWall()
    {
        Instantiate(crashParts, transform.position, Quaternion.identity);
        AudioSource.PlayClipAtPoint(wallcrash, transform.position);
        attackdamagevector = -transform.forward;
        // The bounce goes opposite the facing at half stunned_flyback_speed with 2 added upward; a
        // speed of 10 and forward (0,0,1) give a velocity of (0, 2, -5).
        Vector3 knockback_direction = attackdamagevector * stunned_flyback_speed * 0.5f;
        
       
        knockback_direction.y += 2.0f;
        // Facing updates stop so the bounce does not turn the bison around; EnableFacingLogic
        // restores them one second later, and GoToIdle also restores them.
        GetComponent<AIFacingLogic>().dontupdate = true;
        Invoke("EnableFacingLogic",1);
        GetComponent<Rigidbody>().velocity = knockback_direction;
        
        spineAnimationState.SetAnimation(0, IdleAnimation, false);
        global.GetComponent<SoundManager>().PlaySFX("BisonHit");

    }

    public void EnableFacingLogic()
    {
        GetComponent<AIFacingLogic>().dontupdate = false;
    }
    
    
	// Update is called once per frame
	void Update ()
	{
	    // While paused, this skips the state handler, the splatter and the debug key for the
	    // frame.
	    if (GetComponent<TaleSpecialPause>().ispaused)
	    {
	        return;
	    }

        switch (state)
        {
            case State.IDLE:
                IdleUpdate();
                break;
            case State.TAKINGDAMAGE:
                DamageUpdate();
                break;
            case State.ROAR:
                RoarUpdate();
                break;
            case State.PRE_CHARGE:
                PreChargeUpdate();
                break;
            case State.CHARGING:
                ChargeUpdate();
                break;
            case State.CLOSE_STOMPING:
                StompUpdate();
                break;
            case State.PAST_CHARGING:
                PastChargingUpdate();
                break;
            case State.HIT_CHARGING:
                HitChargingUpdate();
                break;
            // No per-frame handler runs for STUNNED; the knockback velocity from GoToStunned is
            // left to physics.
            case State.STUNNED:
                break;
            case State.RUNNINGAWAY:
                RunningAwayUpdate();
                break;
        }
	    if (useSplatter && Time.time - lastSplatterTime > this.splatTimeout && GetComponent<Rigidbody>().velocity != Vector3.zero)
	    {
            Debug.Log("inside splatter");
	        lastSplatterTime = Time.time;
            bisonsplatter.Spawn(this.transform.position + this.splatPositionOffset);
	    }

        // Debug aid: pressing X logs the current state and which side AngleDir reports for the
        // player.
        if (Input.GetKeyDown(KeyCode.X))
        {
            Vector3 dirToPlayer = transform.position - player.transform.position;

            bool side = AngleDir(transform.right, dirToPlayer, Vector3.up);

            Debug.Log("state is " + state);
            Debug.Log("bison is on right side: " + side);
        } 
	}

    private void RunningAwayUpdate()
    {
        // The velocity is reapplied every frame along the direction captured in GoToRunningAway,
        // so the bison does not track the player while fleeing.
        GetComponent<Rigidbody>().velocity = dirtoplayer * walkspeed;
        if (Time.time - timer > runawaytime)
        {
            // Passing false keeps timer at the flee start, so the flee counts toward idleTime;
            // with runawaytime 3 and idleTime 2 the next attack check passes on the first idle
            // frame.
            GoToIdle(false);
        }
        
    }

    private void GoToRunningAway()
    {
        // Bison minus player points away from the player; y is zeroed before normalizing so the
        // flight stays horizontal.
        dirtoplayer = transform.position - player.transform.position;
        dirtoplayer.y = 0;
        dirtoplayer.Normalize();
        timer = Time.time;
        state = State.RUNNINGAWAY;
        spineAnimationState.SetAnimation(0, WalkAnimation, true);
    }

    private void StunnedUpdate()
    {
        if (Time.time - timer > stuntime)
        {
            GoToIdle(false);
            
        }
    }

    private void ChargeUpdate()
    {
        
        Vector3 dirToPlayer = transform.position - player.transform.position;
        
        bool current_side = AngleDir(transform.right, dirToPlayer, Vector3.up);

		// Only elapsed time ends the charge; the velocity set in GoToCharging is not refreshed
		// here.
		if (Time.time - chargetimer > chargetime)
		{
			GoToIdle(true);
		}
    }

    public void GoToStunned()
    {
		// Health is zeroed two seconds of game time later, since Invoke delays follow
		// Time.timeScale.
		Invoke("Sethealthtozero", 2);
		attackdamagevector = PlayerStaticFuntions.Self.GetPlayerFacing().transform.forward;
		Vector3 knockback_direction = attackdamagevector * stunned_flyback_speed;
		GetComponent<Rigidbody>().velocity = knockback_direction;
		timer = Time.time;
		state = State.STUNNED;
        spineAnimationState.SetAnimation(0, IdleAnimation, true);
        // Slow motion at 0.4 speed; because Invoke counts scaled time, the 0.6-second reset takes
        // about 1.5 real seconds.
        Time.timeScale = 0.4f;
        Invoke("ResetTimeScale", 0.6f);
    }

    public void Sethealthtozero()
    {
		GetComponent<TaleTakeDamage> ().health = 0;
    }

    public void ResetTimeScale()
	{ 
		Time.timeScale = 1.0f;
    }

    private void StompUpdate()
    {
        // CLOSE_STOMPING lasts stomptime from GoToStomp, while the hit itself comes separately
        // from ActualStomp after preStompTime.
        if (Time.time - timer > stomptime)
        {
            GoToIdle(true);
        }
    }

    private void RoarUpdate()
    {
        // When track 0 reports no current entry, the roar is over and the wind-up starts.
        if (spineAnimationState.GetCurrent(0) == null)
        {
            GoToPreCharge();
        }
    }

    private void GoToRoar()
    {
        global.GetComponent<SoundManager>().PlaySFX("BisonRoar");
        timer = Time.time;
        spineAnimationState.SetAnimation(0, RoarAnimation, false);
        // Particles and the roar clip wait roartime, while the BisonRoar effect plays at once.
        Invoke("PlayRoarParticles", roartime);
        Invoke("PlayRoarSound", roartime);
        state = State.ROAR;
        // Example: a bison at (0,0,0) and a player at (3,1,4) give attack (0.6, 0, 0.8) once y is
        // dropped and the vector normalized.
        target = player.transform.position;
        attack = target - transform.position;
        attack.y = 0;
        attack.Normalize();
    }

    public void PlayRoarParticles()
    {
        roarParts.Play();
    }

    private void PastChargingUpdate()
    {
        if (Time.time - timer > TimeAfterCharging)
        {
            GoToIdle(true);
        }
    }

    public float idleTime;

    private void IdleUpdate()
    {
        if (hasSeenplayer)
        {
            // After the first attack, idle becomes a chase: negating the bison-minus-player
            // direction walks the bison toward the player at walkspeed.
            dirtoplayer = transform.position - player.transform.position;
            dirtoplayer.y = 0;
            dirtoplayer.Normalize();
            GetComponent<Rigidbody>().velocity = -dirtoplayer * walkspeed;
        }
        else
        {
            // Before it has attacked, the bison wanders, picking a new direction every 2 seconds
            // at double walkspeed.
            if (Time.time - walktimer > 2.0f)
            {
                // Random.Range with int arguments excludes the upper bound, so each axis gets -1,
                // 0 or 1; the wander goes either way along x and z or stands still, and it picks
                // again every 2 seconds.
                dirtoplayer = new Vector3(Random.Range(-1, 2), 0, Random.Range(-1, 2));
                GetComponent<Rigidbody>().velocity = -dirtoplayer * walkspeed * 2;
                walktimer = Time.time;
            }

        }

        

        // Attacks are only considered after idleTime since timer; a player beyond
        // far_player_distance leaves the bison idle.
        if (Time.time - timer > idleTime)
        {
            if (Vector3.Distance(player.transform.position, transform.position) < close_player_distance)
            {
                GoToStomp();
                // hasSeenplayer is set true only here and false only in Start, so after the first
                // attack every later idle is a chase.
                hasSeenplayer = true;
            }
            else if (Vector3.Distance(player.transform.position, transform.position) < far_player_distance)
            {
                GoToRoar();
                hasSeenplayer = true;
            }
        }
    }

    private void GoToCharging()
    {

        global.GetComponent<SoundManager>().PlaySFX("BisonCharge");
        // The charge velocity is set once, so the bison runs straight along attack until the
        // charge ends or a collision changes it.
        GetComponent<Rigidbody>().velocity = attack * chargespeed;
        chargetimer = Time.time;
        state = State.CHARGING;
        spineAnimationState.SetAnimation(0, ChargeAnimation, true);
        chargeParts.Play();
        Vector3 dirToPlayer = transform.position - player.transform.position;
        // Records which side of the bison the player is on when the charge starts.
        leftOrRight = AngleDir(transform.right, dirToPlayer, Vector3.up);
    }

    private void GoToIdle(bool updateTimer)
    {
        GetComponent<AIFacingLogic>().dontupdate = false;
        // True restarts the idleTime countdown; false keeps the previous state's start time, so
        // the idle wait is shortened.
        if (updateTimer)
        {
            timer = Time.time;
        }

        // Range(-1, 1) with int arguments yields only -1 or 0 on each axis.
        dirtoplayer = new Vector3(Random.Range(-1, 1), 0, Random.Range(-1, 1));
        // With walktimer reset and velocity zeroed, the bison stands still for 2 seconds before
        // IdleUpdate's first wander pick.
        walktimer = Time.time;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        
        spineAnimationState.SetAnimation(0 ,IdleAnimation , true);
        state = State.IDLE;
    }

    private void GoToPastCharging()
    {
        timer = Time.time;
        state = State.PAST_CHARGING;
        spineAnimationState.SetAnimation(0, IdleAnimation, true);
    }


    public ParticleSystem chargeParts;

    /// <summary>
    /// Horizontal unit vector toward the player's position at roar time, set in GoToRoar and used
    /// by GoToCharging as the charge direction.
    /// </summary>
    private Vector3 attack;

    private void GoToStomp()
    {
        // ActualStomp runs after preStompTime, so the wind-up animation plays before any damage.
        Invoke("ActualStomp",preStompTime);
        
        spineAnimationState.SetAnimation(0, StompAnimation, false);
        state = State.CLOSE_STOMPING;
        timer = Time.time;

    }

    public void ActualStomp()
    {
        stompParts.Play();
        // Distance is checked again at impact, so a player who leaves close_player_distance during
        // the wind-up takes no damage.
        if (Vector3.Distance(player.transform.position, transform.position) < close_player_distance)
        {
            global.GetComponent<HealthSystem>().DecreaseHealth((int) stomp_damage_done);

            // The push is not normalized, so it grows with distance: a player 2 units away
            // horizontally gets twice the horizontal push of one 1 unit away.
            Vector3 knockback_direction = player.transform.position - transform.position;
           
            if (knockback_direction.y < 0)
            {
                knockback_direction.y *= -1;
            }
            knockback_direction.y += stomp_y_boost_knockback;
            PlayerStaticFuntions.Self.KnockPlayerBack(knockback_direction * knockbackforce);
            // UnstunPlayer releases the stun after playerstuntime, using the same constraint name.
            StunPlayer();
            Invoke("UnstunPlayer", playerstuntime);
        }
    }

    public float playerstuntime;

    private void StunPlayer()
    {
        // Each lock is set under the name HitByStomp, which UnstunPlayer passes with false to
        // clear it.
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "HitByStomp", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "HitByStomp", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Jumping, "HitByStomp", true);
    }

    public void UnstunPlayer()
    {
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "HitByStomp", false);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "HitByStomp", false);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Jumping, "HitByStomp", false);
    }

    private void DamageUpdate()
    {
        
        if (Time.time - damagestarttime > damagetime)
        {
            // Range(0, 2) with ints gives 0 or 1, an even chance of fleeing or of returning to
            // idle with the timer kept.
            int randnum = Random.Range(0,2);
            
            if (randnum == 1)
            {
                GoToRunningAway();
            }
            else
            {
                GoToIdle(false);
            }

        }
    }

    public void GoToTakeDamage()
    {
        global.GetComponent<SoundManager>().PlaySFX("BisonHit");

        // Damage interrupts only an idle bison; in any other state only the hit sound plays.
        if (state == State.IDLE)
        {
            
            GoToRunningAway();
            
        }

    }

    public void GoToPreCharge()
    {
        timer = Time.time;
        spineAnimationState.SetAnimation(0, PreChargeAnimation, false);
        state = State.PRE_CHARGE;
    }

    private void PreChargeUpdate()
    {
        // Same wait as RoarUpdate: when track 0 has no current entry, the wind-up is over and the
        // charge begins.
        if (spineAnimationState.GetCurrent(0) == null)
        {
            GoToCharging();
        }
    }
    

    private float walktimer;
    private bool hasSeenplayer;

    

    private void GoToHitCharging()
    {
        
    }

    private void HitChargingUpdate()
    {
        
    }

    public void PlayRoarSound()
    {
        AudioSource.PlayClipAtPoint(roar, transform.position);
    }
    
    /// <summary>
    /// Returns true when Cross(up, fwd) has a negative dot product with targetDir, and false
    /// otherwise, including zero; fwd (1,0,0) and up (0,1,0) give (0,0,-1), so targetDir (0,0,2)
    /// yields -2 and true.
    /// </summary>
    bool AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        Vector3 perp = Vector3.Cross(up, fwd);
        float dir = Vector3.Dot(perp, targetDir);

        if (dir >= 0.0f)
        {
            return false;
        }

        return true;

    }
}
