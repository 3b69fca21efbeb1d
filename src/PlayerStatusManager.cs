/*
 * Keeps the player's shared status as static flags and as seven categories of named locks, each a
 * static dictionary from lock name to bool. Gameplay code raises or clears a lock with
 * SetConstraint(category, name, value) and asks CanMove, CanControl and the other Can checks,
 * which give false while any lock of that category is true, so several systems can block the same
 * action independently. Start fills the dictionaries, and because they are static they outlive any
 * single instance. The component also shows and hides one status icon object and logs lock states
 * from numpad keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStatusManager : MonoBehaviour
{
    #region Variables

    #region Booleans
    /// <summary>
    /// Raised by PlayerStaticFuntions.KnockPlayerBack together with the KnockbackLock movement and
    /// jump locks; its FixedUpdate clears all three once the rigidbody's vertical velocity is
    /// exactly zero.
    /// </summary>
    public static bool KnockedBack = false;

    /// <summary>
    /// Cleared by PlayerStaticFuntions when the player finishes walking out of the connected door,
    /// together with the DoorLock control lock.
    /// </summary>
    public static bool GoingThroughDoor = false;

	public static bool OnGround = false;

    /// <summary>
    /// Set by PlayerStaticFuntions.SetDodge and cleared there once its dodge timer passes the dodge
    /// duration.
    /// </summary>
    public static bool Dodging = false;

    public static bool Blocking = false;

    public static bool UsingMoveSpecial = false;

    public static bool Transformed = false;

    /// <summary>
    /// ChangeBook and ChangeDrum set these to true; nothing in this class sets them back to false.
    /// </summary>
    public static bool HasBook = false;
    public static bool HasDrum = false;
    #endregion

    #region Constraints
    /// <summary>
    /// Add To Dictionary: "", false;       <-- change the bool to faslse;
    /// Set constraint: SetConstraint(PlayerConstraints.,"", bool);
    /// </summary>

    /// <summary>
    /// Move Constraints:   Add to the dictionary here
    /// </summary>
    public static Dictionary<string, bool> MoveConstraints = new Dictionary<string, bool>();

    /// <summary>
    /// Control Constraints:   Add to the dictionary here
    /// </summary>
    public static Dictionary<string, bool> ControlConstraints = new Dictionary<string, bool>();

    /// <summary>
    /// Jump Constraints:   Add to the dictionary here
    /// </summary>
    public static Dictionary<string, bool> JumpConstraints = new Dictionary<string, bool>();

    /// <summary>
    /// Transform Constraints:   Add to the dictionary here
    /// </summary>
    public static Dictionary<string, bool> TransformConstraints = new Dictionary<string, bool>();

    /// <summary>
    /// Camera Constraints:   Add to the dictionary here
    /// </summary>
    public static Dictionary<string, bool> CameraConstraints = new Dictionary<string, bool>();

    /// <summary>
    /// Facing Constraints:   Add to the dictionary here
    /// </summary>
    public static Dictionary<string, bool> FacingConstraints = new Dictionary<string, bool>();

    /// <summary>
    /// Block Constraints:   Add to the dictionary here
    /// </summary>
    public static Dictionary<string, bool> BlockConstraints = new Dictionary<string, bool>();
    #endregion

    #region Icon
    public GameObject StatusIcon = null;
    #endregion

    /// <summary>
    /// The first instance to run Awake claims Self; a later instance leaves it pointing at the
    /// first.
    /// </summary>
    public static PlayerStatusManager Self;
    /// <summary>
    /// The icon last passed to EnableIcon, which DisableIcon compares against.
    /// </summary>
    IconStates curIcon;
    #endregion

    void Awake()
    {
        if (Self == null)
        {
            Self = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        #region Constraint initialiation
        //Set up the Move Constraints
        if (MoveConstraints.Count == 0)
        {
            // Each category is filled only while it is empty. The dictionaries are static, so a
            // second Start, from another instance or a reloaded scene, finds them already
            // populated, and calling Add again with an existing key would throw. Every lock starts
            // released. A name must be registered here for SetConstraint to have any effect on it.
            MoveConstraints.Add("LandingLock", false);
            MoveConstraints.Add("AttackLock", false);
            MoveConstraints.Add("KnockbackLock", false);
            MoveConstraints.Add("BisonBasicAttack", false);
            MoveConstraints.Add("HitByStomp", false);
            MoveConstraints.Add("HitByDragonSlam", false);
            MoveConstraints.Add("Blocking", false);
            MoveConstraints.Add("EndlessBunner", false);
        }

        //Set up the Transform Constraints
        if(TransformConstraints.Count == 0)
        {
            TransformConstraints.Add("EndlessBunner", false);
        }

        //Set up the Control Constraints
        if(ControlConstraints.Count == 0)
        {
            // Several names here, such as AttackLock and LandingLock, also exist in other
            // categories. The entries are independent, so a caller that wants to block both
            // control and jumping calls SetConstraint once for each category.
            ControlConstraints.Add("CinematicLock", false);
            ControlConstraints.Add("AttackLock", false);
            ControlConstraints.Add("DoorLock", false);
            ControlConstraints.Add("DeathLock", false);
            ControlConstraints.Add("PixelMaskLock", false);
            ControlConstraints.Add("LandingLock", false);
            ControlConstraints.Add("BisonBasicAttack", false);
            ControlConstraints.Add("Dodge", false);
            ControlConstraints.Add("Interaction", false);
            ControlConstraints.Add("HitByStomp", false);
            ControlConstraints.Add("HitByDragonSlam", false);
            ControlConstraints.Add("Blocking", false);
            ControlConstraints.Add("SheildBroken", false);
            ControlConstraints.Add("Paused", false);
            ControlConstraints.Add("UsingItem", false);
            ControlConstraints.Add("EndlessBunner", false);
            ControlConstraints.Add("DrumLock", false);
        }

        //Set up the Jump Constraints
        if (JumpConstraints.Count == 0)
        {
            JumpConstraints.Add("AttackLock", false);
            JumpConstraints.Add("LandingLock", false);
            JumpConstraints.Add("KnockbackLock", false);
            JumpConstraints.Add("BisonBasicAttack", false);
            JumpConstraints.Add("HitByStomp", false);
            JumpConstraints.Add("HitByDragonSlam", false);
            JumpConstraints.Add("Blocking", false);
        }
        
        //Set up the Camera Constraints
        if(CameraConstraints.Count == 0)
        {
            CameraConstraints.Add("DoorLock", false);
            CameraConstraints.Add("CinematicLock", false);
            CameraConstraints.Add("Interaction", false);
            CameraConstraints.Add("ScreenShake", false);
            CameraConstraints.Add("EndlessBunner", false);
        }

        // The facing and block categories each start with a single lock.
        if(FacingConstraints.Count == 0)
        {
            FacingConstraints.Add("EndlessBunner", false);
        }

        //Set up the Block Constraints
        if (BlockConstraints.Count == 0)
        {
            BlockConstraints.Add("SheildBroken", false);
        }
        #endregion
    }

    // Update is called once per frame
    void Update()
    {
        // Debug keys: keypad 1, 2, 3, 5 and 7 dump every lock in one category to the console,
        // while 4 and 6 log the result of a single Can check.
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            CheckStatusOfLock(PlayerConstraints.Control);
        }

        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            CheckStatusOfLock(PlayerConstraints.Movement);
        }

        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            CheckStatusOfLock(PlayerConstraints.Jumping);
        }

        if (Input.GetKeyDown(KeyCode.Keypad4))
        {
            Debug.Log("Can Attack is set to: " + CanTransform());
        }

        if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            CheckStatusOfLock(PlayerConstraints.Camera);
        }

        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            Debug.Log("Can Dodge is set to: " + CanFace());
            CheckStatusOfLock(PlayerConstraints.Facing);
        }

        if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            CheckStatusOfLock(PlayerConstraints.Block);
        }
    }

    public void ChangeBook()
    {
        HasBook = true;
    }

    public void ChangeDrum()
    {
        HasDrum = true;
    }

    /// <summary>
    /// Shows the icon object if it is hidden and forwards the icon through SendMessage, which calls
    /// a ChangeIcon method on the components of that object. The icon is remembered so that
    /// DisableIcon can tell whether it is still the one being shown.
    /// </summary>
    public void EnableIcon(IconStates icon)
    {
        if (!StatusIcon.activeInHierarchy)
            StatusIcon.SetActive(true);

        curIcon = icon;
        StatusIcon.SendMessage("ChangeIcon", icon);
    }
    public bool GetIconActive()
    {
        // activeInHierarchy is also false when a parent of the icon object is inactive, even if
        // the object itself is set active.
        return StatusIcon.activeInHierarchy;
    }

    /// <summary>
    /// Hides the icon only when the given icon is the last one enabled, so clearing an older icon
    /// does not hide a newer one. For example, EnableIcon(A), then EnableIcon(B), then
    /// DisableIcon(A) leaves B visible.
    /// </summary>
    public void DisableIcon(IconStates icon)
    {
        if(curIcon == icon)
            StatusIcon.SetActive(false);
    }

    /// <summary>
    /// Grabs all the lists and searches for the key with that gets found into the lists.
    /// Any found key gets set to the give val.
    /// </summary>
    public static void SetConstraint(PlayerConstraints constraint, string name, bool val)
    {
        // The category selects which dictionary is searched; no other dictionary is touched.
        switch (constraint)
        {
            case PlayerConstraints.Movement:
                // Looping over a copied key list lets the loop write values back into the
                // dictionary without changing it while it is being enumerated.
                List<string> moveKeyList = new List<string>(MoveConstraints.Keys);
                foreach (string keyName in moveKeyList)
                {
                    // Keys are unique, so at most one entry changes. An unregistered name matches
                    // nothing and is ignored rather than added, so it never blocks anything.
                    if (keyName == name)
                        MoveConstraints[keyName] = val;
                }
                break;

            case PlayerConstraints.Transform:
                List<string> transformKeyList = new List<string>(TransformConstraints.Keys);
                foreach (string keyName in transformKeyList)
                {
                    if (keyName == name)
                        TransformConstraints[keyName] = val;
                }
                break;

            case PlayerConstraints.Jumping:
                List<string> jumpKeyList = new List<string>(JumpConstraints.Keys);
                foreach (string keyName in jumpKeyList)
                {
                    if (keyName == name)
                        JumpConstraints[keyName] = val;
                }
                break;

            case PlayerConstraints.Control:
                List<string> controlKeyList = new List<string>(ControlConstraints.Keys);
                foreach (string keyName in controlKeyList)
                {
                    if (keyName == name)
                        ControlConstraints[keyName] = val;
                }
                break;

            case PlayerConstraints.Camera:
                List<string> cameraKeyList = new List<string>(CameraConstraints.Keys);
                foreach (string keyName in cameraKeyList)
                {
                    if (keyName == name)
                        CameraConstraints[keyName] = val;
                }
                break;

            case PlayerConstraints.Facing:
                List<string> facingKeyList = new List<string>(FacingConstraints.Keys);
                foreach (string keyName in facingKeyList)
                {
                    if (keyName == name)
                        FacingConstraints[keyName] = val;
                }
                break;

            case PlayerConstraints.Block:
                List<string> blockKeyList = new List<string>(BlockConstraints.Keys);
                foreach (string keyName in blockKeyList)
                {
                    if (keyName == name)
                        BlockConstraints[keyName] = val;
                }
                break;

            // A category with no case here leaves every lock unchanged.
            default:
                break;
        }
    }

    /******* Check Constraints **********
     * Each returns false when any lock of its kind is set
     */
    public static bool CanMove()
    {
        // Returns true only when every movement lock is false. An empty dictionary, as before
        // Start has filled it, also gives true. For example, with KnockbackLock true and all
        // others false, the loop reaches that key and returns false. The other Can checks below
        // follow the same pattern for their own dictionaries.
        List<string> keyList = new List<string>(MoveConstraints.Keys);
        foreach (string keyName in keyList)
        {
            if (MoveConstraints[keyName])
                return false;
        }
        return true;
    }
    public static bool CanJump()
    {
        List<string> keyList = new List<string>(JumpConstraints.Keys);
        foreach (string keyName in keyList)
        {
            if (JumpConstraints[keyName])
                return false;
        }
        return true;
    }
    public static bool CanTransform()
    {
        List<string> keyList = new List<string>(TransformConstraints.Keys);
        foreach (string keyName in keyList)
        {
            if (TransformConstraints[keyName])
                return false;
        }
        return true;
    }
    /// <summary>
    /// PlayerStaticFuntions advances its door and point-to-point movement only while this returns
    /// false, so any raised control lock, such as DoorLock, lets those scripted moves run.
    /// </summary>
    public static bool CanControl()
    {
        List<string> keyList = new List<string>(ControlConstraints.Keys);
        foreach (string keyName in keyList)
        {
            if (ControlConstraints[keyName])
                return false;
        }
        return true;
    }
    public static bool CanCamera()
    {
        List<string> keyList = new List<string>(CameraConstraints.Keys);
        foreach (string keyName in keyList)
        {
            if (CameraConstraints[keyName])
                return false;
        }
        return true;
    }
    public static bool CanFace()
    {
        List<string> keyList = new List<string>(FacingConstraints.Keys);
        foreach (string keyName in keyList)
        {
            if (FacingConstraints[keyName])
                return false;
        }
        return true;
    }
    public static bool CanBlock()
    {
        List<string> keyList = new List<string>(BlockConstraints.Keys);
        foreach (string keyName in keyList)
        {
            if (BlockConstraints[keyName])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Logs each lock name with its current value for the chosen category. It only reads, and a
    /// category with no case here logs nothing.
    /// </summary>
    public static void CheckStatusOfLock(PlayerConstraints constraint)
    {
        switch (constraint)
        {
            case PlayerConstraints.Movement:
                List<string> moveKeyList = new List<string>(MoveConstraints.Keys);
                foreach (string keyName in moveKeyList)
                {
                    Debug.Log("Move Lock: " + keyName + " Status: " + MoveConstraints[keyName]);
                }
                break;

            case PlayerConstraints.Transform:
                List<string> transformKeyList = new List<string>(TransformConstraints.Keys);
                foreach (string keyName in transformKeyList)
                {
                    Debug.Log("Attack Lock: " + keyName + " Status: " + TransformConstraints[keyName]);
                }
                break;

            case PlayerConstraints.Jumping:
                List<string> jumpKeyList = new List<string>(JumpConstraints.Keys);
                foreach (string keyName in jumpKeyList)
                {
                    Debug.Log("Jump Lock: " + keyName + " Status: " + JumpConstraints[keyName]);
                }
                break;

            case PlayerConstraints.Control:
                List<string> controlKeyList = new List<string>(ControlConstraints.Keys);
                foreach (string keyName in controlKeyList)
                {
                    Debug.Log("Control Lock: " + keyName + " Status: " + ControlConstraints[keyName]);
                }
                break;

            case PlayerConstraints.Camera:
                List<string> cameraKeyList = new List<string>(CameraConstraints.Keys);
                foreach (string keyName in cameraKeyList)
                {
                    Debug.Log("Camera Lock: " + keyName + " Status: " + CameraConstraints[keyName]);
                }
                break;

            case PlayerConstraints.Facing:
                List<string> facingKeyList = new List<string>(FacingConstraints.Keys);
                foreach (string keyName in facingKeyList)
                {
                    Debug.Log("Dodge Lock: " + keyName + " Status: " + FacingConstraints[keyName]);
                }
                break;

            case PlayerConstraints.Block:
                List<string> blockKeyList = new List<string>(BlockConstraints.Keys);
                foreach (string keyName in blockKeyList)
                {
                    Debug.Log("Block Lock: " + keyName + " Status: " + BlockConstraints[keyName]);
                }
                break;

            default:
                break;
        }
    }
}
