using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the victory sequence: moves the player to the end point, shows the victory text and fireworks, then returns to the main menu.
/// </summary>
public class EndSequence : MonoBehaviour {

    public GameObject victorytext;  //The text shown on victory.

    //The firework particle systems.
    public ParticleSystem red;
    public ParticleSystem blue;
    public ParticleSystem green;
    public ParticleSystem pink;
    public ParticleSystem yellow;
    public ParticleSystem orange;
    public ParticleSystem purple;
    public ParticleSystem white;
    public ParticleSystem cyan;
    public ParticleSystem pink2;

    public GameObject playerobj;    //The player object.
    public Transform endpos;        //The location the player is moved to.

    //Starts the timed steps of the end sequence.
    public void DoEndSequence()
    {
        // Timeline from this call: fade at 0 s, teleport at 0.25 s, unfade after 1 s, text and
        // fireworks at 2 s, main menu at 8 s. The Invoke strings must match method names.
        playerobj.GetComponent<RespawnCodeNet>().FadeInAfterTime(0.0f);
        Invoke("TeleportP", 0.25f);
        Debug.Log("doing end sequenc");
        playerobj.GetComponent<RespawnCodeNet>().UnfadeAfterTime(1.0f);
        Invoke("FadeInText", 2.0f);
        Invoke("FireWorksFuckYeah", 2.0f);
        Invoke("LoadMainMenu", 8.0f);
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadMainMenu()
    {
        // "MainMenu" must be in the build's scene list.
        SceneManager.LoadScene("MainMenu");
    }

    //Moves the player to the end point.
    public void TeleportP()
    {
        playerobj.transform.position = endpos.position;
    }

    public void FadeInText()
    {
        victorytext.GetComponent<Text>().CrossFadeAlpha(1.0f, 1.0f, false);
    }

    //Starts all the fireworks.
    public void FireWorksFuckYeah()
    {
        red.Play();
        blue.Play();
        green.Play();
        pink.Play();
        yellow.Play();
        orange.Play();
        purple.Play();
        white.Play();
        cyan.Play();
        pink2.Play();
    }

    // Use this for initialization
    void Start () {
        // The victory text is hidden instantly so FadeInText can reveal it.
        victorytext.GetComponent<Text>().CrossFadeAlpha(0.0f, 0.0f, false);

        //Staggers the fireworks.
        white.startDelay = 2.5f;
        pink.startDelay = 1.0f;
        green.startDelay = 0.5f;
        yellow.startDelay = 1.5f;
        orange.startDelay = 2.0f;
        purple.startDelay = 1.75f;
        cyan.startDelay = 3.0f;
        pink2.startDelay = 3.5f;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
