using UnityEngine;

// One state of an enemy's state pattern (PatrolState).
public interface IEnemyState
{
    void UpdateState();
    void OnTriggerEnter(Collider other);
    void ToPatrolState();
    void ToAlertState();
    void ToChaseState();
}
