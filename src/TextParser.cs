/*
 * Loads dialogue lines from four text files in StreamingAssets and registers them in
 * NarrativeManager.Self.Dialogue, keyed by ID. Start builds each path and runs the four Get*Lines
 * methods in a fixed order. Those methods share one character-scanning parse and differ only in
 * path and Speaker, and they collect DialogueAsset entries into LineClips. Start then copies
 * LineClips into the dictionary. The scan's state lives in the fields haveID, haveContent and
 * fileContents, so all four methods share it. A file that does not exist is skipped without any
 * message.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class TextParser : MonoBehaviour {

    /// <summary>
    /// Full paths, built in Start by joining Application.streamingAssetsPath with the matching
    /// public file name; each Get*Lines method checks its own path with File.Exists.
    /// </summary>
    string QuillFilePath;
    string IdaFilePath;
    string PaigeFilePath;
    string RaphFilePath;
    
    string fileContents;
    
    public string QuillFileName;
    public string IdaFileName;
    public string PaigeFileName;
    public string RaphFileName;

    /// <summary>
    /// haveID turns true once an entry's ID has been read, and haveContent once the "--" that ends
    /// its text is found. When both are true the entry is emitted and both reset. Because they are
    /// fields, whatever they hold when one file's scan ends is where the next file's scan starts.
    /// </summary>
    bool haveID;
    bool haveContent;

    string textToAdd = string.Empty;

    /// <summary>
    /// Entries from every file in call order (Quill, Ida, Paige, Raph), and within a file in text
    /// order; duplicate IDs are kept here and only filtered when copied into Dialogue.
    /// </summary>
    List<DialogueAsset> LineClips = new List<DialogueAsset>();

    // Use this for initialization
    void Start () {
        QuillFilePath = Path.Combine(Application.streamingAssetsPath, QuillFileName);
        IdaFilePath = Path.Combine(Application.streamingAssetsPath, IdaFileName);
        PaigeFilePath = Path.Combine(Application.streamingAssetsPath, PaigeFileName);
        RaphFilePath = Path.Combine(Application.streamingAssetsPath, RaphFileName);

        // The call order decides which entry wins a duplicate ID: an ID from the Quill file is
        // added first, so the same ID from a later file only logs a warning.
        GetQuillLines();
        GetIdaLines();
        GetPaigeLines();
        GetRaphLines();

        // Put the entries into the dialogue dictionary
        foreach(DialogueAsset da in LineClips)
        {
            // The first asset with a given ID stays in Dialogue; every later asset with that ID is
            // skipped with a warning instead of being added.
            if(NarrativeManager.Self.Dialogue.ContainsKey(da.ID))
            {
                Debug.LogWarning("You are trying to create a duplicate clip. Dialogue already has a clip for: " + da.ID);
            }
            else
            {
                NarrativeManager.Self.Dialogue.Add(da.ID, da);
            }
        }

    }

    /// <summary>
    /// Reads entries of the form "--", an optional newline, an ID, "--", the text, "--" from
    /// IdaFilePath, and adds each to LineClips with Speaker "Ida". Example:
    /// "--\nA1--\nHi-there--\n". The opening "--\n" is skipped, "A1" is read as the ID up to the
    /// next '-', and the '\n' after the ID's "--" is passed over. "Hi-there" is then collected,
    /// keeping the lone '-', and the final "--" closes the entry: ID "A1", Contents "Hi-there".
    /// </summary>
    void GetIdaLines()
    {
        if (File.Exists(IdaFilePath))
        {
            // CRLF becomes LF so the '\n' checks below also hold for files saved with Windows line
            // endings; a lone '\r' is still copied into the text.
            fileContents = File.ReadAllText(IdaFilePath).Replace("\r\n", "\n");

            char[] chars = fileContents.ToCharArray();
            string id = string.Empty;
            string contents = string.Empty;

            // A single pass over the characters; the delimiter branches move i forward themselves
            // to jump over the "--" pairs and the ID.
            for (int i = 0; i < chars.Length; i++)
            {

                // A single '-' not followed by another is part of the text.
                if (chars[i] == '-')
                {

                    // Only a "--" pair is a delimiter. With no ID yet it opens an entry; with an
                    // ID but no closed text it ends the text.
                    if (i + 1 < chars.Length && chars[i + 1] == '-')
                    {


                        if (!haveID)
                        {

                            // Skips the opening "--", plus one '\n' if more characters follow it.
                            // With fewer than three characters left, i does not move and the ID
                            // loop starts on the "--" itself.
                            if (i + 2 < chars.Length)
                            {
                                if (chars[i + 2] == '\n' && i + 3 < chars.Length)
                                {
                                    i += 3;
                                }
                                else
                                {
                                    i += 2;
                                }
                            }

                            // Every character that is not '-' is copied into id, newlines
                            // included, so an ID ends at its first '-' and can never contain one.
                            for (int j = i; j < chars.Length; j++)
                            {


                                if (chars[j] != '-')
                                {
                                    id += chars[j];
                                }
                                else
                                {
                                    haveID = true;

                                    // If fewer than three characters follow this '-', haveID is
                                    // set but the loop does not break: it scans on to the end and
                                    // leaves i unchanged.
                                    if (j + 2 < fileContents.Length)
                                    {

                                        if (chars[j + 2] == '\n' && j + 3 < chars.Length)
                                        {
                                            // i stops on the ID's closing "--", or on a '\n'
                                            // after it; the outer loop's i++ then moves onto the
                                            // first text character.
                                            i = j + 2;
                                        }
                                        else
                                        {
                                            i = j + 1;
                                        }
                                        j = chars.Length + 1;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (!haveContent && haveID)
                        {
                            // The next "--" ends the text. i moves onto its second '-', so the
                            // loop resumes right after it.
                            haveContent = true;
                            i += 1;
                        }
                    }
                    else if (!haveContent && haveID)
                    {
                        contents += chars[i];
                    }
                }
                else if (!haveContent && haveID && chars[i] != '\n')
                {
                    // Text keeps every character except '\n', so lines inside one entry are joined
                    // with nothing between them: "Hi\nthere" becomes "Hithere".
                    contents += chars[i];
                }

                // This runs in the same iteration that set haveContent, so the entry is emitted as
                // soon as its closing "--" is seen. id, contents and both flags are then cleared
                // for the next entry.
                if (haveContent && haveID)
                {
                    DialogueAsset asset = new DialogueAsset();
                    asset.ID = id;
                    asset.Contents = contents;
                    asset.Speaker = "Ida";

                    LineClips.Add(asset);

                    id = string.Empty;
                    contents = string.Empty;
                    haveContent = false;
                    haveID = false;
                }
            }
        }
    }

    /// <summary>
    /// Same scan as GetIdaLines, but over QuillFilePath and with Speaker "Quill". It runs first in
    /// Start, so it begins with haveID and haveContent at their default of false.
    /// </summary>
    void GetQuillLines()
    {
        if (File.Exists(QuillFilePath))
        {
            fileContents = File.ReadAllText(QuillFilePath).Replace("\r\n", "\n");

            char[] chars = fileContents.ToCharArray();
            string id = string.Empty;
            string contents = string.Empty;

            for (int i = 0; i < chars.Length; i++)
            {

                if (chars[i] == '-')
                {

                    if (i + 1 < chars.Length && chars[i + 1] == '-')
                    {


                        if (!haveID)
                        {

                            if (i + 2 < chars.Length)
                            {
                                if (chars[i + 2] == '\n' && i + 3 < chars.Length)
                                {
                                    i += 3;
                                }
                                else
                                {
                                    i += 2;
                                }
                            }

                            for (int j = i; j < chars.Length; j++)
                            {


                                if (chars[j] != '-')
                                {
                                    id += chars[j];
                                }
                                else
                                {
                                    haveID = true;

                                    if (j + 2 < fileContents.Length)
                                    {

                                        if (chars[j + 2] == '\n' && j + 3 < chars.Length)
                                        {
                                            i = j + 2;
                                        }
                                        else
                                        {
                                            i = j + 1;
                                        }
                                        j = chars.Length + 1;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (!haveContent && haveID)
                        {
                            haveContent = true;
                            i += 1;
                        }
                    }
                    else if (!haveContent && haveID)
                    {
                        contents += chars[i];
                    }
                }
                else if (!haveContent && haveID && chars[i] != '\n')
                {
                    contents += chars[i];
                }

                if (haveContent && haveID)
                {
                    DialogueAsset asset = new DialogueAsset();
                    asset.ID = id;
                    asset.Contents = contents;
                    asset.Speaker = "Quill";

                    LineClips.Add(asset);

                    id = string.Empty;
                    contents = string.Empty;
                    haveContent = false;
                    haveID = false;
                }
            }
        }
    }

    /// <summary>
    /// Same scan as GetIdaLines, over PaigeFilePath, with Speaker "Paige".
    /// </summary>
    void GetPaigeLines()
    {
        if (File.Exists(PaigeFilePath))
        {
            fileContents = File.ReadAllText(PaigeFilePath).Replace("\r\n", "\n");

            char[] chars = fileContents.ToCharArray();
            string id = string.Empty;
            string contents = string.Empty;

            for (int i = 0; i < chars.Length; i++)
            {

                if (chars[i] == '-')
                {

                    if (i + 1 < chars.Length && chars[i + 1] == '-')
                    {


                        if (!haveID)
                        {

                            if (i + 2 < chars.Length)
                            {
                                if (chars[i + 2] == '\n' && i + 3 < chars.Length)
                                {
                                    i += 3;
                                }
                                else
                                {
                                    i += 2;
                                }
                            }

                            for (int j = i; j < chars.Length; j++)
                            {


                                if (chars[j] != '-')
                                {
                                    id += chars[j];
                                }
                                else
                                {
                                    haveID = true;

                                    if (j + 2 < fileContents.Length)
                                    {

                                        if (chars[j + 2] == '\n' && j + 3 < chars.Length)
                                        {
                                            i = j + 2;
                                        }
                                        else
                                        {
                                            i = j + 1;
                                        }
                                        j = chars.Length + 1;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (!haveContent && haveID)
                        {
                            haveContent = true;
                            i += 1;
                        }
                    }
                    else if (!haveContent && haveID)
                    {
                        contents += chars[i];
                    }
                }
                else if (!haveContent && haveID && chars[i] != '\n')
                {
                    contents += chars[i];
                }

                if (haveContent && haveID)
                {
                    DialogueAsset asset = new DialogueAsset();
                    asset.ID = id;
                    asset.Contents = contents;
                    asset.Speaker = "Paige";

                    LineClips.Add(asset);

                    id = string.Empty;
                    contents = string.Empty;
                    haveContent = false;
                    haveID = false;
                }
            }
        }
    }

    /// <summary>
    /// Same scan as GetIdaLines, over RaphFilePath; its entries get Speaker "Raphael".
    /// </summary>
    void GetRaphLines()
    {
        if (File.Exists(RaphFilePath))
        {
            fileContents = File.ReadAllText(RaphFilePath).Replace("\r\n", "\n");

            char[] chars = fileContents.ToCharArray();
            string id = string.Empty;
            string contents = string.Empty;

            for (int i = 0; i < chars.Length; i++)
            {

                if (chars[i] == '-')
                {

                    if (i + 1 < chars.Length && chars[i + 1] == '-')
                    {


                        if (!haveID)
                        {

                            if (i + 2 < chars.Length)
                            {
                                if (chars[i + 2] == '\n' && i + 3 < chars.Length)
                                {
                                    i += 3;
                                }
                                else
                                {
                                    i += 2;
                                }
                            }

                            for (int j = i; j < chars.Length; j++)
                            {


                                if (chars[j] != '-')
                                {
                                    id += chars[j];
                                }
                                else
                                {
                                    haveID = true;

                                    if (j + 2 < fileContents.Length)
                                    {

                                        if (chars[j + 2] == '\n' && j + 3 < chars.Length)
                                        {
                                            i = j + 2;
                                        }
                                        else
                                        {
                                            i = j + 1;
                                        }
                                        j = chars.Length + 1;
                                        break;
                                    }
                                }
                            }
                        }
                        else if (!haveContent && haveID)
                        {
                            haveContent = true;
                            i += 1;
                        }
                    }
                    else if (!haveContent && haveID)
                    {
                        contents += chars[i];
                    }
                }
                else if (!haveContent && haveID && chars[i] != '\n')
                {
                    contents += chars[i];
                }

                if (haveContent && haveID)
                {
                    DialogueAsset asset = new DialogueAsset();
                    asset.ID = id;
                    asset.Contents = contents;
                    asset.Speaker = "Raphael";

                    LineClips.Add(asset);

                    id = string.Empty;
                    contents = string.Empty;
                    haveContent = false;
                    haveID = false;
                }
            }
        }
    }




    // Update is called once per frame
    void Update () {

    }

    void DefuntCode()
    {
    }
}
