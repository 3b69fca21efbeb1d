/*
 * Plays an intro slideshow: a coroutine shows each Illustration's story line on a moving banner
 * for its hold time and then signals FixedUpdate to start the next one, and after the last entry
 * it requests the next scene. FixedUpdate runs the fades between slides and the closing camera
 * zoom, while Update lets the player skip straight to that scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Illustration
{
    public string myName;
    public string storyLine;
    public float holdTime;    
    public SpriteRenderer myImage;
    public Vector3 myNewPos;
    public Vector3 myNewMoveTo;
    public bool flipX;
}

public class PreambleBehavior : MonoBehaviour
{

    public Transform myCam;
    public Transform myBanner;
    public List<Illustration> myIllustrations = new List<Illustration>();

    /// <summary>
    /// The coroutine advances this before using it, so starting from 0 the first entry read is
    /// index 1, and index 0 supplies only an image that is cleared after the first slide.
    /// </summary>
    public int currentIllustration;
    bool fadingOutLastIllustration;
    bool canGoNextIllustration;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(TurnOnNextIllustration());
    }

    // Skip input is read every frame, since a one-frame press or release can fall between physics
    // steps.
    void Update()
    {
        if (Input.GetButtonDown("StartButton") || Input.GetKeyUp(KeyCode.Space) || Input.GetButton("Jump") || Input.GetKeyUp(KeyCode.Escape))
        {
            // Skip inputs can repeat across frames, so a load is only requested while none is in
            // progress.
            if (!SceneLoader.Self.loadingLevel)
            {
                SceneLoader.Self.LoadLevelAfterXSeconds("SeasonTwo_WhiteWash", 1f, true);
            }            
        }
    }

    void FixedUpdate()
    {
        // The coroutine clears this flag before its first yield, so each signal starts just one
        // coroutine.
        if (canGoNextIllustration)
        {
            StartCoroutine(TurnOnNextIllustration());
        }

        if (fadingOutLastIllustration)
        {
            // Index 0 is excluded here, so its image is never faded, only cleared at the end of
            // the first slide.
            if(currentIllustration - 1 > 0)
            {
                myIllustrations[currentIllustration - 1].myImage.color = Color.Lerp(myIllustrations[currentIllustration - 1].myImage.color, Color.clear, 0.025f);                
            }            
            // The banner text is reset to clear at each slide start, and easing toward black
            // raises only its alpha, so the text fades in.
            myBanner.GetChild(0).transform.GetComponent<UnityEngine.UI.Text>().color = Color.Lerp(myBanner.GetChild(0).transform.GetComponent<UnityEngine.UI.Text>().color, Color.black, 0.05f);
        }

        if(currentIllustration >= myIllustrations.Count)
        {
            myCam.GetComponent<Camera>().fieldOfView = Mathf.Lerp(myCam.GetComponent<Camera>().fieldOfView, 20.5f, 0.05f);
            // After the last slide the camera zooms toward a 20.5 field of view and the entry at
            // index 7 darkens, which needs at least eight entries.
            myIllustrations[7].myImage.color = Color.Lerp(myIllustrations[7].myImage.color, Color.black, 0.05f);
        }
    }

    IEnumerator TurnOnNextIllustration()
    {      
        // The counter moves first, so the check below sees the new value, and reaching Count means
        // the list has run out.
        currentIllustration++;
        canGoNextIllustration = false;
        fadingOutLastIllustration = true;
        myBanner.GetChild(0).transform.GetComponent<UnityEngine.UI.Text>().color = Color.clear;

        if (currentIllustration == myIllustrations.Count)
        {
            yield return new WaitForSeconds(0.25f);
            SceneLoader.Self.LoadLevelAfterXSeconds("SeasonTwo_WhiteWash", 1f, true);
        }
        else
        {
            myBanner.GetChild(0).transform.GetComponent<UnityEngine.UI.Text>().text = myIllustrations[currentIllustration].storyLine;
            myBanner.GetComponent<PanelBehavior>().isMoving = true;
            myBanner.localPosition = myIllustrations[currentIllustration].myNewPos;
            myBanner.GetComponent<PanelBehavior>().endPoint = myIllustrations[currentIllustration].myNewMoveTo;
            myBanner.GetComponent<SpriteRenderer>().flipX = myIllustrations[currentIllustration].flipX;

            // The fade runs for holdTime and then stops for a 0.5 s pause before the next slide is
            // signalled and the previous image is cleared at once.
            yield return new WaitForSeconds(myIllustrations[currentIllustration].holdTime);
            fadingOutLastIllustration = false;
            yield return new WaitForSeconds(0.5f);

            canGoNextIllustration = true;
            myIllustrations[currentIllustration - 1].myImage.color = Color.clear;
        }
    }
}
