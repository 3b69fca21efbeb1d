/*
 * Animates a loading label by adding a dot every TimeBetweenLetter seconds, up to MaxDots, and
 * then resetting the text to "Loading".
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingTextLogic : MonoBehaviour
{
    private Text myText;
    public int MaxDots = 3;
    public float TimeBetweenLetter = 0.2f;
    private float timer;
    private int currentDot = 0;
	// Use this for initialization
	void Start ()
    {
        myText = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (timer < TimeBetweenLetter)
        {
            timer += Time.deltaTime;
        }
        else
        {
            // Example with MaxDots 3: three ticks add dots and the fourth resets, so one cycle
            // lasts four ticks. Until the first reset, dots are added to whatever text the label
            // starts with.
            if (currentDot < MaxDots)
            {
                currentDot += 1;
                myText.text += ".";
            }
            else
            {
                currentDot = 0;
                myText.text = "Loading";
            }

            timer = 0.0f;
        }
	}
}
