/*
 * Debug shortcuts: while left Control is held, a digit key from 1 to 9 teleports the player
 * transform to one of nine reference points. B or N forward to methods on the player's
 * PlayerStatusManager. All reference transforms and the player fields are assigned in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheatBehavior : MonoBehaviour {

    // Reference points for each of the cheatCodes
    public Transform foyerCheat;
    /// <summary>
    /// Points for keys 2 through 9 follow in key order; foyerCheat above is key 1.
    /// </summary>
    public Transform transitoryStartCheat;
    public Transform transitoryEndCheat;
    public Transform sandRoomCheat;
    public Transform interiorCheat;
    public Transform obeliskStartCheat;
    public Transform obeliskMidCheat;
    public Transform obeliskEndCheat;
    public Transform planetariumCheat;

    /// <summary>
    /// The teleport only writes this transform's position; nothing else about the player is reset.
    /// </summary>
    public Transform playerCharacter;
    public PlayerStatusManager myStatus;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // GetKey checks that Control is held at all, while each GetKeyDown below fires only on the
        // frame its key goes down, so holding a digit teleports once.
        if (Input.GetKey(KeyCode.LeftControl))
        {
            // Only one shortcut is handled per frame; the else-if chain gives lower digits
            // priority.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                playerCharacter.position = foyerCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                playerCharacter.position = transitoryStartCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                playerCharacter.position = transitoryEndCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                playerCharacter.position = sandRoomCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                playerCharacter.position = interiorCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                playerCharacter.position = obeliskStartCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                playerCharacter.position = obeliskMidCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                playerCharacter.position = obeliskEndCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                playerCharacter.position = planetariumCheat.position;
            }
            else if (Input.GetKeyDown(KeyCode.B))
            {
                // B and N do nothing themselves here; their effect comes from PlayerStatusManager.
                myStatus.ChangeBook();
            }
            else if (Input.GetKeyDown(KeyCode.N))
            {
                myStatus.ChangeDrum();
            }
        }
    }
}
