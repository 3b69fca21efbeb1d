/*
 * Inspector-editable cutscene camera step: target position and angle, travel time, shot length,
 * two events, and a link to the next step.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class CutsceneCamPoint
{
    public Vector3 EndPoint;
    public float TravelDur;
    public Vector3 EndAngle;
    public float ShotLength;
    public CutsceneCamPoint NextPoint;
    public UnityEvent TravelStartedEvent;
    public UnityEvent DestinationReachedEvent;

    /// <summary>
    /// Runtime progress flags hidden from the Inspector. When a step is built with this
    /// constructor, the flags start false and both events stay null.
    /// </summary>
    [HideInInspector]
    public bool TravelEventDone;
    [HideInInspector]
    public bool DestEventDone;
    [HideInInspector]
    public bool ReachedShot;

    public CutsceneCamPoint(Vector3 endPoint, float travelDur, Vector3 endAngle, float shotLength, CutsceneCamPoint nextPoint)
    {
        EndPoint = endPoint;
        TravelDur = travelDur;
        EndAngle = endAngle;
        ShotLength = shotLength;
        NextPoint = nextPoint;
    }

}
