using UnityEngine;

public class TransitionCenterLogic : MonoBehaviour {
	/// <summary>
	/// This only stores the linked door set in the inspector.
	/// </summary>
	public GameObject ConnectedDoor;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
