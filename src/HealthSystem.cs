using UnityEngine;

// The player's health, on GlobalScripts. At zero the player is locked under "DeathLock", health is
// full again, and the player's respawn starts; its Unfade releases the lock.
public class HealthSystem : MonoBehaviour
{
    public int maxhealth = 100;
    public int currenthealth;

    void Start()
    {
        currenthealth = maxhealth;
    }

    public void DecreaseHealth(int amount)
    {
        currenthealth -= amount;
        if (currenthealth <= 0)
        {
            currenthealth = maxhealth;
            PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "DeathLock", true);
            GameObject.FindGameObjectWithTag("Player").GetComponent<RespawnCodeNet>().BeginRespawn();
        }
    }
}
