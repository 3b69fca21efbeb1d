/*
 * Links one item to the SolutionObject it solves. SolvePuzzle marks the item solved, notifies that
 * object, then removes the item from the player's inventory through the PlayerStaticFuntions
 * singleton.
 */
using UnityEngine;

public class PuzzleItem : MonoBehaviour 
{
    [HideInInspector]
    public Item                 ItemInfo;

    [HideInInspector]
    public SolutionObject       PuzzleToSolve = null;

    public SolveType            SolutionType;

    [HideInInspector]
    public bool                 Solved = false;

	void Start () 
    {

	}
	
	void Update () 
    {

	}

    public void SolvePuzzle()
    {
        Solved = true;

        PuzzleToSolve.Solved();
        PlayerStaticFuntions.Self.RemoveItemFromInventory(ItemInfo);
    }
}
