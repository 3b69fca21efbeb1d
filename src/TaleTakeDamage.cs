/*
 * Tracks a creature's health and reacts to hits. OnTriggerEnter takes book damage, guarded by an
 * invincibility window that LateUpdate clears, and takes damage from bisonadvanced weapons.
 * TakeDamage blinks the creature red, subtracts health and, if the creature is not stunned, spews
 * small ink and tells each AI component present to enter its hurt state. Update handles death
 * once: it spawns particles, retags the target point and destroys the object unless it is a dragon
 * or dragon part. A stunned creature whose stun animation is done is collected when the player
 * collider touches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class TaleTakeDamage : MonoBehaviour {

    public GameObject targetpoint;
    public GameObject StunnedTale;
    public int health;
    // The health set in the scene, given back on respawn by ResetAllTalesHealth.
    [HideInInspector]
    public int starthealth;
    bool stunned;
    bool isColliding;

    public GameObject deathparticles;
    public GameObject deathparticlesSpawnPoint;

    public ParticleSystem stunnedparticles;

    private GameObject tempobjet;

    public int damagefrombook;

    public float stunnedPercentage;

    [Tooltip("Time that passes before recovering HP if tale is inactive")]
    public float recoveryTime;

    [HideInInspector]
    public bool wingsaredead;

    public bool isdragonpart;
    public bool ismaindragon;

    private Gradient black;
    private Gradient original;

    public GameObject renderer_;
    Renderer fornonspine;

    public float blinktime;

    private Color normalColor;
    private Color collideColor;

    Vector3 origscale;

    GameObject player;

    float collidingtimer;

    public float invincible_time_after_collision;

    [HideInInspector]
    public bool stunAnimationDone;

    public float stunAnimationTime;

    public bool hasdied;

    public bool invulnerable;

    public bool isnotlyingonground;

    // Use this for initialization
    void Start () {

        // Captures the inspector value before any damage is taken.
        starthealth = health;

        invulnerable = false;

        hasdied = false;

        isnotlyingonground = true;

        // SetUpBar is called by name 0.1 s after Start.
        Invoke("SetUpBar", .1f);

        stunned = false;

        isColliding = false;

        collideColor = new Color(1, 0, 0);

        player = GameObject.FindGameObjectWithTag("Player");

        if (renderer_ != null)
        {
            // For Spine creatures the normal tint comes from the skeleton. For non-Spine ones
            // it is the material's color.
            normalColor = renderer_.GetComponent<SkeletonAnimation>().skeleton.GetColor();
        }
        else
        {
            // Uses the first Renderer on this object or its children. The blink later edits this
            // renderer's material color.
            fornonspine = GetComponentInChildren<Renderer>();
            normalColor = fornonspine.material.color;
        }

        if (ismaindragon)
        {
            // Only the main dragon builds this gradient. Both color keys are black and both alpha
            // keys are 1, so every point evaluates to opaque black.
            black = new Gradient();

            GradientColorKey[] colorKey;
            GradientAlphaKey[] alphaKey;

            colorKey = new GradientColorKey[2];
            alphaKey = new GradientAlphaKey[2];

            colorKey[0].color = Color.black;
            colorKey[0].time = 0.0f;
            colorKey[1].color = Color.black;
            colorKey[1].time = 1.0f;

            alphaKey[0].alpha = 1.0f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1.0f;
            alphaKey[1].time = 1.0f;

            black.SetKeys(colorKey, alphaKey);
        }

        if(deathparticlesSpawnPoint == null)
        {
            // Without a spawn point, death particles appear at the creature's own position.
            deathparticlesSpawnPoint = gameObject;
        }
    }

    private void CheckDragonHealth()
    {
        if (GetComponent<RealDragon>())
        {
            GetComponent<RealDragon>().CheckHealth();
        }

    }

    // Update is called once per frame
    void Update () {

        // hasdied makes this run once. Dragons and dragon parts stay in the scene after death, so
        // without the flag they would spawn particles every frame.
        if (health <= 0 && !hasdied)
        {
            GameObject particlesobject = Instantiate(deathparticles, deathparticlesSpawnPoint.transform.position, Quaternion.identity);
            hasdied = true;

            // Retags targetpoint from Tale to Shark; ResetTag sets it back.
            ChangeTag();

            if(GetComponent<bison_ai>())
            {
                GetComponent<bison_ai>().DeadFunction();
            }

            if (ismaindragon)
            {
                CheckDragonHealth();
            }

            // Only ordinary creatures are destroyed here. Dragon objects stay, and for the main
            // dragon RealDragon.CheckHealth decides what follows.
            if (!ismaindragon && !isdragonpart)
            {
                Destroy(this.gameObject);
            }

        }

    }

    public void SetStunAnimationDone()
    {
        stunAnimationDone = true;
    }


    private void LateUpdate()
    {
        // Example: with invincible_time_after_collision 0.5 and a book hit at time 10, further
        // book hits are ignored until just after 10.5.
        if (Time.time - collidingtimer > invincible_time_after_collision && isColliding == true)
        {
            isColliding = false;
        }
    }


    public void SetUpBar()
    {
    }

    private void OnTriggerExit(Collider other)
    {

    }

    private void OnTriggerEnter(Collider other)
    {


        // Book damage requires not invulnerable, health left and no recent hit. The inner check
        // repeats the first condition.
        if ((other.tag == "PlayerBook" && !invulnerable && health > 0) && isColliding == false)
        {
            if (!invulnerable)
            {
                TakeDamage(damagefrombook);
            }

            // Some death reactions happen at the moment of the killing blow: a bison is set
            // straight to DEAD and big ink spews. Particles and destruction follow in Update.
            if(health <= 0)
            {
                if(GetComponent<bison_ai>() != null)
                {
                    GetComponent<bison_ai>().state = bison_ai.State.DEAD;
                }

                if(GetComponent<SpewInkPickups>())
                {
                    GetComponent<SpewInkPickups>().SpewBigInks();
                }
            }


            // The window starts after every accepted book hit, including a killing one.
            collidingtimer = Time.time;

            isColliding = true;
        }

        // This path skips the health and isColliding checks, so repeated hits can push health
        // further below zero.
        if (other.tag == "TaleAdvancedWeapons" && !invulnerable)
        {
            if(other.GetComponent<bisonadvanced>())
            {
                TakeDamage(other.GetComponent<bisonadvanced>().damagetodeal);
            }
        }

        // Both stunned and stunAnimationDone must hold; SetStunAnimationDone sets the second.
        if (other.tag == "PlayerCollider" && stunned && stunAnimationDone)
        {
            PickUpStunnedTale();
        }
    }

    void PickUpStunnedTale()
    {
        // Collecting the creature plays the same death particles and then removes it.
        GameObject particlesobject = Instantiate(deathparticles, deathparticlesSpawnPoint.transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }

    public void DestroyObjectAfterTime()
    {
        Destroy(this.gameObject);
    }

    IEnumerator BlinkRedForDamage()
    {
        if(renderer_ != null)
        {
            // Turns red, waits blinktime, then restores normalColor from Start. Overlapping blinks
            // each restore normalColor when they end.
            renderer_.GetComponent<SkeletonAnimation>().skeleton.SetColor(Color.red);
            yield return new WaitForSeconds(blinktime);
            renderer_.GetComponent<SkeletonAnimation>().skeleton.SetColor(normalColor);
        }
        else
        {
            fornonspine.material.color = Color.red;
            yield return new WaitForSeconds(blinktime);
            fornonspine.material.color = normalColor;
        }
    }

    public void TakeDamage(int amount)
    {
        StartCoroutine(BlinkRedForDamage());

        // Health is not clamped and may go negative; Update treats any value of 0 or less as dead.
        health -= amount;

        // Every AI component found is told in turn, so an object with several of them reacts in
        // each.
        if(!stunned)
        {
            if(GetComponent<SpewInkPickups>())
            {
                GetComponent<SpewInkPickups>().SpewSmallInks();
            }

            if(GetComponent<bird_ai>())
            {
                GetComponent<bird_ai>().GoToTakeDamage();
            }

            if(GetComponent<sloth_ai>())
            {
                GetComponent<sloth_ai>().GoToTakeDamage();
            }

            if(GetComponent<goat_ai>())
            {
                GetComponent<goat_ai>().GoToTakeDamage();
            }

            if(GetComponent<bison_ai>())
            {
                GetComponent<bison_ai>().GoToTakeDamage();
            }

            if(GetComponent<QuillDragon_AI>())
            {
                GetComponent<QuillDragon_AI>().GoToTakeDamage();
            }

            if(GetComponent<Fox_AI>())
            {
                GetComponent<Fox_AI>().GoToTakeDamage();
            }
        }


    }

    public void EnableItemPickupOnObjet()
    {
        tempobjet.GetComponent<PickupItem>().enabled = true;
    }

    public void ChangeTag()
    {
        // targetpoint is optional, and the tag changes only when it is assigned.
        if(targetpoint)
        {
            targetpoint.tag = "Shark";
        }
    }

    public void ResetTag()
    {
        if (targetpoint)
        {
            targetpoint.tag = "Tale";
        }
    }

}
