/*
 * Moves a basilisk along a series of placed positions. Start sets it at the first one, and Update
 * keeps it chomping while the player is inside its trigger and idling otherwise. RunAway plays a
 * headbump, which BasiliskAnimationController chains into a low retreat. When the retreat
 * completes it calls RunComplete, which jumps to the next position and hides one blocker.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasInteriorLogic : MonoBehaviour
{
    private BasiliskAnimationController BasAnim;
    private bool playerNear;
    public List<Transform> BasPositions = new List<Transform>();
    /// <summary>
    /// Blockers[n] belongs to the nth RunAway, so the list needs at least as many entries as
    /// BasPositions: with three positions, the third RunAway sets currentPos to 3 and reads
    /// Blockers[2].
    /// </summary>
    public List<GameObject> Blockers = new List<GameObject>();
    /// <summary>
    /// While true, Update stops forcing idle or chomp, so the headbump and retreat chain can play
    /// out.
    /// </summary>
    private bool runningAway = false;
    private int currentPos;

    void Start ()
    {
        //Finding Components
        BasAnim = GetComponent<BasiliskAnimationController>();

        //Positioning
        transform.position = BasPositions[0].position;
        transform.rotation = BasPositions[0].rotation;
    }
	
	void Update ()
    {
        //Playing Correct Animations
        if(!runningAway)
        {
            if(playerNear)
            {
                if(BasAnim.CurrentBasAni != BasAnimations.ChompLow)
                {
                    BasAnim.ChangeBasAnimation(0, BasAnimations.ChompLow);
                }
            }
            else
            {
                if(BasAnim.CurrentBasAni != BasAnimations.IdleLow)
                {
                    BasAnim.ChangeBasAnimation(0, BasAnimations.IdleLow);
                }
            }
        }
	}

    public void RunAway()
    {
        runningAway = true;
        BasAnim.ChangeBasAnimation(0, BasAnimations.Headbump, 1f, 1);

        currentPos++;

        Invoke("DestroyBlockers", 2.5f);
    }

    public void RunComplete()
    {
        runningAway = false;

        if(currentPos < BasPositions.Count)
        {
            transform.position = BasPositions[currentPos].position;
            transform.rotation = BasPositions[currentPos].rotation;
        }

        Blockers[currentPos - 1].SetActive(false);

        if(currentPos == BasPositions.Count)
        {
            Invoke("DestroyMe", 3f);
        }
    }

    private void DestroyBlockers()
    {
        Blockers[currentPos - 1].SetActive(false);
    }

    private void DestroyMe()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter (Collider otherObj)
    {
        if(otherObj.tag == "Player")
        {
            playerNear = true;
        }
    }

    void OnTriggerExit(Collider otherObj)
    {
        if (otherObj.tag == "Player")
        {
            playerNear = false;
        }
    }
}
