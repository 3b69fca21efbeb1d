/*
 * DialogueAsset holds one line of dialogue: its ID, speaker and text. NarrativeManager exposes a
 * Dialogue dictionary of these and claims Self in Awake when none is set.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DialogueAsset
{
    public string ID;
    public string Speaker;
    public string Contents;
}

public class NarrativeManager : MonoBehaviour
{
    public static NarrativeManager Self;
    public Dictionary<string, DialogueAsset> Dialogue = new Dictionary<string, DialogueAsset>();

    // Use this for initialization
    void Awake ()
    {
        if (Self == null)
        {
            Self = this;
        }
    }

    void Start ()
    {

    }
    
    // Update is called once per frame
    void Update ()
    {

    }
}
