/*
 * Moves a drum prompt leftward each frame and tracks which target zones its own collider overlaps.
 * The child BunDrumButtonCollisionLogic writes the True keys of the same dictionary, and
 * BunDrumController reads both sets to grade a press.
 */
using System.Collections.Generic;
using UnityEngine;

public class BunDrumButtonLogic : MonoBehaviour
{
    public DrumButton ButtonType;

    /// <summary>
    /// In each key, the first word names the button collider and the last word names the target tag
    /// it overlaps. Awake adds every key as false so the controller's reads never miss.
    /// </summary>
    public Dictionary<ButtonColPos, bool> CollisionPosDic = new Dictionary<ButtonColPos, bool>();

    private void Awake()
    {
        //Initializing the dictionary
        CollisionPosDic.Add(ButtonColPos.OuterInOuter, false);
        CollisionPosDic.Add(ButtonColPos.OuterInInner, false);
        CollisionPosDic.Add(ButtonColPos.OuterInTrue, false);

        CollisionPosDic.Add(ButtonColPos.TrueInOuter, false);
        CollisionPosDic.Add(ButtonColPos.TrueInInner, false);
        CollisionPosDic.Add(ButtonColPos.TrueInTrue, false);

        CollisionPosDic.Add(ButtonColPos.TruePastTrue, false);

    }

    void Update ()
    {
        // World-space speed comes from the shared static on BunDrumController and is scaled by
        // frame time, so every button travels at the same rate.
        transform.position -= new Vector3(BunDrumController.ButtonMoveSpeed * Time.deltaTime, 0, 0);
	}

    void OnTriggerEnter2D(Collider2D otherObj)
    {
        if (otherObj.tag == "BunDrumTrueTarget")
        {
            CollisionPosDic[ButtonColPos.OuterInTrue] = true;
        }

        if (otherObj.tag == "BunDrumInnerTarget")
        {
            CollisionPosDic[ButtonColPos.OuterInInner] = true;
        }

        if (otherObj.tag == "BunDrumOuterTarget")
        {
            CollisionPosDic[ButtonColPos.OuterInOuter] = true;
        }
    }

    void OnTriggerExit2D(Collider2D otherObj)
    {
        if (otherObj.tag == "BunDrumTrueTarget")
        {
            CollisionPosDic[ButtonColPos.OuterInTrue] = false;
        }

        if (otherObj.tag == "BunDrumInnerTarget")
        {
            CollisionPosDic[ButtonColPos.OuterInInner] = false;
        }

        if (otherObj.tag == "BunDrumOuterTarget")
        {
            CollisionPosDic[ButtonColPos.OuterInOuter] = false;
        }
    }
}
