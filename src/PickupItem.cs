using UnityEngine;

public class PickupItem : MonoBehaviour
{
    /// <summary>
    /// The tale this pickup gives the player: a key of ItemSystem.ItemsUIDictionary.
    /// </summary>
    public string item_name;

    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // The icon slides to its slot from where the pickup stood.
        if (other.tag == "PlayerCollider")
        {
            FindObjectOfType<ItemSystem>().PickUpItemFunction(item_name);
            FindObjectOfType<ItemToUI>().GetItem(item_name, transform.position);
            Destroy(gameObject);
        }
    }
}
