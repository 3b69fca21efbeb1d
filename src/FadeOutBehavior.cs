using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used by the logo and startup information scene. Fades these graphics in and out, then sends the player to the main menu.
/// </summary>
public class FadeOutBehavior : MonoBehaviour {

    public bool startFade = false;          //If the fade sequence should start when the scene loads.

    public Color fadeOutColor;          //Color to start fading out.
    public float fadeOutTime;           //The duration of the fade out.

    public Color fadeInColor;           //Color to start fading in.
    public float fadeInTime;            //The duration of the fadein.

    public FadeOutBehavior nextFade;    //A reference to the screen that should appear after this screen.

    bool isFading = false;  //If the fade out as started.
    /// <summary>
    /// While true the colour eases toward fadeOutColor. After the flip it eases toward fadeInColor.
    /// </summary>
    bool fadeOut = true;    //If the scene has reached the end of the fade in.

    // Use this for initialization
    void Start () {
        if (startFade)
        {
            StartCoroutine(DelayPhase());   //Starts the next phase after a delay.

            // Only the screen that starts the chain removes the black screen and locks the cursor.
            SceneLoader.RemoveBlackScreen();

            Cursor.visible = false;                 //Stops cursor from being visible.
            Cursor.lockState = CursorLockMode.Locked;   //Stops player from moving cursor outside of window.
        }
	}
	
    //Called every frame. If the fade has started, the picture will fade in, if the fade is ending, the fade ends, otherwise it continues by falling through the nexts.
	void FixedUpdate () {
		if (isFading)
        {
            if (fadeOut)
            {
                // Eases 10% per physics step toward the target colour.
                GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, fadeOutColor, 0.1f);
            }
            else
            {
                GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, fadeInColor, 0.1f);
            }
        }
	}

    //Reads the skip input every frame, since a one-frame press can fall between physics steps.
    void Update () {
		if (isFading)
        {
            // Any skip input ends this screen at once and hands off to the next, or marks loading
            // done on the last screen.
            if (Input.GetButtonDown("XButton") || Input.GetButtonDown("Jump") || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
            {
                if (nextFade != null)
                {
                    // Started on nextFade so the coroutine survives this object's Destroy.
                    nextFade.StartCoroutine(nextFade.NextPhase());
                    // Setting isFading means the next screen's first NextPhase skips straight to
                    // the fadeOut step.
                    nextFade.isFading = true;
                }
                else
                {
                    MainMenuLogic.Self.LoadingScreensDone = true;
                }

                Destroy(gameObject);
            }
        }
    }

    //Either sets the screen fade out, or to set the screen to fadeout.
    IEnumerator DelayPhase()
    {
        yield return new WaitForSeconds(2.0f);

        StartCoroutine(NextPhase());
    }

    //Waits the appropriate amount of time and then changes to the next fade, or ends the fade.
    IEnumerator NextPhase()
    {
        // With fadeOutTime 1, fading begins 3 s after Start, switches to fadeInColor at 4 s and
        // stops at 5 s.
        yield return new WaitForSeconds(fadeOutTime);

        if (!isFading)
        {
            isFading = true;
            StartCoroutine(NextPhase());
        }
        else if (fadeOut)
        {
            fadeOut = false;
            StartCoroutine(NextPhase());
        }
        else
        {
            isFading = false;
            StartCoroutine(FinalPhase());
        }
    }

    //Ends the fades and calls the next event.
    IEnumerator FinalPhase()
    {
        // The last screen reports done before its final wait and is never destroyed here.
        if (nextFade == null)
        {
            MainMenuLogic.Self.LoadingScreensDone = true;
        }

        yield return new WaitForSeconds(fadeInTime);

        if (nextFade != null)
        {
            nextFade.StartCoroutine(nextFade.NextPhase());
            nextFade.isFading = true;
            Destroy(gameObject);
        }
    }
}
