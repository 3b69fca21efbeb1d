using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenuUtilityFunctions : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ReloadLevel()
    {
        // Restores Time.timeScale to 1 and hides the menu before the reload is scheduled.
        PauseLogic.Self.UnPause();
        SceneLoader.Self.LoadLevelAfterXSeconds(SceneManager.GetActiveScene().name, 2, true);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
