/*
 * Stores the endpoints and settings for one camera rail. GoToNewRail is a coroutine, run through
 * StartCoroutine, that waits newRailTime seconds and then passes nextRail to the CameraLogic on
 * the object named Main Camera.
 */
using UnityEngine;
using System.Collections;

public class RailObjBehavior : MonoBehaviour
{
    public Transform railOne;
    public Transform railTwo;
    public Transform lookObj;
    public float railSpeed = 1.0f;
    public bool keepLooking;

    public RailObjBehavior nextRail;
    public float newRailTime;

    void Start()
    {
        
    }

    void Update()
    {

    }

    public IEnumerator GoToNewRail()
    {
        yield return new WaitForSeconds(newRailTime);

        GameObject.Find("Main Camera").GetComponent<CameraLogic>().StartEndFollowLine(true, nextRail);

        print("RailCam transitioning to " + nextRail.name);
    }
   
}
