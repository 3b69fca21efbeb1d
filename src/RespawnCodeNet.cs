/*
 * Respawns the player after falling below yposition_death. BeginRespawn fades the screen to black
 * and plays the death sound. One second later ResetPosition moves the player back to where Awake
 * found them and resets barriers and tale health. After another second Unfade clears the screen
 * and lifts the "DeathLock" control constraint.
 */
using UnityEngine;
using UnityEngine.UI;

public class RespawnCodeNet : MonoBehaviour {
    

    public float yposition_death;
    public AudioClip deathsound;
    public AudioClip respawnsound;
    public Vector3 origposition;

    private bool respawning;

    public Image RespawnScreen;

    public GameObject global;
    public Vector3 transpos;

    public bool isdead;

    void Awake() {
        origposition = transform.position;
        respawning = false;

        Color opaqueBlack = new Color(0, 0, 0, 1);
        RespawnScreen.rectTransform.position = new Vector3(0, 0, 0);
        RespawnScreen.GetComponent<Graphic>().color = opaqueBlack;

        // The instant fade to full alpha comes before the 1 s fade to zero, so every scene opens
        // from black.
        RespawnScreen.GetComponent<Graphic>().CrossFadeAlpha(1, 0,false);
        RespawnScreen.GetComponent<Graphic>().CrossFadeAlpha(0, 1, false);
         
    }

    void Start() {
        global = GameObject.Find("GlobalScripts");
        transpos = new Vector3();
    }
	void Update() {
        // respawning blocks a second trigger while the player is still below the line during the
        // fade.
        if (transform.position.y < yposition_death && !respawning) {
            BeginRespawn();
        }

    }

    public void BeginRespawn() {
        RespawnScreen.GetComponent<Graphic>().CrossFadeAlpha(1, 1, false);
        respawning = true;
        AudioSource.PlayClipAtPoint(deathsound, transform.position);
        // ResetPosition runs one second later, when the 1 s fade to black has just finished, so
        // the move happens out of sight.
        Invoke("ResetPosition", 1f);
        global.GetComponent<SoundManager>().NextTrack("MainTheme");
    }

    public void ResetPosition() {
        transform.position = origposition;
        AudioSource.PlayClipAtPoint(respawnsound, transform.position);
        Invoke("Unfade", 1f);
        global.GetComponent<Barriers>().DeactivateBarriers();
        global.GetComponent<Barriers>().ResetAllBarrierTriggerZones();
        global.GetComponent<Barriers>().ratbarriers = true;
        global.GetComponent<ResetAllTalesHealth>().ResetAllTalesHealthF();

    }

    public void Unfade() {
        RespawnScreen.GetComponent<Graphic>().CrossFadeAlpha(0, 1f, false);
        respawning = false;
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "DeathLock", false);
    }

    public void UnfadeAfterTime(float time) {
        Invoke("JustScreen", time);
    }

    public void JustScreen() {
        RespawnScreen.GetComponent<Graphic>().CrossFadeAlpha(0, 1f, false);
    }

    public void JustInScreen() {
        RespawnScreen.GetComponent<Graphic>().CrossFadeAlpha(1, 1f, false);
    }

    public void FadeInAfterTime(float time) {
        Invoke("JustInScreen", time);

    }


}
