/*
 * Makes the character hop while it moves on the ground. With movement input held and neither
 * jumping nor hopping, a timer runs, and each time it passes HopFreq an upward force of
 * HopStrength is applied. hopping stays true until a Floor-tagged collision or trigger clears it,
 * so no new hop starts in the air.
 */
using UnityEngine;

public class MovementHop : MonoBehaviour
{
    public float HopFreq = 0.25f;
    public float HopStrength = 10;
    private float hopTimer = 0.0f;

    private bool hopping = false;

    private Rigidbody myRB;
    private PlayerJumping jumpLogic;

	// Use this for initialization
	void Start ()
    {
        myRB = GetComponent<Rigidbody>();
        jumpLogic = GetComponent<PlayerJumping>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!jumpLogic.CheckIfJumping() && !hopping)
        {
            if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
            {
                // Example with HopFreq 0.25: just over 0.25 s of held input fires a hop and
                // restarts the timer. Releasing the input resets the timer.
                hopTimer += Time.deltaTime;

                if(hopTimer > HopFreq)
                {
                    myRB.AddForce(new Vector3(0, HopStrength, 0));
                    hopTimer = 0.0f;

                    hopping = true;
                }
            }

            else
            {
                hopTimer = 0.0f;
            }
        }
	}

    public bool CheckIfHopping()
    {
        if (hopping)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.collider.tag == "Floor" && hopping == true)
        {
            hopping = false;
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Floor" && hopping == true)
        {
            hopping = false;
        }
    }
}
