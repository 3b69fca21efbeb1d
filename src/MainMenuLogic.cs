/*
 * Switches main menu screens by name. Start indexes UIStatesList by StateName, and SetUIState
 * applies the chosen state's active flags to its objects and selects its GameObject for controller
 * navigation. While LoadingScreensDone is set, FixedUpdate restores the "Default" state's
 * selection whenever nothing is selected, so a "Default" entry must exist.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MainMenuLogic : MonoBehaviour
{
    public static MainMenuLogic Self;
    public List<MenuUIState> UIStatesList = new List<MenuUIState>();
    private Dictionary<string, MenuUIState> MenuUIStateDic = new Dictionary<string, MenuUIState>();

    [HideInInspector]
    public bool LoadingScreensDone = false;

    #region Main Functions

	// Use this for initialization
	void Start ()
    {
	    if(MainMenuLogic.Self == null)
        {
            MainMenuLogic.Self = this;
        }

        foreach (MenuUIState state in UIStatesList)
        {
            // A repeated StateName throws here.
            MenuUIStateDic.Add(state.StateName, state);
        }
	}

    void FixedUpdate()
    {
        if (MainMenuLogic.Self == null)
        {
            MainMenuLogic.Self = this;
        }

        if (LoadingScreensDone)
        {
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                EventSystem.current.SetSelectedGameObject(MenuUIStateDic["Default"].SelectedGameObject);
            }
        }
    }

    #endregion

    #region UI State Events

    public void SetUIState(string state)
    {
        // An unknown state name is ignored.
        if (MenuUIStateDic.ContainsKey(state))
        {
            foreach (MenuUIObjects obj in MenuUIStateDic[state].ObjectsToAlter)
            {
                obj.Object.SetActive(obj.Active);
            }
            EventSystem.current.SetSelectedGameObject(MenuUIStateDic[state].SelectedGameObject);
        }
    }

    #endregion
}
