using UnityEngine;

// The cheat switch on GlobalScripts: MusicManager's and ToggleEffects' cheat keys work only while
// it is on.
public class Cheats : MonoBehaviour
{
    public bool cheatsenabled = false;
}
