using UnityEngine;

/// <summary>
/// Controls the opening of a door that requires a SolutionObject to open.
/// </summary>
public class DoorSolutionBehavior : MonoBehaviour
{
    

    public float OpenDur = 2.0f;    //The amount of time it takes to open the door.
    public float OpenDist = 6.0f;   //The distance the door moves when it opens.

    private SolutionObject solutionLogic;   //A reference to the SolutionObject that's watching the door.
    private float openTimer = 0.0f;         //The amount of time it has been since the door was initiated to open.

    private Vector3 endPoint;   //The destination point of the door.
    private Vector3 startPoint; //The origin point of the door.

    private bool doorOpen = false;  //If the door should be moving.

	// Use this for initialization
	void Start () {
        startPoint = transform.position;    //Sets up the start and end points.
        // The door slides along world +x. A negative OpenDist opens it toward -x. With OpenDur 2
        // and OpenDist 6 it moves 3 units per second.
        endPoint = new Vector3(startPoint.x + OpenDist, startPoint.y, startPoint.z);
	}
	
	// Update is called once per frame
	void Update () {
        if (doorOpen)   //If the Door is opening.
        {
            // The timer is added before the lerp, so t can exceed 1 on the last step. Lerp clamps
            // it, and the next frame snaps exactly to endPoint.
            if (openTimer <= OpenDur)   //And the cutoff has not yet been met, go linearly towards the end point.
            {
                openTimer += Time.deltaTime;

                transform.position = Vector3.Lerp(startPoint, endPoint, openTimer / OpenDur);
            }
            else    //Otherwise end the door movement.
            {
                openTimer = 0.0f;
                doorOpen = false;
                transform.position = endPoint;
            }
        }
	}

    //Called by the SolutionObject when it's puzzle is solved.
    public void OpenDoor()
    {
        // The lerp always runs from startPoint, so calling this again restarts the motion from the
        // closed position.
        openTimer = 0.0f;
        doorOpen = true;
    }
}
