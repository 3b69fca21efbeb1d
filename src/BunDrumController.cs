/*
 * Runs a button-prompt rhythm game. While the static BunDrumRunning flag is on, Update reads one
 * character of a verse text per interval, spawning a prompt prefab for each letter, and keeps the
 * spawned prompts in a list in spawn order. Each prompt moves itself and records which target
 * zones its colliders overlap. BunDrumInputUpdate grades only the head of the list from those
 * flags and the pressed input, logs the grade and drops the prompt. StartBunDrumGame and
 * EndBunDrumGame switch the flag and the drum UI, and ending also rewinds the verse.
 */
using System.Collections.Generic;
using UnityEngine;

public class BunDrumController : MonoBehaviour
{
    //Logic
    public static bool BunDrumRunning = false;
    /// <summary>
    /// Static, so every button in the scene reads the same speed, in units a second (5 a frame at
    /// the 30 fps SceneLoader sets).
    /// </summary>
    public static float ButtonMoveSpeed = 150;
    /// <summary>
    /// At a steady 30 fps the timer passes 0.35 after 11 frames and the read happens on the 12th.
    /// So one character is taken every 0.4 s and, at 150 units a second, prompts spawn 60 units
    /// apart.
    /// </summary>
    public float TimeBetweenCharRead = 0.35f;
    /// <summary>
    /// Counts up from 0 between reads and is zeroed by VerseInterperator after each one, rests
    /// included.
    /// </summary>
    private float charTimer = 0f;

    /// <summary>
    /// Prompts are created at this point and parented under it.
    /// </summary>
    public Transform ButtonSpawnPoint;
    /// <summary>
    /// Indexed by verse letter: 0 for A, 1 for B, 2 for X, 3 for Y, so it needs at least four
    /// prefabs.
    /// </summary>
    public List<GameObject> DrumButtonsList = new List<GameObject>();
    /// <summary>
    /// Oldest prompt first. All prompts start at the spawn point and move at the same speed, so the
    /// head is the next to reach the targets, which is why only index 0 is graded.
    /// </summary>
    private List<GameObject> activeButtonList = new List<GameObject>();

    #region Verse
    //Verse Logic
    private int versePos = 0;
    /// <summary>
    /// versePos is the index of the next character of Verse1File.text to read; verse1Done stops
    /// reading once the last one is taken.
    /// </summary>
    private bool verse1Done = false;
    private bool verse2Done = false;
    private bool verse3Done = false;
    private bool verse4Done = false;

    //Verse Information
    public TextAsset Verse1File;

    #endregion

    //Audio
    public AudioClip DrumSound;

    #region Overrides
    #region Start and Update

    void Start ()
    {

    }

	/// <summary>
	/// Alpha8 is a test toggle for the game; while running, the verse timer and input grading both
	/// run every frame.
	/// </summary>
	void Update ()
    {
        //Testing Controls
        if(Input.GetKeyDown(KeyCode.Alpha8))
        {
            // BunDrumRunning is static, so every controller shares it; turning it off inside
            // EndBunDrumGame means the check below skips this frame's verse and input steps.
            if(!BunDrumRunning)
            {
                StartBunDrumGame();
            }
            else
            {
                EndBunDrumGame();
            }
        }

        // Nothing below runs while the flag is off, so the verse timer neither counts nor reads
        // between runs.
        if(BunDrumRunning)
        {
            //Verse Handling
            if (charTimer <= TimeBetweenCharRead)
            {
                // The increment happens only on frames without a read, and the read frame itself
                // adds nothing, which is where the extra frame in the TimeBetweenCharRead example
                // comes from.
                charTimer += Time.deltaTime;
            }
            else
            {
                //This reads the verse from the text files our designer makes. It spawns the buttons too.
                VerseInterperator();
            }

            //Player Input
            BunDrumInputUpdate();

        }
	}
    #endregion
    #endregion

    #region Input
    /// <summary>
    /// Grades at most one prompt per frame, and only the head of activeButtonList; any prompt it
    /// grades or lets pass is removed at once and destroyed 0.1 s later.
    /// </summary>
    private void BunDrumInputUpdate()
    {
        // With no prompts spawned yet, or all graded, nothing is checked and presses are ignored.
        if(activeButtonList.Count > 0)
        {
            // Nothing is graded until the prompt's own collider reaches the outer target; a press
            // before then is ignored and the prompt kept. Inside, the zones are tried from best to
            // worst, so when the inner collider overlaps several targets the best match wins.
            var currentBut = activeButtonList[0].GetComponent<BunDrumButtonLogic>();

            //You are in the far forward collsion zone
            if (currentBut.CollisionPosDic[ButtonColPos.OuterInOuter])
            {
                //You are in the true forward collision zone
                if (currentBut.CollisionPosDic[ButtonColPos.TrueInTrue])
                {
                    // Jump stands for the A prompt. The else-if chain takes only the first of
                    // Jump, B, X and Y pressed this frame, and any of them uses up the prompt: the
                    // matching one logs Perfect!, any other Ouch!.
                    if (Input.GetButtonDown("Jump"))
                    {
                        // ButtonType is set per prefab in the inspector, so it must match the
                        // letter's slot in DrumButtonsList for matching presses to count.
                        if(currentBut.ButtonType == DrumButton.AButton)
                        {
                            Debug.Log("Perfect!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        // Removing from the list at once makes the next prompt the head on the
                        // next frame, while the short destroy delay leaves this one on screen
                        // briefly.
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("BButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.BButton)
                        {
                            Debug.Log("Perfect!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("XButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.XButton)
                        {
                            Debug.Log("Perfect!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("YButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.YButton)
                        {
                            Debug.Log("Perfect!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                }

                //True and Inner
                else if(currentBut.CollisionPosDic[ButtonColPos.TrueInInner])
                {
                    // The inner collider overlaps the inner target but not the true one: a
                    // matching press rates Good!.
                    if (Input.GetButtonDown("Jump"))
                    {
                        if (currentBut.ButtonType == DrumButton.AButton)
                        {
                            Debug.Log("Good!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("BButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.BButton)
                        {
                            Debug.Log("Good!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("XButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.XButton)
                        {
                            Debug.Log("Good!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("YButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.YButton)
                        {
                            Debug.Log("Good!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                }
                else if (currentBut.CollisionPosDic[ButtonColPos.TrueInOuter])
                {
                    // The inner collider only overlaps the outer target, so the timing is off
                    // either way and a matching press is graded by direction instead.
                    if (Input.GetButtonDown("Jump"))
                    {

                        // A wrong button here logs Ouch! without the timing check, and the prompt
                        // is still used up.
                        if (currentBut.ButtonType == DrumButton.AButton)
                        {
                            // TruePastTrue is set when the inner collider leaves the true target,
                            // so false means it has not reached it yet. Example: a matching press
                            // just after that exit logs TooLate!, one before it logs TooSoon!.
                            if(!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("BButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.BButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("XButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.XButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("YButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.YButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                }

                #region False Inner
                //You are in the true false collision zone
                else if (currentBut.CollisionPosDic[ButtonColPos.OuterInTrue])
                {
                    // Reached when the inner collider overlaps none of the three targets; the
                    // prompt's own collider on the true target still earns Good! for a matching
                    // press.
                    if (Input.GetButtonDown("Jump"))
                    {
                        if (currentBut.ButtonType == DrumButton.AButton)
                        {
                            Debug.Log("Good!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("BButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.BButton)
                        {
                            Debug.Log("Good!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("XButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.XButton)
                        {
                            Debug.Log("Good!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("YButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.YButton)
                        {
                            Debug.Log("Good!");
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                }

                //You are in the true false outside collision zone
                else if (currentBut.CollisionPosDic[ButtonColPos.OuterInInner])
                {
                    // The inner collider overlaps nothing and the outer one reaches the inner
                    // target but not the true one: early or late, by the same TruePastTrue test.
                    if (Input.GetButtonDown("Jump"))
                    {
                        if (currentBut.ButtonType == DrumButton.AButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("BButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.BButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("XButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.XButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("YButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.YButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                }

                //You are in the far false collision zone
                else if (currentBut.CollisionPosDic[ButtonColPos.OuterInOuter])
                {
                    // The enclosing check already holds OuterInOuter true, so this branch takes
                    // every case the five above miss, and grades it early or late like them.
                    if (Input.GetButtonDown("Jump"))
                    {
                        if (currentBut.ButtonType == DrumButton.AButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("BButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.BButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("XButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.XButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                    else if (Input.GetButtonDown("YButton"))
                    {
                        if (currentBut.ButtonType == DrumButton.YButton)
                        {
                            if (!currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
                            {
                                Debug.Log("TooSoon!");
                            }
                            else
                            {
                                Debug.Log("TooLate!");
                            }
                        }
                        else
                        {
                            Debug.Log("Ouch!");
                        }
                        Destroy(activeButtonList[0], 0.1f);
                        activeButtonList.RemoveAt(0);
                    }
                }
                #endregion
            }
            // Passed every zone unpressed: it leaves the list so the next prompt can be judged.
            else if (currentBut.CollisionPosDic[ButtonColPos.TruePastTrue])
            {
                // No grade is logged here, so a missed prompt is removed silently.
                Destroy(activeButtonList[0], 0.1f);
                activeButtonList.RemoveAt(0);
            }
        }
    }
    #endregion

    #region User Controls
    /// <summary>
    /// Only raises the flag and shows the UI; verse progress is whatever EndBunDrumGame or the
    /// field initialisers left, which is the start of the verse.
    /// </summary>
    public void StartBunDrumGame()
    {
        BunDrumRunning = true;

        UIUtilityFunctions.Self.ActivateDrumUI();
    }

    public void EndBunDrumGame()
    {
        BunDrumRunning = false;

        // Clears prompts and verse state so the next StartBunDrumGame replays the verse from its
        // first character.
        ResetBunDrumGame();

        UIUtilityFunctions.Self.DeactiateDrumUI();
    }

    private void ResetBunDrumGame()
    {
        DestroyAllButtons();
        verse1Done = false;
        verse2Done = false;
        verse3Done = false;
        verse4Done = false;
        // Zeroing the timer makes the first read of the next run wait a full interval.
        charTimer = 0f;
        versePos = 0;
    }

    /// <summary>
    /// Only buttons still in the list are destroyed; ones already removed, pressed or passed, are on
    /// their own 0.1 s delay.
    /// </summary>
    private void DestroyAllButtons()
    {
        // The list is cleared only after the loop, since changing a List<T> while a foreach walks
        // it throws.
        foreach (GameObject button in activeButtonList)
        {
            Destroy(button, 0.1f);
        }

        activeButtonList.Clear();
    }
    #endregion

    #region VerseHandling

    /// <summary>
    /// Each call takes one character of Verse1File.text. A, B, X or Y spawns that prompt and an
    /// underscore is a rest. Any other character, a line break for example, spawns nothing but
    /// still uses up one interval. The text must hold at least one character, as index 0 is read
    /// before any length check.
    /// </summary>
    private void VerseInterperator()
    {
        if (!verse1Done)
        {
            // An underscore skips the spawn but still advances versePos and resets the timer
            // below.
            if (Verse1File.text[versePos] != '_')
            {
                // Stays null for any character that is not one of the four letters.
                GameObject currentButton = null;

                // Letters are case-sensitive; a lowercase a falls through the switch and spawns
                // nothing.
                switch (Verse1File.text[versePos])
                {
                    case 'A':
                        {
                            // Spawned at the spawn point's position with no rotation and as its
                            // child; the prompt then moves itself in its own Update.
                            currentButton = Instantiate(DrumButtonsList[0], ButtonSpawnPoint.position, 
                                Quaternion.identity, ButtonSpawnPoint);

                            break;
                        }
                    case 'B':
                        {
                            currentButton = Instantiate(DrumButtonsList[1], ButtonSpawnPoint.position,
                                Quaternion.identity, ButtonSpawnPoint);

                            break;
                        }
                    case 'X':
                        {
                            currentButton = Instantiate(DrumButtonsList[2], ButtonSpawnPoint.position,
                                Quaternion.identity, ButtonSpawnPoint);

                            break;
                        }
                    case 'Y':
                        {
                            currentButton = Instantiate(DrumButtonsList[3], ButtonSpawnPoint.position,
                                Quaternion.identity, ButtonSpawnPoint);

                            break;
                        }
                }

                //Adding Button to active list
                if (currentButton != null)
                {
                    // Only prompts actually spawned go on the list, so a rest or unknown character
                    // never puts a null at the head for BunDrumInputUpdate to read.
                    activeButtonList.Add(currentButton);
                }

            }
            // For the text A_B (length 3), reads happen at 0, 1 and 2; after the read at 2 the
            // test 2 < 2 fails and the verse is marked done, so each character is read once.
            if (versePos < (Verse1File.text.Length - 1))
            {
                versePos++;
            }
            else
            {
                // versePos stays on the last index, so the guard above is what stops further
                // reads.
                verse1Done = true;
            }

            // Zeroing after every character, rests included, gives each character one beat of the
            // same length.
            charTimer = 0;
        }

        //Verse 1 Is Done
        else
        {
            // Once the verse is done, every interval logs this again and spawns nothing until the
            // game is ended.
            Debug.Log("Verse1 Is Done Man");
            charTimer = 0;
        }
    }

    #endregion
}
