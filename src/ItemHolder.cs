/*
 * While the player is within InteractRange, shows the interact icon and adds ItemHeld to the
 * inventory on the X button. iconOn makes the enable and disable calls happen once on each entry
 * and exit instead of every frame.
 */
using UnityEngine;

public class ItemHolder : MonoBehaviour
{
    public Item ItemHeld;
    private bool iconOn = false;
    public float InteractRange = 5.0f;
	// Use this for initialization
	void Start ()
    {
        // SetSolution must run first, because it fills the PuzzleLog that SetInfoRef writes to.
        ItemHeld.SetSolution();
        ItemHeld.SetInfoRef();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Vector3.Distance(this.transform.position, PlayerStaticFuntions.Self.gameObject.transform.position) <= InteractRange)
        {
            if (!iconOn)
            {
                PlayerStatusManager.Self.EnableIcon(IconStates.interact);
                iconOn = true;
            }

            if(Input.GetButtonDown("XButton"))
            {
                PlayerStaticFuntions.Self.AddItemToInventory(ItemHeld);
            }
        }
        else
        {
            if (iconOn)
            {
                PlayerStatusManager.Self.DisableIcon(IconStates.interact);
                iconOn = false;
            }
        }
	}
}
