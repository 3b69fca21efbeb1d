/*
 * Turns presses into creature attacks that spend ink. Update checks each enabled creature in turn.
 * When its input goes down this frame and InkSystem on the global object holds enough ink, it
 * deducts inktouse_basic or inktouse_adv, spawns the prefab and plays splatSound here. Specials
 * first freeze creatures through Special_TimeStop, and the owl special also schedules their
 * release.
 */
using UnityEngine;

public class TaleWeaponsScript : MonoBehaviour {

    public GameObject OwlPrefabBasic;
    public GameObject OwlPrefabAdvanced;

    public GameObject BisonPrefabBasic;
    public GameObject BisonPrefabAdvanced;

    public GameObject FoxPrefabBasic;
    public GameObject FoxPrefabAdvanced;

    public bool OwlEnabled;
    public bool BisonEnabled;
    public bool RatEnabled;
    public bool JellyFishEnabled;
    public bool FoxEnabled;
    public bool CrocodileEnabled;

    public float BisonSpecialTime;
    public float OwlSpecialTime;
    public float RatSpecialTime;
    public float CrocodileSpecialTime;
    public float FoxSpecialTime;
    public float JellyfishSpecialTime;

    public string BasicButton;
    public string SpecialButton;
    public int inktouse_basic;
    public int inktouse_adv;

    public GameObject global;

    public SplatterSystem.AbstractSplatterManager splatter;
    public Vector3 splatPositionOffset;
    public AudioClip splatSound;

    public void DisableTales()
    {
        OwlEnabled = false;
        BisonEnabled = false;
        RatEnabled = false;
        JellyFishEnabled = false;
        FoxEnabled = false;
        CrocodileEnabled = false;
    }
	// Use this for initialization
	void Start () {

        // The object named GlobalScripts must carry InkSystem and Special_TimeStop. The checks in
        // Update fetch InkSystem from it every frame.
        global = GameObject.Find("GlobalScripts");

        // Only the owl flag is cleared at start; the other flags keep their inspector values.
        OwlEnabled = false;
	}
    
    public bool BasicIsPressed()
    {
        // GetButtonDown is true only on the frame the button goes down. If several creatures are
        // enabled, one press fires each of them, and the ink balance is checked and charged
        // separately for each.
        if(Input.GetButtonDown(BasicButton))
        {
            return true;
        }
        return false;
    }

    public bool SpecialIsPressed()
    {
        if(Input.GetButtonDown(SpecialButton))
        {
            return true;
        }
        return false;
    }

    

	// Update is called once per frame
	void Update () {

        // Basic Attacks
        if (OwlEnabled && BasicIsPressed() == true && global.GetComponent<InkSystem>().currentink >= inktouse_basic)
        {
            // Ink is deducted before the attack spawns.
            global.GetComponent<InkSystem>().DecreaseInk(inktouse_basic);
            FireOwlBasic();
            AudioSource.PlayClipAtPoint(splatSound, transform.position);
        }
        else { }
        //Special Attack
        if (OwlEnabled && SpecialIsPressed() == true && global.GetComponent<InkSystem>().currentink >= inktouse_adv)
        {
            global.GetComponent<InkSystem>().DecreaseInk(inktouse_adv);
            FireOwlAdvanced();

            AudioSource.PlayClipAtPoint(splatSound, transform.position);
        }

        if (BisonEnabled && BasicIsPressed() == true && global.GetComponent<InkSystem>().currentink >= inktouse_basic)
        {
            global.GetComponent<InkSystem>().DecreaseInk(inktouse_basic);
            FireBisonBasic();
            AudioSource.PlayClipAtPoint(splatSound, transform.position);
        }
        // The bison special is on the O key and neither checks nor deducts ink.
        if(BisonEnabled && Input.GetKeyDown(KeyCode.O))
        {
            FireBisonAdvanced();
            AudioSource.PlayClipAtPoint(splatSound, transform.position);
        }

        // Fox attacks read the fixed keys O and E rather than BasicButton and SpecialButton. With
        // bison and fox both enabled, O fires both.
        if (FoxEnabled && Input.GetKeyDown(KeyCode.O) && global.GetComponent<InkSystem>().currentink >= inktouse_basic)
        {
            global.GetComponent<InkSystem>().DecreaseInk(inktouse_basic);
            FireFoxBasic();
            AudioSource.PlayClipAtPoint(splatSound, transform.position);
        }
        if (FoxEnabled && Input.GetKeyDown(KeyCode.E) && global.GetComponent<InkSystem>().currentink >= inktouse_adv)
        {
            global.GetComponent<InkSystem>().DecreaseInk(inktouse_adv);
            FireFoxAdvanced();
            AudioSource.PlayClipAtPoint(splatSound, transform.position);
        }
    }

    void FireOwlAdvanced()
    {
        // Creatures are frozen at once, before the owl spawns.
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial();

        GameObject owl = Instantiate(OwlPrefabAdvanced, gameObject.GetComponentInChildren<FacingLogic>().gameObject.transform.position, Quaternion.identity);

        // The delay comes from Bird_Special on the prefab asset, not on the spawned owl. With
        // AttackTime 2 and RisingTime 1, creatures resume after 3 s.
        global.GetComponent<Special_TimeStop>().StopSpecialAfterTime(OwlPrefabAdvanced.GetComponent<Bird_Special>().AttackTime + OwlPrefabAdvanced.GetComponent<Bird_Special>().RisingTime);

    }

    void FireOwlBasic()
    {
        GameObject owl = Instantiate(OwlPrefabBasic, transform.position, Quaternion.identity);
        // Start point and travel direction both come from the FacingLogic child.
        owl.GetComponent<Bird_Basic>().origpos = gameObject.GetComponentInChildren<FacingLogic>().gameObject.transform.position;
        // The owl travels along the facing object's forward vector.
        owl.GetComponent<Bird_Basic>().direction = gameObject.GetComponentInChildren<FacingLogic>().gameObject.transform.forward;
    }

    void FireBisonBasic()
    {
        // The player's animation state stays locked until the dash ends (bisonbasic).
        PlayerAnimationLogic.CanChangeState = false;


        // Adding 180 to the facing object's local yaw turns the bison's model the opposite way.
        // Its movement still uses the facing forward set below.
        Vector3 rot = PlayerStaticFuntions.Self.GetPlayerFacing().transform.localEulerAngles; rot.y += 180;
        // Two units ahead, along the facing forward, of this object's localPosition; Instantiate
        // reads the result as a world position.
        Vector3 spawnpos = (transform.localPosition + (PlayerStaticFuntions.Self.GetPlayerFacing().transform.forward * 2));

        GameObject bison = Instantiate(BisonPrefabBasic, spawnpos, Quaternion.Euler(rot));

        // SetParent keeps the world position and makes the bison move with this object.
        bison.transform.SetParent(gameObject.transform);

        bison.GetComponent<bisonbasic>().direction = PlayerStaticFuntions.Self.GetPlayerFacing().transform.forward;


    }

    void FireBisonAdvanced()
    {
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial();

        Vector3 rot = PlayerStaticFuntions.Self.GetPlayerFacing().transform.localEulerAngles;
        // The special spawns three units ahead with the facing rotation unflipped. It is not
        // parented and is given no direction.
        Vector3 spawnpos = (transform.localPosition + (PlayerStaticFuntions.Self.GetPlayerFacing().transform.forward * 3));

        GameObject bison = Instantiate(BisonPrefabAdvanced, spawnpos, Quaternion.Euler(rot));
    }


    void FireRatBasic()
    {
    }

    void FireRatAdvanced()
    {
        // The rat, jellyfish and crocodile specials only freeze creatures.
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial();
    }

    void FireJellyFishBasic()
    {

    }

    void FireJellyFishAdvanced()
    {
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial();
    }

    void FireCrocodileBasic()
    {
    }

    void FireCrocodileAdvanced()
    {
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial();
    }


    void FireFoxBasic()
    {

        // The basic fox spawns at this object's position with no rotation.
        GameObject fox = Instantiate(FoxPrefabBasic, transform.position, Quaternion.identity);
    }

    void FireFoxAdvanced()
    {
        global.GetComponent<Special_TimeStop>().PlayerUsedSpecial();

        GameObject fox = Instantiate(FoxPrefabAdvanced, transform.position, Quaternion.identity);
    }
}
