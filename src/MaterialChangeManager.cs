using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores the renderer's starting materials as the "on" set, along with the groups this object
/// belongs to.
/// </summary>
public class MaterialChangerInfo : MonoBehaviour
{
    [HideInInspector]
    public Material[] OnMats;
    public Material OffMat;

    public List<ChangeGroup> ChangeGroups = new List<ChangeGroup>();

    // Start is called before the first frame update
    void Start()
    {
        // Renderer.materials returns copies, so OnMats holds instances taken at Start.
        OnMats = GetComponent<Renderer>().materials;
        // Registers in a static list that outlives scene loads; OnDestroy takes the entry out again.
        MaterialChangeManager.ChangeList.Add(this);
    }

    void OnDestroy() { MaterialChangeManager.ChangeList.Remove(this); }

    // Update is called once per frame
    void Update()
    {
        
    }


}

public class MaterialChangeManager : MonoBehaviour
{

    public static List<MaterialChangerInfo> ChangeList = new List<MaterialChangerInfo>();



    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Sets every registered object in the group either to its saved materials (true) or to OffMat
    /// in every slot (false).
    /// </summary>
    public static void ChangeGroupMat (ChangeGroup group, bool state)
    {
        foreach (MaterialChangerInfo item in ChangeList)
        {
            if (item.ChangeGroups.Contains(group))
            {
                if (state)
                {
                    // Renderer.sharedMaterials gives back a new array each time, so this comparison
                    // is always unequal and the assignment always runs.
                    if (item.GetComponent<Renderer>().sharedMaterials != item.OnMats)
                    {
                        Debug.Log(item.OnMats[0].name);
                        item.GetComponent<Renderer>().materials = item.OnMats;
                    }
                }
                else
                {
                    if (item.GetComponent<Renderer>().sharedMaterial != item.OffMat)
                    {

                        // Fills every slot with OffMat so multi-material meshes switch completely.
                        Material[] temp = new Material[item.GetComponent<Renderer>().sharedMaterials.Length];
                        for (int i = 0; i < temp.Length; i++)
                        {
                            temp[i] = item.OffMat;
                        }
                        item.GetComponent<Renderer>().materials = temp;
                    }
                }
            }

        }
    }

}
