/*
 * Waits RevealDur seconds after Start and then checks, once, whether this object is within
 * SolveDistance of the PuzzleItem's PuzzleToSolve. If it is, it solves the puzzle and shows
 * PassMat; if not, it shows FailMat and destroys itself 1.5 seconds later. Neither happens if the
 * puzzle is already solved.
 */
using UnityEngine;

public class TestCubePuzzleBehavior : MonoBehaviour {
    PuzzleItem itemLog;
    float revTimer;

    public Material DefMat, FailMat, PassMat;

    public float SolveDistance = 10.0f;
    public float RevealDur = 1.0f;

    bool alreadyChecked;

    // Use this for initialization
    void Start ()
    {
        itemLog = GetComponent<PuzzleItem>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!itemLog.Solved && !alreadyChecked)
        {
            if (revTimer >= RevealDur)
            {
                CheckIfCorrect();
                alreadyChecked = true;
            }
            else
            {
                revTimer += Time.deltaTime;
            }
        }

	}

    void CheckIfCorrect()
    {
        if (Vector3.Distance(transform.position, itemLog.PuzzleToSolve.transform.position) < SolveDistance)
        {
            itemLog.SolvePuzzle();
            GetComponent<Renderer>().material = PassMat;
        }
        else
        {
            GetComponent<Renderer>().material = FailMat;
            Destroy(gameObject, 1.5f);
        }
        // The UsingItem control constraint is released on both pass and fail.
        PlayerStatusManager.SetConstraint(PlayerConstraints.Control, "UsingItem", false);

    }
}
