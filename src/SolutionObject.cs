using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SolutionObject : MonoBehaviour {

    public SolveType SolutionType;

    public UnityEvent SolvedEvent;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Whatever is wired to SolvedEvent in the inspector runs here. SolutionType is not read in
    /// this class.
    /// </summary>
    public void Solved()
    {
        SolvedEvent.Invoke();
    }
}
