/*
 * Slides a HUD item image from the screen position of a world point to where the "orig" image
 * stood at Start. GetItem records the start and resets the progress, and Update then advances
 * fraction by speed per second. Example: with speed 3.3, the slide takes about 0.3 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemToUI : MonoBehaviour
{
    private Camera maincamera;
    public float speed = 3.3f;
    private ItemSystem itemsystem;
    private string itemthatismoving = string.Empty;
    private Vector3 start;
    private Vector3 dest;
    private float fraction = 0.0f;

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        itemsystem = FindObjectOfType<ItemSystem>();
        maincamera = Camera.main;
        dest = itemsystem.ItemsUIDictionary["orig"].transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (itemthatismoving != string.Empty)
        {
            MoveItem(itemthatismoving);
        }
    }

    public void GetItem(string item, Vector3 pos)
    {
        start = maincamera.WorldToScreenPoint(pos);
        itemthatismoving = item;
        fraction = 0.0f;
    }

    private void MoveItem(string item)
    {
        if (fraction < 1)
        {
            fraction += Time.deltaTime * speed;
            // Vector3.Lerp clamps fraction to 1, so the last step lands exactly on dest. The move
            // stops on the following frame.
            itemsystem.ItemsUIDictionary[item].transform.position = Vector3.Lerp(start, dest, fraction);
        }

        else
        {
            itemthatismoving = string.Empty;
        }
    }
}
