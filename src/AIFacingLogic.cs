/*
 * Snaps an object's yaw to face its direction of travel along world z, judged by the sign of a
 * Rigidbody's z velocity. Objects with a Fox_AI above them turn between -90 and 90 degrees, others
 * between 180 and 0. Each snap starts a cooldown of updatetime seconds, and dontupdate freezes
 * facing entirely.
 */
using UnityEngine;

public class AIFacingLogic : MonoBehaviour
{
    bool isafox = false;

    Rigidbody myRB;

    public bool dontupdate = false;

    float timer = 0f;

    /// <summary>
    /// Cooldown in seconds between turns; with 0.5, a turn at t=3.0 blocks further turns until
    /// Time.time passes 3.5.
    /// </summary>
    public float updatetime;

    bool delayready = false;

    void Start()
    {
        dontupdate = false;
        isafox = false;
        // A Fox_AI on this object or an ancestor selects the sideways angles and the nearest
        // Rigidbody up the hierarchy.
        if (GetComponentInParent<Fox_AI>()) //fox
        {
            isafox = true;
            myRB = GetComponentInParent<Rigidbody>();
        }
        else
        {
            myRB = GetComponent<Rigidbody>();
        }

        timer = Time.time;
        // Starts ready, so the first turn needs no cooldown.
        delayready = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time - timer > updatetime)
        {
            if (!delayready)
                delayready = true;
        }
        if(!dontupdate)
        {
            if(isafox)
            {
                // Exactly zero z velocity matches neither branch, keeping the current facing.
                if(myRB.velocity.z < 0)
                {
                    if (transform.rotation != Quaternion.Euler(0, -90, 0) && (delayready == true))
                    {
                        delayready = false;
                        timer = Time.time;
                        transform.rotation = Quaternion.Euler(0, -90, 0);
                    }
                }
                else if (myRB.velocity.z > 0)
                {
                    if (transform.rotation != Quaternion.Euler(0, 90, 0) && (delayready == true))
                    {
                        delayready = false;
                        timer = Time.time;
                        transform.rotation = Quaternion.Euler(0, 90, 0);
                    }
                }
            }
            else
            {
                if (myRB.velocity.z < 0)
                {
                    if (transform.rotation != Quaternion.Euler(0, 180, 0) && (delayready == true))
                    {
                        delayready = false;
                        timer = Time.time;
                        transform.rotation = Quaternion.Euler(0, 180, 0);
                    }
                }
                else if (myRB.velocity.z > 0)
                {
                    if (transform.rotation != Quaternion.Euler(0, 0, 0) && (delayready == true))
                    {
                        delayready = false;
                        timer = Time.time;
                        transform.rotation = Quaternion.Euler(0, 0, 0);
                    }
                }
            }

        }

    }
    



}
