using UnityEngine;

public class bisonAnimation : MonoBehaviour
{
    private bison_ai b;

    // Use this for initialization
    void Start()
    {
        b = GetComponent<bison_ai>();
    }

    // Update is called once per frame
    void Update()
    {
        // The PATROL branch is empty, so this Update changes nothing.
        if (b.state == bison_ai.State.IDLE)
        {

        }
    }
}
