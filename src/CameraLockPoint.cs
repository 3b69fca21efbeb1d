/*
 * Inspector-editable pair of a lock transform and a travel duration, default 0.1.
 */
using UnityEngine;

[System.Serializable]
public class CameraLockPoint
{
    public Transform LockPoint;
    public float TravelDur = 0.1f;
}
