using UnityEngine;

public class AttackHitDetection : MonoBehaviour
{
    private bool enemyHit;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged exactly "Tale" count as an enemy hit.
        if (other.tag == "Tale")
        {
            enemyHit = true;
        }
    }

    void OnDestroy()
    {
        // The combo advances only if this hitbox touched an enemy before being destroyed; a whiff
        // resets it.
        if (enemyHit)
        {
            CombatManager.Self.ProgressCombo();
        } else
        {
            CombatManager.Self.ResetCombo();
        }

    }
}
