/*
 * Applies a list of group material states when the player enters this trigger. Each entry goes to
 * MaterialChangeManager.ChangeGroupMat in list order, so a later entry for the same group
 * overrides an earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MatStateInfo
{
    public ChangeGroup GroupToChange;
    /// <summary>
    /// True restores each renderer's stored materials; false fills every slot with OffMat.
    /// </summary>
    public bool MatSate;
}

public class MaterialChangeOnPlayerCollision : MonoBehaviour
{

    public List<MatStateInfo> MatStates = new List<MatStateInfo>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

	private void OnTriggerEnter(Collider otherObj)
	{
		// Unity sends trigger messages even to disabled components, so this check is what makes
		// disabling the component stop the changes.
		if (enabled) {
            if (otherObj.tag == "Player")
            {
                Debug.Log("I am still running even though I really shouldn't be");
                foreach (MatStateInfo item in MatStates)
                {
                    MaterialChangeManager.ChangeGroupMat(item.GroupToChange, item.MatSate);
                }
            }
		}
	}

}
