using UnityEngine;

// The player's ink, on GlobalScripts. TaleWeaponsScript checks it before a tale attack and spends it.
public class InkSystem : MonoBehaviour
{
    public int currentink = 100;

    public void DecreaseInk(int amount)
    {
        currentink -= amount;
    }
}
