/*
 * Swings a dragon wing out and back when Swipe is called, and hurts and knocks back the player it
 * touches during the swing. Update rotates the wing about its local x axis at speedofswipe degrees
 * per second for timeofswipe seconds, then reverses for the same time. At the end it sets
 * wingswipeisdone on the RealDragon of dragonMain.
 */
using UnityEngine;

public class wing : MonoBehaviour {

	public int health;
	public float speedofswipe;
	public float timeofswipe;

	public GameObject dragonMain;

	private bool swiping = false;

	private float timer;

	private bool forward;
	private GameObject player;

	private bool isHittingPlayer = false;
	private float timerForHit;


	public float camshakeamount;
	public float camshakeduration;
	public int damagetodeal;
	public float knockbackforce;

	private GameObject global;
	// Use this for initialization
	void Start () {
		global = GameObject.Find("GlobalScripts");
		player = GameObject.FindGameObjectWithTag("Player");
	}

	// Update is called once per frame
	void Update () {
	if(swiping){
			if(forward){
				if(gameObject.name =="rightwing"){
					transform.Rotate(Vector3.left*Time.deltaTime*speedofswipe);
				}
                else{
                    transform.Rotate(Vector3.left*Time.deltaTime*speedofswipe);
                    }
				// Restarting timer here makes the return stroke last as long as the outward one,
				// which brings the wing back near its starting angle.
				if(Time.time-timer>timeofswipe){
					forward = false;
					timer = Time.time;
				}
			}
			else{
				if(gameObject.name =="rightwing"){
					transform.Rotate(Vector3.left*Time.deltaTime*-speedofswipe);
				}
                else{
                    transform.Rotate(Vector3.left*Time.deltaTime*-speedofswipe);
                    }
				if(Time.time-timer>timeofswipe){
					swiping = false;
					dragonMain.GetComponent<RealDragon>().wingswipeisdone = true;
				}
			}
		}
	}
	

    
	public void Swipe(){
        Debug.Log("Swipe");
		timer = Time.time;
		swiping = true;
		forward = true;
	}
	void OnTriggerEnter(Collider other) {
        if(other.gameObject.tag=="Player"&&swiping)
        {
            // Knockback follows the wing's facing, with the vertical part made non-negative and
            // raised by 0.5. For example, a forward of (0,-0.6,0.8) becomes (0,1.1,0.8) before it
            // is scaled by knockbackforce.
            Vector3 KBDir = transform.forward;
            if(KBDir.y<0)
            {
                KBDir.y *= -1;
            }
            KBDir.y += .5f;
            player.GetComponent<ScreenShake>().Shake(camshakeamount, camshakeduration);
            Debug.Log("knockback vector is " + KBDir);
            global.GetComponent<HealthSystem>().DecreaseHealth(damagetodeal);
            global.GetComponent<DamageOverlayScript>().FadeInOutDamage();
            PlayerStaticFuntions.Self.KnockPlayerBack(KBDir * knockbackforce);
        }
       
    }
	

		
}
