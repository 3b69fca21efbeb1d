/*
 * Previews blood effects by key: Backspace replays every child particle system and Backslash
 * toggles the scene's Blood_Screen object on and off.
 */
using UnityEngine;

public class EffectPreview : MonoBehaviour
{
    ParticleSystem[] parts;
    GameObject bscreen;
    bool bscreenisactive;

    void Start()
    {
        parts = GetComponentsInChildren<ParticleSystem>();
        // Found before it is hidden, since Find only returns active objects; the flag then mirrors
        // its active state.
        bscreen = GameObject.Find("Blood_Screen");
        bscreen.SetActive(false);
        bscreenisactive = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            foreach (ParticleSystem bloodParts in parts)
        {
                bloodParts.Play();
        }
    }
        if (Input.GetKeyDown(KeyCode.Backslash))
        {
            if (bscreenisactive == true)
            {
                bscreen.SetActive(false);
                bscreenisactive = false;
            }

            else
            {
                bscreenisactive = true;
                bscreen.SetActive(true);
            }
            
        }
    }


}
