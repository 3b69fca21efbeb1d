// Stand-in for UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager (Unity Standard Assets), written for the game's scripts.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    // Reads the same named axes and buttons as UnityEngine.Input (set by the host).
    public static class CrossPlatformInputManager
    {
        public static float GetAxisRaw(string name) => Input.GetAxisRaw(name);
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
    }
}
