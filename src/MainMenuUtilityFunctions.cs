/*
 * Main menu button handlers, each gated by MainMenuLogic.Self.LoadingScreensDone, which also
 * serves as the menu's input-ready flag. HowToPlay clears that flag and opens the panel. Update
 * sets it again when the panel is closed with B, Space, Escape or E.
 */
using UnityEngine;

public class MainMenuUtilityFunctions : MonoBehaviour
{
    public GameObject howToPlay;
    private bool canExitHTP = false;

    #region Main Functions
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Closing needs the panel open, the flag cleared by HowToPlay, and canExitHTP set.
        if (canExitHTP && howToPlay.activeSelf && !MainMenuLogic.Self.LoadingScreensDone)
        {
            if (Input.GetButtonDown("BButton") || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.E))
            {
                MainMenuLogic.Self.LoadingScreensDone = true;
                howToPlay.SetActive(false);
                canExitHTP = false;

            }
        }
    }
    #endregion

    #region UI Functions

    public void PlayGame()
    {
        if (MainMenuLogic.Self.LoadingScreensDone)
        {
            SceneLoader.Self.LoadLevelAfterXSeconds("Preamble", 2.5f, true);
        }
    }

    public void HowToPlay()
    {
        if (MainMenuLogic.Self.LoadingScreensDone)
        {
            MainMenuLogic.Self.LoadingScreensDone = false;
            howToPlay.SetActive(true);
            // Closing is only allowed 0.1 s later, when ActiveHTP sets canExitHTP, so the press
            // that opened the panel cannot also close it.
            Invoke("ActiveHTP", 0.1f);
        }
    }

    public void Credits()
    {
        if (MainMenuLogic.Self.LoadingScreensDone)
        {
            SceneLoader.Self.LoadLevelAfterXSeconds("Credits", 2.0f, true);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    #endregion

    void ActiveHTP()
    {
        canExitHTP = true;
    }

    public void LoadMainLevelAfterXSeconds(float sec)
    {
        if (MainMenuLogic.Self.LoadingScreensDone)
        {
            SceneLoader.Self.LoadLevelAfterXSeconds("Preamble", sec, true);
        }
    }
}
