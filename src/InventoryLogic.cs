/*
 * Holds the player's collected items, moves the selection with the bumpers and spawns the selected
 * item's object on the B button. The selection is the index currentSelectedItem, which
 * BumperUpdate, AddItem and RemoveItem keep in step with ItemSelectUI's previous, selected and
 * next icons, where -1 stands for the default icon. Before spawning, CheckIfItemCanSpawn both
 * tests the ground in front of the player and sets spawnPoint, which Update then reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryLogic : MonoBehaviour
{
    public List<Item> ItemList = new List<Item>();
    /// <summary>
    /// Stays 0 while the list is empty, so every read of ItemList[currentSelectedItem] here sits
    /// behind a Count check.
    /// </summary>
    private int currentSelectedItem = 0;
    public float SpawnDist = 3.0f;
    /// <summary>
    /// Written by CheckIfItemCanSpawn and read straight after by Update's Instantiate, so the check
    /// must run first.
    /// </summary>
    private Vector3 spawnPoint;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        BumperUpdate();

        if (ItemList.Count != 0 && Input.GetButtonDown("BButton"))
        {
            // UsingItem is set before the spawn test and cleared again only when the spawn is
            // refused; on success it stays set in this method.
            PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "UsingItem", true);
            if (CheckIfItemCanSpawn())
            {
                Instantiate(ItemList[currentSelectedItem].ObjectToSpawn, spawnPoint, Quaternion.identity);
            }
            else
            {
                PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "UsingItem", false);
            }
        }
	}

    void BumperUpdate()
    {
        if (Input.GetButtonDown("RButton") && ItemList.Count != 0)
        {
            string Debug_prev_num = "";
            string Debug_current_num = "";
            string Debug_next_num = "";
            // Right bumper steps forward, wrapping to 0 past the end. Example with 3 items at
            // index 1: the index becomes 2, the previous icon shows 1 and the next icon shows the
            // default, since 3 is out of range.
            if (currentSelectedItem + 1 < ItemList.Count)
            {
                currentSelectedItem += 1;
                ItemSelectUI.Self.SetSelectedIcon(currentSelectedItem);
                Debug_current_num += currentSelectedItem;
                if (currentSelectedItem - 1 >= 0)
                {
                    Debug_prev_num += (currentSelectedItem - 1);
                    ItemSelectUI.Self.SetPrevIcon(currentSelectedItem - 1);
                }
                else
                {
                    Debug_prev_num += (-1);
                    ItemSelectUI.Self.SetPrevIcon(-1);
                }
                if (currentSelectedItem + 1 < ItemList.Count)
                {
                    Debug_next_num += (currentSelectedItem + 1);
                    ItemSelectUI.Self.SetNextIcon(currentSelectedItem + 1);
                }
                else
                {
                    Debug_next_num += (-1);
                    ItemSelectUI.Self.SetNextIcon(-1);
                }
            }
            else
            {
                // Wrap to the first item. The previous icon shows the last item, or the default
                // when the list holds one item. Example with 3 items at index 2: the index becomes
                // 0, previous 2, next 1.
                currentSelectedItem = 0;
                ItemSelectUI.Self.SetSelectedIcon(currentSelectedItem);
                Debug_current_num += currentSelectedItem;
                if (currentSelectedItem != ItemList.Count - 1)
                {
                    Debug.Log("This is where I think we get");
                    ItemSelectUI.Self.SetPrevIcon(ItemList.Count - 1);
                    Debug_prev_num += (ItemList.Count - 1);
                }
                else
                {
                    Debug_prev_num += (-1);
                    ItemSelectUI.Self.SetPrevIcon(-1);
                }
                if (currentSelectedItem + 1 < ItemList.Count)
                {
                    Debug_next_num += (currentSelectedItem + 1); 
                    ItemSelectUI.Self.SetNextIcon(currentSelectedItem + 1);
                }
                else
                {
                    Debug_next_num += (-1);
                    ItemSelectUI.Self.SetNextIcon(-1);
                }
            }
            // The Debug strings only collect the indices sent to the icons, -1 meaning default,
            // for this log line.
            Debug.Log("Current Item Selected: " + ItemList[currentSelectedItem].Name + " Right Bumper Pressed: Prev Num: " + Debug_prev_num + " Selected Num: " + Debug_current_num + " NextNum: " + Debug_next_num);
        }
        if (Input.GetButtonDown("LButton") && ItemList.Count != 0)
        {
            string Debug_prev_num = "";
            string Debug_current_num = "";
            string Debug_next_num = "";
            // Left bumper mirrors the right one: it steps back and wraps to the last item below 0.
            if (currentSelectedItem - 1 >= 0)
            {
                currentSelectedItem -= 1;
                Debug_current_num += currentSelectedItem;
                ItemSelectUI.Self.SetSelectedIcon(currentSelectedItem);
                if (currentSelectedItem - 1 >= 0)
                {
                    Debug_prev_num += (currentSelectedItem - 1);
                    ItemSelectUI.Self.SetPrevIcon(currentSelectedItem - 1);
                }
                else
                {
                    Debug_prev_num += (-1);
                    ItemSelectUI.Self.SetPrevIcon(-1);
                }
                if (currentSelectedItem + 1 < ItemList.Count)
                {
                    Debug_next_num += (currentSelectedItem + 1);
                    ItemSelectUI.Self.SetNextIcon(currentSelectedItem + 1);
                }
                else
                {
                    Debug_next_num += (-1);
                    ItemSelectUI.Self.SetNextIcon(-1);
                }
            }
            else
            {
                // Wrap to the last item. The next icon shows item 0 unless the list holds one
                // item. Example with 3 items at index 0: the index becomes 2, previous 1, next 0.
                currentSelectedItem = ItemList.Count - 1;
                Debug_current_num += currentSelectedItem;
                ItemSelectUI.Self.SetSelectedIcon(currentSelectedItem);
                if (currentSelectedItem - 1 >= 0)
                {
                    Debug_prev_num += (currentSelectedItem - 1);
                    ItemSelectUI.Self.SetPrevIcon(currentSelectedItem - 1);
                }
                else
                {
                    Debug_prev_num += (-1);
                    ItemSelectUI.Self.SetPrevIcon(-1);
                }
                if (currentSelectedItem != 0)
                {
                    Debug_next_num += 0;
                    ItemSelectUI.Self.SetNextIcon(0);
                }
                else
                {
                    Debug_next_num += (-1);
                    ItemSelectUI.Self.SetNextIcon(-1);
                }
            }
            Debug.Log("Current Item Selected: " + ItemList[currentSelectedItem].Name + " Left Bumper Pressed: Prev Num: " + Debug_prev_num + " Selected Num: " + Debug_current_num + " NextNum: " + Debug_next_num);
        }
    }

    /// <summary>
    /// Offsets spawnPoint SpawnDist along z from this object, toward -z when facing Right and +z
    /// when facing Left; other facings use the position itself. It returns true only when the
    /// 2-unit sphere there touches at least one collider and every collider is tagged Floor. An
    /// empty sphere, meaning nothing to stand on, or any non-Floor collider refuses the spawn.
    /// </summary>
    bool CheckIfItemCanSpawn()
    {
        spawnPoint = this.transform.position;
        switch(PlayerAnimationLogic.CurrentFacing)
        {
            case (PaigeFacing.Right) :
                spawnPoint = spawnPoint + new Vector3(0, 0, -SpawnDist);
                break;

            case (PaigeFacing.Left) :
                spawnPoint = spawnPoint + new Vector3(0, 0, SpawnDist);
                break;

            default:
                break;
        }

        Collider[] hitColliders = Physics.OverlapSphere(spawnPoint, 2.0f);

        if (hitColliders.Length == 0)
        {
            return false;
        }
        
        foreach (Collider col in hitColliders)
        {
            if (col.tag != "Floor")
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Skips an Item that is already in the list; Item has no Equals override, so Contains compares
    /// references. The new item becomes the selection, the previous icon shows the item before it
    /// and the next icon wraps to item 0. Example: adding a third item selects 2, previous 1, next
    /// 0. The first item added sets only the selected icon.
    /// </summary>
    public void AddItem(Item itemToAdd)
    {
        if (!ItemList.Contains(itemToAdd))
        {
            ItemList.Add(itemToAdd);
            currentSelectedItem = ItemList.Count - 1;

            ItemSelectUI.Self.SetSelectedIcon(currentSelectedItem);

            if (currentSelectedItem - 1 >= 0)
            {
                ItemSelectUI.Self.SetPrevIcon(currentSelectedItem - 1);
            }
            if (currentSelectedItem != 0)
            {
                ItemSelectUI.Self.SetNextIcon(0);
            }
        }
        else
        {
            Debug.LogWarning("Item already in inventory");
        }
    }

    /// <summary>
    /// Matches by Name rather than by reference; when names repeat, the last match in the list is
    /// removed.
    /// </summary>
    public void RemoveItem(Item itemToRemove)
    {
        Item tempItem = null;
        foreach (Item itm in ItemList)
        {
            if (itm.Name == itemToRemove.Name)
            {
                tempItem = itm;
            }
        }
        if (tempItem != null)
        {
            int removedIndex = ItemList.IndexOf(tempItem);
            if (removedIndex == currentSelectedItem)
            {
                // Only the selected icon is reset here; the previous and next icons keep their
                // sprites.
                ItemSelectUI.Self.SetSelectedIcon(-1);
            }
            ItemList.Remove(tempItem);
            // The selection keeps pointing at the same item, or at the last one if it was removed.
            if (removedIndex < currentSelectedItem || (currentSelectedItem >= ItemList.Count && currentSelectedItem > 0))
            {
                // Example with 3 items and selection 2: removing index 0 gives selection 1, the
                // same item; removing index 2 leaves 2 items, so the selection drops to 1. With
                // one item left and removed, the index stays 0.
                currentSelectedItem -= 1;
            }
        }
    }
}
