/*
 * Loops a sprite animation on this object's Image, moving to the next entry of AniFrames every
 * TimeBetweenFrames seconds and wrapping to 0 after the last.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoadingAniLogic : MonoBehaviour
{
    public List<Sprite> AniFrames = new List<Sprite>();
    public float TimeBetweenFrames = 0.25f;
    private float timer;

    private int currentFrame = 0;

    private Image myImg;

	// Use this for initialization
	void Start ()
    {
        myImg = GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(timer < TimeBetweenFrames)
        {
            timer += Time.deltaTime;
        }
        else
        {
            // currentFrame is advanced before it is shown, so the first change shows frame 1, not
            // 0, unless the list holds one frame.
            if (currentFrame + 1 < AniFrames.Count)
            {
                currentFrame += 1;
            }
            else
            {
                currentFrame = 0;
            }

            myImg.sprite = AniFrames[currentFrame];
            timer = 0.0f;
        }
	}
}
