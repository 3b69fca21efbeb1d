using UnityEngine;

public class StartingRockManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Also includes a StartingRockLogic on this object itself.
	/// </summary>
	public void StartShakingMyChildren() {
		StartingRockLogic[] rocks = GetComponentsInChildren<StartingRockLogic>();
		foreach (StartingRockLogic rock in rocks) {
			rock.StartShaking();
		}
	}
}
