using UnityEngine;

/// <summary>
/// A flag only. Special_TimeStop sets it, and creature scripts are expected to read it.
/// </summary>
public class TaleSpecialPause : MonoBehaviour {

    public bool ispaused;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
