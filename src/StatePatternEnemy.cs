/*
 * Declares a patrol state implementing IEnemyState and two MonoBehaviours. Every method body in
 * these types is empty.
 */
using UnityEngine;

public class PatrolState : IEnemyState
{
    public void UpdateState()
    {

    }

    public void OnTriggerEnter(Collider other)
    {

    }

    public void ToPatrolState()
    {
    }

    public void ToAlertState()
    {

    }

    public void ToChaseState()
    {

    }

    void LookIfPlayerIsNearby()
    {

    }

}

public class StatePatternOwl : MonoBehaviour
{
    public StatePatternOwl()
    {

    }
}

public class StatePatternEnemy : MonoBehaviour
{

    
}
