/*
 * Runs on a child collider of a drum button. It records which target zones this inner collider
 * overlaps in the parent BunDrumButtonLogic's dictionary, under the keys that begin with True.
 */
using UnityEngine;

public class BunDrumButtonCollisionLogic : MonoBehaviour
{
    BunDrumButtonLogic buttonLog;

	void Start ()
    {
        buttonLog = transform.parent.GetComponent<BunDrumButtonLogic>();
    }
	
	void Update ()
    {
		
	}

    void OnTriggerEnter2D(Collider2D otherObj)
    {
        if(otherObj.tag == "BunDrumTrueTarget")
        {
            buttonLog.CollisionPosDic[ButtonColPos.TrueInTrue] = true;
        }

        if (otherObj.tag == "BunDrumInnerTarget")
        {
            buttonLog.CollisionPosDic[ButtonColPos.TrueInInner] = true;
        }

        if(otherObj.tag == "BunDrumOuterTarget")
        {
            buttonLog.CollisionPosDic[ButtonColPos.TrueInOuter] = true;
        }
    }

    void OnTriggerExit2D(Collider2D otherObj)
    {
        if (otherObj.tag == "BunDrumTrueTarget")
        {
            buttonLog.CollisionPosDic[ButtonColPos.TrueInTrue] = false;

            // Leaving the true target also marks the collider as past it; the controller reads
            // this to tell a late press from an early one.
            buttonLog.CollisionPosDic[ButtonColPos.TruePastTrue] = true;
        }

        if (otherObj.tag == "BunDrumInnerTarget")
        {
            buttonLog.CollisionPosDic[ButtonColPos.TrueInInner] = false;
        }

        if (otherObj.tag == "BunDrumOuterTarget")
        {
            buttonLog.CollisionPosDic[ButtonColPos.TrueInOuter] = false;
        }
    }
}
