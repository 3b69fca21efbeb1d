/*
 * Handles Paige's drum. Update starts a drum beat when the player has the drum, no icon is active
 * and no beat is in progress. Starting a beat locks control under "DrumLock" and plays DrumBeat.
 * OnDrumBeat and EndDrumming are public and not called here; they play the particles, scare a
 * nearby basilisk head and undo the lock. The trigger callbacks track which head, if any, is in
 * range.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaigeDrumLogic : MonoBehaviour
{
    public AudioClip DrumSound;
    /// <summary>
    /// Blocks a new beat from starting until EndDrumming clears it.
    /// </summary>
    bool DrumBeating;

    public List<ParticleSystem> DrumBeatPart = new List<ParticleSystem>();


    public static bool HasDrum = false;

    bool nearBas;
    /// <summary>
    /// Holds the last head that entered; leaving any head's trigger clears it, even if another head
    /// is still inside.
    /// </summary>
    GameObject bas;

    PlayerStatusManager playStatTemp;

    // Start is called before the first frame update
    void Start()
    {
        playStatTemp = GameObject.Find("PlayerCharacter").GetComponent<PlayerStatusManager>();

    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerStatusManager.HasDrum && !playStatTemp.GetIconActive() && !DrumBeating)
        {
            if (Input.GetButtonDown("XButton") || Input.GetKeyDown(KeyCode.E))
            {
                PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "DrumLock", true);
                // The gate is closed so the DrumBeat animation is not replaced before EndDrumming
                // reopens it.
                PlayerAnimationLogic.CanChangeState = false;
                Debug.Log("Start of Drum beat is somehow always running");
                PlayerAnimationLogic.Self.ChangePlayerAnimation(PaigeAnimation.DrumBeat);
                DrumBeating = true;

            }

           
        }
    }

    public void OnDrumBeat ()
    {
        foreach (ParticleSystem item in DrumBeatPart)
        {
            item.Play();
        }
        // The head is checked for null as well as nearBas; RunAway is called on its
        // BasInteriorLogic only when both hold.
        if (nearBas && bas!=null)
        {
            bas.GetComponent<BasInteriorLogic>().RunAway();
        }
    }

    public void EndDrumming()
    {
        DrumBeating = false;
        // Removes only the "DrumLock" entry, so other locks such as a cinematic one stay in place.
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "DrumLock", false);
        Debug.Log("End drumming is always playing");
        PlayerAnimationLogic.CanChangeState = true;
    }

    private void OnTriggerEnter(Collider otherObj)
    {
        if (otherObj.tag =="BasHead")
        {
            nearBas = true;
            bas = otherObj.gameObject;
        }
    }

    private void OnTriggerExit(Collider otherObj)
    {
        if (otherObj.tag == "BasHead")
        {
            nearBas = false;
            bas = null;
        }
    }


}
