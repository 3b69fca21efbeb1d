/*
 * Lets dialogue events advance until a counter shared across all instances reaches the cut-off.
 */
using UnityEngine;

public class DialogueBehavior : InteractableBehavior {

    public static int nextDialogue = 0;

    int cutOffPoint = 1;
	
	// Update is called once per frame
	void Update () {
		
	}

    public override bool NextEvent()
    {
        // Starting from 0, one call succeeds and raises the count to 1; later calls return false.
        if (nextDialogue < cutOffPoint)
        {
            FindNextText();
            return true;
        }
        else
        {
            return false;
        }
    }

    public void FindNextText()
    {
        nextDialogue += 1;
        canNextEvent = true;
       
    }
}
