/*
 * Serializable record of an inventory item: its name, icon, the prefab to spawn and the puzzle it
 * solves. SetSolution and SetInfoRef link the prefab's PuzzleItem back to this item. SetInfoRef
 * writes through PuzzleLog, which either the constructor or SetSolution fills first.
 */
using UnityEngine;

[System.Serializable]
public class Item
{
    public string Name = string.Empty;
    public Sprite Icon;
    public GameObject ObjectToSpawn;
    [HideInInspector]
    public PuzzleItem PuzzleLog;
    public SolutionObject SolutionObj;

    /// <summary>
    /// objectToSpawn must carry a PuzzleItem component. Its PuzzleToSolve is overwritten here
    /// unconditionally.
    /// </summary>
    public Item(string name, Sprite icon, GameObject objectToSpawn, SolutionObject solObj)
    {
        Name = name;
        Icon = icon;
        ObjectToSpawn = objectToSpawn;
        PuzzleLog = ObjectToSpawn.GetComponent<PuzzleItem>();
        PuzzleLog.PuzzleToSolve = solObj;
    }

    public void SetSolution()
    {
        PuzzleLog = ObjectToSpawn.GetComponent<PuzzleItem>();
        // A puzzle already set on the prefab is kept; SolutionObj only fills an empty slot.
        if (PuzzleLog.PuzzleToSolve == null)
        {
            PuzzleLog.PuzzleToSolve = SolutionObj;
        }
    }

    public void SetInfoRef()
    {
        PuzzleLog.ItemInfo = this;
    }
}
