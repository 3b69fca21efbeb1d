using UnityEngine;

public class bisonAnimation : MonoBehaviour
{
    private bison_ai bison;

    // Use this for initialization
    void Start()
    {
        bison = GetComponent<bison_ai>();
    }

    // Update is called once per frame
    void Update()
    {
        // The IDLE branch is empty, so this Update changes nothing.
        if (bison.state == bison_ai.State.IDLE)
        {

        }
    }
}
