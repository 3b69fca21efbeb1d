/*
 * Lets the player cycle this object's image effects with the P key while cheats are on. Each press
 * increments index and turns all nine effects off. Every Update with cheats on then enables the
 * one effect chosen by index % 10: values 0 to 8 each map to one effect, and 9 leaves all of them
 * off. While Cheats.cheatsenabled on the GlobalScripts object is false, nothing is toggled and any
 * enabled effect stays on.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleEffects : MonoBehaviour {

	Dictionary<int, string> dic;
	int index;
	GameObject globalScripts;

	// Use this for initialization
	void Start () {
		// Found by name once; Update reads its Cheats component every frame.
		globalScripts = GameObject.Find ("GlobalScripts");
	}
	
	// Update is called once per frame
	void Update () {
		if (globalScripts.GetComponent<Cheats>().cheatsenabled) {
			if (Input.GetKeyDown (KeyCode.P)) {
				index++;
				DisableAll ();
			}


			// Example: after 11 presses index is 11, and 11 % 10 is 1, so EdgeDetection is the
			// effect that is on.
			switch (index % 10) {
			case 0:
				GetComponent<UnityStandardAssets.ImageEffects.Grayscale> ().enabled = true;
				break;
			case 1:
				GetComponent<UnityStandardAssets.ImageEffects.EdgeDetection> ().enabled = true;
				break;
			case 2:
				GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves> ().enabled = true;
				break;
			case 3:
				GetComponent<UnityStandardAssets.ImageEffects.SepiaTone> ().enabled = true;
				break;
			case 4:
				GetComponent<UnityStandardAssets.ImageEffects.SunShafts> ().enabled = true;
				break;
			case 5:
				GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ().enabled = true;
				break;
			case 6:
				GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized> ().enabled = true;
				break;
			case 7:
				GetComponent<UnityStandardAssets.ImageEffects.Fisheye> ().enabled = true;
				break;
			case 8:
				GetComponent<UnityStandardAssets.ImageEffects.Vortex> ().enabled = true;
				break;
			default:
				DisableAll ();
				break;
			}
		}
	}

	void DisableAll()
	{
		GetComponent<UnityStandardAssets.ImageEffects.Grayscale> ().enabled = false;
		GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized> ().enabled = false;
		GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration> ().enabled = false;
		GetComponent<UnityStandardAssets.ImageEffects.SunShafts> ().enabled = false;
		GetComponent<UnityStandardAssets.ImageEffects.SepiaTone> ().enabled = false;
		GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves> ().enabled = false;
		GetComponent<UnityStandardAssets.ImageEffects.EdgeDetection> ().enabled = false;
		GetComponent<UnityStandardAssets.ImageEffects.Vortex> ().enabled = false;
		GetComponent<UnityStandardAssets.ImageEffects.Fisheye> ().enabled = false;
	}
}
