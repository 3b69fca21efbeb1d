using UnityEngine;

public class AttackSpawner : MonoBehaviour {

    public BasicAttackLogic BasicAttack;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Takes a duration but currently leaves all state unchanged.
    /// </summary>
    public void SetCooldown(float dur)
    {

    }

}
