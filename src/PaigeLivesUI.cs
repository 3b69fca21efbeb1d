/*
 * Holds the life icons that LifeLogic registers and keeps them sorted by slot. The list is used to
 * show, hide and mark lost lives. LoseLife marks the lowest-slot life that is not yet lost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PaigeLivesUI : MonoBehaviour
{

    List<PaigeLife> LivesList = new List<PaigeLife>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddLifeUI (PaigeLife lifeToAdd)
    {
        LivesList.Add(lifeToAdd);
        // Re-sorting after each add keeps the slot order whatever order the icons' Start methods
        // run in.
        LivesList.Sort(SortByLifeSlot);
    }

    public void EnableLives ()
    {
        foreach (PaigeLife item in LivesList)
        {
            // Only the base images are turned back on; loss overlays stay as they are.
            item.Img.enabled = true;
        }
    }

    public void DisableLives (bool reset = false)
    {
        foreach (PaigeLife item in LivesList)
        {
            item.Img.enabled = false;
            item.LossImg.enabled = false;
            if (reset)
            {
                // Without reset the lost flags survive hiding, so LoseLife goes on from the next
                // unmarked slot.
                item.LifeLost = false;
            }
        }
    }

    public void LoseLife ()
    {
        foreach (PaigeLife item in LivesList)
        {
            // With slots 0, 1 and 2 and slot 0 already lost, this marks slot 1; once all are lost
            // the call does nothing.
            if (!item.LifeLost)
            {
                item.LossImg.enabled = true;
                item.LifeLost = true;
                break;
            }
        }
    }

    static int SortByLifeSlot(PaigeLife l1, PaigeLife l2)
    {
        // Ascending by slot; List.Sort is not stable, so equal slots may end up in either order.
        return l1.LiveSlot.CompareTo(l2.LiveSlot);
    }
}
