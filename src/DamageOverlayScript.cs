/*
 * Fades a damage overlay image in when damage is signalled and back out after a set delay; it
 * starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageOverlayScript : MonoBehaviour {

    public Image damageoverlay;

    public float timeToDisplay;

    // Use this for initialization
    void Start () {
        damageoverlay.CrossFadeAlpha(0.0f, 0.0f, true);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void FadeInOutDamage()
    {
        damageoverlay.CrossFadeAlpha(1.0f, 0.5f, false);
        // FadeOut runs timeToDisplay seconds later, and only then starts its half-second fade.
        Invoke("FadeOut", timeToDisplay);
    }

    public void FadeOut()
    {
         damageoverlay.CrossFadeAlpha(0.0f, 0.5f, false);
    }
}
