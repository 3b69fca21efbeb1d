/*
 * Each spawned rock times its own life and, once lifeTimer reaches LifeDuration, leaves
 * EndlessBunnerController's active list and destroys itself. The controller ends rocks early by
 * setting lifeTimer to 99. Touching the player costs a life, but only while the run is live and
 * rock immunity is off.
 */
using UnityEngine;

public class BunnerRockLogic : MonoBehaviour {

    private Transform globalObj;
    [HideInInspector]
    public float lifeTimer;
    public float LifeDuration = 4;
    // Use this for initialization
    void Start () {
        globalObj = GameObject.Find("GlobalScripts").transform;
    }
	
	// Update is called once per frame
	void Update () {
        lifeTimer += Time.deltaTime;   
        if (GameObject.Find("LevelObject").GetComponent<EndlessBunnerController>().distDropped >= GameObject.Find("LevelObject").GetComponent<EndlessBunnerController>().TotalDistToDrop) {
            GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().moveUnitsPerSecond.value.Set(GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().moveUnitsPerSecond.value.x, 0, GetComponent<UnityStandardAssets.Utility.AutoMoveAndRotate>().moveUnitsPerSecond.value.z);
        }

        if (lifeTimer >= LifeDuration) {
            GameObject.Find("LevelObject").GetComponent<EndlessBunnerController>().RemoveFromRockList(this.gameObject);
            // Update keeps running during the 0.05 s delay, so the removal may repeat; List.Remove
            // on an item already gone just returns false.
            Destroy(this.gameObject, 0.05f);
        }
	}

    private void OnTriggerEnter(Collider otherObj) {
        // Unity still sends trigger messages to disabled scripts, hence the enabled check.
        if (this.enabled && otherObj.tag == "Player" && GameObject.Find("LevelObject").GetComponent<EndlessBunnerController>().RocksDontHurt != true && EndlessBunnerController.EndlessBunnerRunning == true)
        {
            EndlessBunnerController.LoseLife();
            GameObject.Find("Main Camera").GetComponent<CameraShake>().BigShakeStart(0.5f);
            globalObj.GetComponent<SoundManager>().PlaySFX("BunnerRockHurt", 1.45f);
        }
    }
}
