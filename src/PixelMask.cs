using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// texture black when no playerpos found in range, fade away area around player when in range.
// create a list of player positions for all players, pass to function setting textures at those points.


public class PixelMask : MonoBehaviour
{
    public float displayTime;
    public Texture2D texture;
    private GameObject objecttoapplytexture;
    public List<KeyValuePair<int, int>> circlecoords;
    public int radius;
    private Color blank;
    private Color blackfaded;

    // Use this for initialization
    void Start ()
    {
        // Twice the screen size in each dimension, while the circle centres are screen pixels. On
        // 1920x1080 the texture is 3840x2160.
        texture = new Texture2D(Screen.width * 2, Screen.height * 2);
        blank = new Color(0, 0, 0, 0);
        blackfaded = new Color(0, 0, 0, 0.5f);

        // Relies on a scene object named exactly "BigBlack_WithCircles" with an Image.
        objecttoapplytexture = GameObject.Find("BigBlack_WithCircles");
        objecttoapplytexture.transform.position = new Vector3(0, 0, 0);

        // A zero-duration fade hides the overlay at once.
        objecttoapplytexture.GetComponent<Image>().CrossFadeAlpha(0.0f, 0.0f, false);

        GetComponent<Image>().rectTransform.sizeDelta = new Vector2(Screen.width * 4, Screen.height * 4);

        // the list of points to black out, has X and Y coords packed as a pair into the list.
        circlecoords = new List<KeyValuePair<int, int>>();
    }

    /// <summary>
    /// Locks player control and cuts a clear circle around each object tagged PixelMaskLookAt.
    /// After displayTime seconds it refills the texture and unlocks.
    /// </summary>
    public void doCircles()
    {
        // use manager static to set flag so its easier to check it in player functions
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "PixelMaskLock", true);

        // Cleared so that points from an earlier call are not cut again.
        circlecoords.Clear();

        // find all tagged players, this is very dodgy because if there are more tags in the scene it will set those textures as well, not a good thing.
        GameObject[] players = GameObject.FindGameObjectsWithTag("PixelMaskLookAt");
        foreach (GameObject player in players)
        {
            // find the objects position on the viewport
            Vector3 playerscreenpos = Camera.main.WorldToScreenPoint(player.transform.position);
            // set the screen point in the format the edit texture function takes from the returned vec3
            KeyValuePair<int, int> playerscreenposK = new KeyValuePair<int, int>((int)playerscreenpos.x, (int)playerscreenpos.y);
            circlecoords.Add(playerscreenposK);
        }

        // black out the texture, then clear the points around the given objects in a radius
        ResetTexture();
        EditTexture(circlecoords);

        // set the black and white texture
        SetTexture();

        // turn off the texture after the display time
        Invoke("FinishedCircles", displayTime);
    }

    public void FinishedCircles()
    {
        // The overlay is hidden before control is released. doCircles refills the texture on its next use.
        RemoveTexture();
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "PixelMaskLock", false);
    }

    public void SetTexture()
    {
        objecttoapplytexture.GetComponent<Image>().material.mainTexture = texture;
        objecttoapplytexture.GetComponent<Image>().CrossFadeAlpha(1.0f, 0.0f, false);
    }

    public void RemoveTexture()
    {
        objecttoapplytexture.GetComponent<Image>().CrossFadeAlpha(0.0f, 0.0f, false);
    }

    void ResetTexture()
    {
        // Every pixel is set before a single Apply. At 3840x2160 that is about 8.3 million
        // SetPixel calls.
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = 0; x < texture.width; x++)
            {
                texture.SetPixel(x, y, blackfaded);
            }
        }
        texture.Apply();
    }


    void Update ()
    {

    }

    public void EditTexture(List<KeyValuePair<int,int>> points)
    {
        foreach (KeyValuePair<int, int> point in points)
        {
            DrawCircle(point.Key, point.Value, radius);
        }
    }

    /// <summary>
    /// Tests every texture pixel rather than the circle's bounds, and each call ends with its own
    /// Apply. Pixels at distance up to radius become fully transparent, so radius 50 clears a disc
    /// about 101 px across.
    /// </summary>
    void DrawCircle(int x0, int y0, int radius)
    {
        for (int x = 0; x < texture.width; x++)
        {
            for (int y = 0; y < texture.height; y++)
            {
                int dx = x - x0;
                int dy = y - y0;
                if ((dx * dx) + (dy * dy) <= (radius * radius))
                {
                    texture.SetPixel(x, y, blank);
                }
            }
        }
        texture.Apply();
    }
}
