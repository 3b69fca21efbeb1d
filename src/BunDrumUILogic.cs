/*
 * Shows or hides a set of UI images together by toggling each Image's enabled flag, which hides
 * the graphic while its GameObject stays active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BunDrumUILogic : MonoBehaviour
{
    public List<Image> UIObjects = new List<Image>();

	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    public void ActivateUIElements()
    {
            for(int i = 0; i < UIObjects.Count; i++)
            {
                UIObjects[i].enabled = true;
            }

    }

    public void DisableUIElements()
    {
            for (int i = 0; i < UIObjects.Count; i++)
            {
                UIObjects[i].enabled = false;
            }
    }
}
