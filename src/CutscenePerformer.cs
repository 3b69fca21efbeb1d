using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//A collection of information about a Cutscene.
[System.Serializable]
public class Cutscene
{
    public string cutSceneName; //The name of the cutscene.
    /// <summary>
    /// firstEvent and lastEvent are matched against InteractionName in the InteractionLogic list.
    /// </summary>
    public string firstEvent;   //The first event in the string that makes up this cutscene.
    public string lastEvent;    //The last event in the string that makes up the cutscene.
    public bool wasViewed;      //If the player has finished the Cutscene or not.
}

/// <summary>
/// Advances a cutscene.
/// </summary>
public class CutscenePerformer : MonoBehaviour
{
    // Member Variables

    private GameObject mainCam;             //The main camera.

    private InteractTextBehavior textBehavior;//The text display behavior.
    private InteractionLogic interactions;  //The colelction of cutscenes.

    /// <summary>
    /// Starts at -1 so the first CutsceneStart advances it to 0.
    /// </summary>
    private int currentCut = -1;            //The index of the current cutsene.
    private int currentEvent = -1;          //The index of the current event in the current cutscene.
    private int lastEvent = -1;             //The index of the last event in the current cutscene.

    private bool eventPassed = false;       //If the current event is complete or not.

    public bool cutSceneActive = false;     //If the cutscene is active or not.

    public List<Cutscene> cutScenes = new List<Cutscene>(); //The collection of cutscenes.

	// Use this for initialization
	void Start () {
        mainCam = GameObject.Find("Main Camera");

        interactions = GetComponent<InteractionLogic>();
        textBehavior = GetComponent<InteractTextBehavior>();
    }

    //Calls the next event if the player hits the interact key while a cutscene plays.
    private void Update()
    {
        if (Input.GetButtonDown("XButton") && cutSceneActive)
        {
            // A press while the event is still running only ends its text. A later press, once the
            // event has passed, advances.
            if (!eventPassed)
            {
                textBehavior.EndText();
            }
            else if(eventPassed && !NextEvent())//calls next Event
            {
                StartCoroutine(CutsceneEnd());

                
            }
        }
    }

    public bool NextEvent()
    {
        // Once currentEvent has moved past lastEvent the cutscene is over, and false triggers
        // CutsceneEnd.
        if (currentEvent > lastEvent)
        {
            return false;
        }
        if (currentEvent <= lastEvent)
        {
            // Cancels any pending EndEvent from the previous event, so a late timer cannot mark
            // the new event as passed.
            StopAllCoroutines();
            eventPassed = false;
            interactions.Perform(interactions.InteractionList[currentEvent].InteractionName);
            // currentEvent is advanced after performing, so it points at the next event. EndEvent
            // therefore reports currentEvent - 1.
            currentEvent++;
        }
        return true;
    }


    //Iniates the next cutscene in the queue.
    public void CutsceneStart()
    {
        // Advances even when this slot is skipped for being already viewed, so each call consumes
        // one cutscene.
        currentCut++;

        if (cutScenes.Count > currentCut && !cutScenes[currentCut].wasViewed)
        {
            //Finds the first and last items in the event series.
            for (int i = 0; i < interactions.InteractionList.Count; i++)
            {
                // Names not found leave the indices at their previous values.
                if (interactions.InteractionList[i].InteractionName == cutScenes[currentCut].firstEvent)
                {
                    currentEvent = i;
                }
                if(interactions.InteractionList[i].InteractionName == cutScenes[currentCut].lastEvent)
                {
                    lastEvent = i;
                }
            }


            //Set player and camera to be prepared for the scene to begin.
            PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "Interaction", true);
            mainCam.GetComponent<CameraLogic>().StartEndCamInteract(true, transform.position);

            cutSceneActive = true;

            eventPassed = false;

            NextEvent();    //Initiates the first event.
        }
    }

    //Calls an event.
    public void CompleteEvent(float timeRem_ = 1.0f)
    {
        StartCoroutine(EndEvent(timeRem_));
    }

    //Ends an event after a certain amount of time.
    IEnumerator EndEvent(float timeRem_)
    {
        yield return new WaitForSeconds(timeRem_);

        eventPassed = true;

        print(cutScenes[currentCut].cutSceneName + " Event #" + currentEvent + ": " + interactions.InteractionList[currentEvent - 1].InteractionName + " is complete.");
    }

    //Calls a special event at the end of the cutscene.
    IEnumerator CutsceneEnd()
    {
        mainCam.GetComponent<CameraLogic>().StartEndCamInteract(false, new Vector3());
        currentEvent = -1;
        // Flags are cleared before the wait, so further presses during the 0.25 s do nothing.
        eventPassed = true;
        cutSceneActive = false;
        yield return new WaitForSeconds(0.25f);

        // Marked viewed so CutsceneStart will not replay it.
        cutScenes[currentCut].wasViewed = true;
        textBehavior.ResetTextBehavior(false);
        cutSceneActive = false;
        eventPassed = false;

        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "Interaction", false);
    }
}
