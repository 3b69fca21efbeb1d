/*
 * Runs the endless falling-rock sequence. StartEndlessBunner constrains and transforms the player
 * and sets the static EndlessBunnerRunning flag. While the flag is set, each FixedUpdate lowers
 * the ThingsToLower objects in steps and spawns rocks behind the player at random intervals. Once
 * TotalRocksForBunner rocks have appeared, it schedules the drum and the end. Rocks call
 * LoseAndReset indirectly through LoseLife and the static Lives count; at zero, LoseAndReset
 * restores positions and counters and restarts the run. EndEndlessBunner undoes the player setup
 * and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndlessBunnerController : MonoBehaviour {

    /// <summary>
    /// Static, so rocks read it without a reference; it also gates BunnerUpdate.
    /// </summary>
    public static bool EndlessBunnerRunning = false;
    
    public List<ParticleSystem> CloudDustPart = new List<ParticleSystem>();
    public ParticleSystem CloudPart;
    public ParticleSystem WindPart;
    public ParticleSystem WingPart;
    private float bunnerTimer = 0;
    private float timeUntilNextRock;

    public float TotalRocksForBunner = 36;
    public float MinTimeBetweenRocks = 0.5f;
    public float MaxTimeBetweenRocks = 1.5f;
    public float RockHighChance = 0.8f;

    public GameObject DrumPrefab;
    public List<GameObject> RockList = new List<GameObject>();
    public float RockSpawnLowHeight;
    public float RockSpawnHighHeight;

    /// <summary>
    /// Shared by every instance; Start and LoseAndReset refill it from NumberOfLives.
    /// </summary>
    public static int Lives = 3;
    public int NumberOfLives = 3;
    public List<GameObject> ThingsToLower = new List<GameObject>();
    private int rocksPassed = 0;
    private float lowerTimer = 0;
    public float SandLowerRate = 0.5f;
    public float SandLowerAmount = 0.05f;
    [HideInInspector]
    public float distDropped;
    public float TotalDistToDrop = 8;

    private GameObject player;
    private RespawnCodeNet respawn;

    public Transform PlayerStartPoint;
    public Transform CameraStartPoint;
    public Transform DrumStartPoint;

    /// <summary>
    /// Rocks still alive; DestroyAllRocks works on this list, and each rock removes itself when it
    /// expires.
    /// </summary>
    private List<GameObject> ActiveRockList = new List<GameObject>();
    [HideInInspector]
    public bool RocksDontHurt = false;
    private GameObject spawnedDrum;

    private bool drumSpawned = false;

    // Use this for initialization
    void Start () {
        Lives = NumberOfLives;
        timeUntilNextRock = Random.Range(MinTimeBetweenRocks, MaxTimeBetweenRocks);
        player = PlayerStaticFuntions.Self.gameObject;
        respawn = player.GetComponent<RespawnCodeNet>();
        Invoke("GetCam", 0.25f);
    }
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Alpha7)) {
            
        }
        // Alpha0 toggles rock immunity.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            if (RocksDontHurt == false)
            {
                RocksDontHurt = true;
            }
            else {
                RocksDontHurt = false;
            }
        }
	}

    void FixedUpdate() {
        if (Input.GetKeyDown(KeyCode.Alpha0) && EndlessBunnerRunning == false) {
            
        }
        if (EndlessBunnerRunning == true)
        {
            BunnerUpdate();
        }
    }

    void BunnerUpdate() {
        // The rest of this update still runs this tick, but from the next tick the cleared flag
        // stops BunnerUpdate, so LoseAndReset is scheduled once.
        if (Lives <= 0)
        {
            EndlessBunnerRunning = false;
            // Cancelling stops a pending drum spawn or run end from firing during the reset.
            CancelInvoke("SpawnDrum");
            CancelInvoke("EndEndlessBunner");
            respawn.RespawnScreen.CrossFadeAlpha(1f,0.25f, true);
            Invoke("LoseAndReset", 0.75f);
        }
        // Inside FixedUpdate, Time.deltaTime is the fixed step. A lowering happens only on the
        // first tick after lowerTimer exceeds SandLowerRate. At the defaults, 0.05 per step toward
        // 8 means roughly 160 steps, each a bit over 0.5 s apart.
        if (lowerTimer <= SandLowerRate)
        {
            lowerTimer += Time.deltaTime;
        }
        else if (distDropped < TotalDistToDrop) {
            foreach (GameObject g in ThingsToLower) {
                g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y - SandLowerAmount, g.transform.position.z);
            }
            distDropped += SandLowerAmount;
            lowerTimer = 0;
        }
        // Rocks follow the same pattern: the timer must pass timeUntilNextRock, then SpawnRock
        // resets it.
        if (bunnerTimer <= timeUntilNextRock)
        {
            bunnerTimer += Time.deltaTime;
        }
        else if (rocksPassed < TotalRocksForBunner)
        {
            SpawnRock();
        }
        else {
            // drumSpawned keeps this branch from rescheduling every tick; the drum comes 2 s later
            // and the run ends 4 s later.
            if (drumSpawned == false)
            {
                Invoke("SpawnDrum", 2);
                drumSpawned = true;
                Invoke("EndEndlessBunner", 4);
            }
        }
    }

    void LoseAndReset() {
        GameObject.Find("Main Camera").GetComponent<CameraLogic>().BunnerStartPos = CameraStartPoint.position;
        // Adding distDropped back undoes every lowering step; the player gets an extra 0.1 above
        // that.
        foreach (GameObject g in ThingsToLower)
        {
            g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y + distDropped, g.transform.position.z);
        }
        player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y + (distDropped + 0.1f), player.transform.position.z);
        Lives = NumberOfLives;
        rocksPassed = 0;
        distDropped = 0;
        lowerTimer = 0;
        bunnerTimer = 0;
        drumSpawned = false;
        // Rocks are not destroyed here; their lifeTimer is pushed past LifeDuration and each
        // removes itself in its own Update.
        DestroyAllRocks();
        UIUtilityFunctions.Self.ResetLives();
        respawn.RespawnScreen.CrossFadeAlpha(0f, 2f, true);
        EndlessBunnerRunning = true;
    }

    void SpawnDrum()
    {
        spawnedDrum = Instantiate(DrumPrefab, DrumStartPoint.position, Quaternion.Euler(0, 90, 0));
    }


    void SpawnRock() {
        float heightRand = Random.Range(0, 1f);
        float rockRand = Random.Range(0, 1f);
        int rockIndex = 0;

        // Three roughly equal bands of rockRand pick index 0, 1 or 2, so RockList needs at least
        // three entries; for example, 0.5 gives 1.
        if (rockRand <= 0.33f)
        {
            rockIndex = 0;
        }
        else if (rockRand <= 0.66f)
        {
            rockIndex = 1;
        }
        else if (rockRand > 0.66f) {
            rockIndex = 2;
        }
        GameObject rockToSpawn;
        // With RockHighChance at 0.8, a heightRand below 0.8 (about 80% of rocks) uses
        // RockSpawnLowHeight; the rest use RockSpawnHighHeight.
        if (heightRand < RockHighChance)
        {
            // Rocks appear 40 units behind the player on z, at its x, offset only in height.
            rockToSpawn = Instantiate(RockList[rockIndex], new Vector3(player.transform.position.x, player.transform.position.y + RockSpawnLowHeight, player.transform.position.z - 40), Quaternion.Euler(0, 90, 0));
        }
        else
        {
            rockToSpawn = Instantiate(RockList[rockIndex], new Vector3(player.transform.position.x, player.transform.position.y + RockSpawnHighHeight, player.transform.position.z - 40), Quaternion.Euler(0, 90, 0));
        } 
        ActiveRockList.Add(rockToSpawn);

        // Time After
        timeUntilNextRock = Random.Range(MinTimeBetweenRocks, MaxTimeBetweenRocks);
        // Counts spawned rocks; BunnerUpdate stops spawning at TotalRocksForBunner.
        rocksPassed += 1;
        bunnerTimer = 0;
    }

    public void StartEndlessBunner() {
        if (WindPart.isPlaying != true)
        {
            WindPart.Play();
        }
        if (CloudPart.isPlaying != true)
        {
            CloudPart.Play();
        }
        PlayerStaticFuntions.Self.transform.position = PlayerStartPoint.position;
        GameObject.Find("Main Camera").GetComponent<CameraLogic>().EndCutscene();
        GameObject.Find("Main Camera").GetComponent<CameraLogic>().BunnerStartPos = CameraStartPoint.position;
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "CinematicLock", false);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "EndlessBunner", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Facing, "EndlessBunner", true);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Camera, "EndlessBunner", true);
        // Transforms only if not already transformed; EndEndlessBunner reverses it under the
        // opposite check.
        if (PlayerStatusManager.Transformed == false) {
            PlayerStaticFuntions.Self.GetComponent<OrigamiPaigeLogic>().PaigeTransform();
        }
        UIUtilityFunctions.Self.ActivateLives();
        PlayerStatusManager.SetConstraint(PlayerConstraints.Transform, "EndlessBunner", true);
        PlayerAnimationLogic.CanChangeState = false;
        PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.Run, 1f);
        PlayerAnimationLogic.Self.SetFacing(PaigeFacing.Right);
        EndlessBunnerRunning = true;
    }
    public void EndEndlessBunner() {
        WindPart.Stop();
        CloudPart.Stop();
        print(WingPart.name);
        // Destroy on a ParticleSystem removes that component, not its GameObject.
        Destroy(WingPart);
        foreach (ParticleSystem part in CloudDustPart) {
            part.GetComponent<RandomizedParticlePlayer>().SetParticlePlayer(false);
        }
        if (PlayerStatusManager.Transformed == true)
        {
            PlayerStaticFuntions.Self.GetComponent<OrigamiPaigeLogic>().PaigeTransform();
        }
        UIUtilityFunctions.Self.DeactivateLives();
        PlayerStatusManager.SetConstraint(PlayerConstraints.Movement, "EndlessBunner", false);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Facing, "EndlessBunner", false);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Transform, "EndlessBunner", false);
        PlayerStatusManager.SetConstraint(PlayerConstraints.Camera, "EndlessBunner", false);
        PlayerAnimationLogic.CanChangeState = true;
        EndlessBunnerRunning = false;
    }

    public void RemoveFromRockList(GameObject objToRemove) {
        ActiveRockList.Remove(objToRemove);
    }

    void DestroyAllRocks() {
        foreach (GameObject rock in ActiveRockList) {
            // 99 exceeds the default 4 s LifeDuration, so each rock ends on its next Update.
            rock.GetComponent<BunnerRockLogic>().lifeTimer = 99;
        }
    }



    /// <summary>
    /// Static so rocks can call it directly; Lives may go below zero, and BunnerUpdate treats any
    /// value at or below zero as lost.
    /// </summary>
    public  static void LoseLife() {
        UIUtilityFunctions.Self.LoseLife();
        Lives -= 1;
    }

    void GetCam()
    {
        // Runs 0.25 s after Start via Invoke and gives the camera start point to CameraLogic.
        GameObject.Find("Main Camera").GetComponent<CameraLogic>().BunnerStartPos = CameraStartPoint.position;
    }
}
