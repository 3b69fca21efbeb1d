using UnityEngine;

public class SubMenuLogic : MonoBehaviour {



    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {

        // This returns from the sub menu to the "Default" state of MainMenuLogic.Self, which must
        // exist.
        if (Input.GetButtonDown("BButton"))
        {
            MainMenuLogic.Self.SetUIState("Default");
        }
    }
}
