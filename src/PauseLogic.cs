/*
 * Toggles pausing with StartButton. Pause halts time and music and applies the "DefaultOn" UI
 * state; UnPause reverses both and applies "Off". UI states come from the inspector list and are
 * indexed by StateName in Start. SetUIState switches each listed object on or off and moves the
 * event system's selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

[Serializable]
public class MenuUIState
{
    public string StateName;
    public GameObject SelectedGameObject;
    public List<MenuUIObjects> ObjectsToAlter = new List<MenuUIObjects>();
}

[Serializable]
public class MenuUIObjects
{
    public GameObject Object;
    public bool Active;
}

public class PauseLogic : MonoBehaviour {

	public GameObject SceneLoaderObj;

    public List<MenuUIState> UIStatesList = new List<MenuUIState>();

    Dictionary<string, MenuUIState> MenuUIStateDic = new Dictionary<string, MenuUIState>();

    public static PauseLogic Self;

    private bool paused = false;
    public static SceneLoader loadingUtility;

    void Awake()
    {
        if(Self == null)
        {
            Self = this;
        }
    }

    // Use this for initialization
    void Start () {

        foreach(MenuUIState state in UIStatesList)
        {
            // Dictionary.Add throws on a repeated StateName, so each entry in UIStatesList needs a
            // distinct name.
            MenuUIStateDic.Add(state.StateName, state);
        }
		// A SceneLoader is created from the prefab only when none has registered as
		// SceneLoader.Self yet.
		if (SceneLoader.Self == null) {
			Instantiate (SceneLoaderObj);
		}

        //Grabs reference to our loadingUtility script
        loadingUtility = SceneLoader.Self;
	}
	
	// Update is called once per frame
	void Update () {
		if (Self == null) {
			Self = this;
		}
        // Input is ignored while a level is loading; loadingUtility is set in Start, so this needs
        // Start to have run.
        if (!loadingUtility.loadingLevel && Input.GetButtonDown("StartButton"))
        {
            if (!paused)
            {
                GetComponent<SoundManager>().PlaySFX("PageFlipTwo", 0.65f);
                Pause();
            }
            else
            {
                GetComponent<SoundManager>().PlaySFX("BookClose", 0.65f);
                UnPause();
            }
        }

    }

    public void SetUIState(string state)
    {

        // An unknown name changes nothing, plays no sound and keeps the current selection.
        if (MenuUIStateDic.ContainsKey(state))
        {
            foreach (MenuUIObjects uiObj in MenuUIStateDic[state].ObjectsToAlter)
            {
                uiObj.Object.SetActive(uiObj.Active);
            }
            GetComponent<SoundManager>().PlaySFX("PageFlipOne", 1.65f);
            EventSystem.current.SetSelectedGameObject(MenuUIStateDic[state].SelectedGameObject);
        }
        

    }

    //Handles setting the UI differently based on if we're paused or not
    public void Pause()
    {
        GetComponent<SoundManager>().PauseMusic(true);
        // With timeScale 0, scaled time and physics steps stop until UnPause sets it back to 1.
        Time.timeScale = 0;
        SetUIState("DefaultOn");
        paused = true;
    }

    public void UnPause()
    {
        GetComponent<SoundManager>().PauseMusic(false);
        Time.timeScale = 1;
        SetUIState("Off");
        paused = false;
    }
}
