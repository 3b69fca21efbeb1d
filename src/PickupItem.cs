using UnityEngine;

public class PickupItem : MonoBehaviour
{
    /// <summary>
    /// Carries only a name and has no behaviour of its own.
    /// </summary>
    public string item_name;

    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
    }
}
