/*
 * Cycles a UI Text through seven colors, one step every 0.25 seconds, so a full loop takes 1.75
 * seconds; green appears twice, at steps 1 and 6.
 */
using UnityEngine;
using UnityEngine.UI;

public class changecolortext : MonoBehaviour
{
    private int index;

    private Text thetext;
    private float timer;
	// Use this for initialization
	void Start ()
	{
	    timer = Time.time;
        index = 0;
	    thetext = GetComponent<Text>();

	}
	
	// Update is called once per frame
	void Update ()
	{

	    if (Time.time - timer > 0.25f)
	    {
            index++;
	        // Wraps index back to 0 after 6.
	        index %= 7;
            timer = Time.time;
        }

        switch (index)
        {
            case 0:
                thetext.color = Color.red;
                break;
            case 1:
                thetext.color = Color.green;
                break;
            case 2:
                thetext.color = Color.yellow;
                break;
            case 3:
                thetext.color = Color.blue;
                break;
            case 4:
                thetext.color = Color.cyan;
                break;
            case 5:
                thetext.color = Color.magenta;
                break;
            case 6:
                thetext.color = Color.green;
                break;

        }
	}
}
