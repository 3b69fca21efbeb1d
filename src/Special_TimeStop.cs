/*
 * Freezes and releases every object tagged Tale that has TaleSpecialPause. PlayerUsedSpecial sets
 * ispaused and disables the NavMeshAgent on goat or sloth creatures. PlayerIsDoneUsingSpecial
 * undoes both. The AfterTime methods schedule these by name with Invoke on this component.
 */
using UnityEngine;

public class Special_TimeStop : MonoBehaviour {

    public float specialtime;

    private GameObject[] arrayoftales;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void PlayerUsedSpecial()
    {
        arrayoftales = GameObject.FindGameObjectsWithTag("Tale");

        foreach (GameObject tale in arrayoftales)
        {

            // Tales without TaleSpecialPause hit the continue below, so their NavMeshAgent is left
            // as it is.
            if(tale.GetComponent<TaleSpecialPause>())
            {
                tale.GetComponent<TaleSpecialPause>().ispaused = true;
            }
            else continue;

            if(tale.GetComponent<goat_ai>() || tale.GetComponent<sloth_ai>())
            {
                if(tale.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled == true)
                {
                    tale.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                }
            }
        }
    }

    public void UseSpecialAfterTime(float time)
    {
        // Invoke finds the method by its name string, so the string must match the method name
        // exactly.
        Invoke("PlayerUsedSpecial", time);
    }

    public void StopSpecialAfterTime(float time)
    {
        Invoke("PlayerIsDoneUsingSpecial", time);
    }

    public void PlayerIsDoneUsingSpecial()
    {
        arrayoftales = GameObject.FindGameObjectsWithTag("Tale");

        foreach (GameObject tale in arrayoftales)
        {
            if(tale.GetComponent<TaleSpecialPause>())
            {
                tale.GetComponent<TaleSpecialPause>().ispaused = false;
            }
            else continue;

            if(tale.GetComponent<goat_ai>() || tale.GetComponent<sloth_ai>())
            {
                if(tale.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled == false)
                {
                    tale.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                }
                
            }
        }

    }
}
