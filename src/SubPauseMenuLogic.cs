using UnityEngine;

public class SubPauseMenuLogic : MonoBehaviour {

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {

        // This returns to the pause menu's "DefaultOn" state.
        if (Input.GetButtonDown("BButton"))
        {
            PauseLogic.Self.SetUIState("DefaultOn");
        }
    }
}
