/*
 * Drives a door. While the player is in range (set through PlayerInRange), a use press starts the
 * open sequence and locks control under "DoorLock". After DoorOpenDur, FixedUpdate fades the
 * respawn screen to full alpha, turns this collider into a trigger, calls EnterDoor, and can
 * disable the camera lock. CloseDoor starts a timed close that unfades the screen and makes the
 * collider solid again. Both timers advance in FixedUpdate, so Time.deltaTime there is the fixed
 * step.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionLogic : MonoBehaviour {

    public static Camera mainCam;

	public GameObject ConnectedDoor;
    public float interactRadius = 3.5f;
    public float DoorOpenDur = 0.75f;
    public float DoorCloseDur = 0.25f;
    private float doorOpenTimer = 0.0f, doorCloseTimer = 0.0f;

	bool pInRange = false;

	RespawnCodeNet respawn;

	public float fadetime;

	private bool openDoor, closeDoor;

	private bool atkLocked, goThroughWhenOpen;

    public bool DisableCamLockOnEnter;

	// Use this for initialization
	void Start () {
		respawn = GameObject.FindGameObjectWithTag("Player").GetComponent<RespawnCodeNet>();
		if(respawn == null)
			Debug.LogWarning("ERROR: can't find respawncodenet!");
	}
	
	// Update is called once per frame: the use button is read here, once per press
	void Update () {

		// Presses are ignored while any door transition is running or while the player is
		// transformed.
		if(pInRange && !PlayerStatusManager.GoingThroughDoor && !PlayerStatusManager.Transformed)
        {
            if (Input.GetButtonDown("XButton") || Input.GetKeyUp(KeyCode.E))
			{
				openDoor = true;
				goThroughWhenOpen = true;
                PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "DoorLock", true);
			}
		}
	}

	void FixedUpdate () {

		if(openDoor)
		{
			if(doorOpenTimer < DoorOpenDur)
			{
				doorOpenTimer += Time.deltaTime;
			}
			else
			{
				
				respawn.RespawnScreen.CrossFadeAlpha(1, 0.25f, false);
				// Only the use press sets goThroughWhenOpen, so an open started by OpenDoor alone
				// fades the screen without sending the player through.
				if(goThroughWhenOpen)
				{
					GetComponent<Collider>().isTrigger = true;
                    PlayerStaticFuntions.Self.EnterDoor(transform, 1.0f);

					PlayerStatusManager.GoingThroughDoor = true;

					goThroughWhenOpen = false;
				}

                if(DisableCamLockOnEnter)
                {
                    GameObject.Find("Main Camera").GetComponent<CameraLogic>().Invoke("DisableLockCam", 0.25f);
                }
                doorOpenTimer = 0;
				openDoor = false;
			}
		}

        if (closeDoor)
        {
            if (doorCloseTimer < DoorCloseDur)
            {
                doorCloseTimer += Time.deltaTime;
            }
            else
            {
                respawn.UnfadeAfterTime(fadetime);
                GetComponent<Collider>().isTrigger = false;
                doorCloseTimer = 0;
                closeDoor = false;
            }
		}
	}

	public void OpenDoor()
	{
		doorOpenTimer = 0;
		openDoor = true;
	}

    public void CloseDoor()
    {
        doorCloseTimer = 0;
        closeDoor = true;
    }

	public void PlayerInRange(bool result)
	{
		pInRange = result;
	}
}
