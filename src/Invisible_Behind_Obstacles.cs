using UnityEngine;

public class Invisible_Behind_Obstacles : MonoBehaviour
{
    public static Invisible_Behind_Obstacles Self;
	// Use this for initialization
	void Awake ()
    {
        // The first instance keeps Self. Later instances leave it unchanged.
        if(Self == null)
        {
            Self = this;
        }
	}

    void Start ()
    {
    
    }
    
    // Update is called once per frame
    void Update ()
    {

    }

    /// <summary>
    /// True when any collider lies on the segment between the two points.
    /// </summary>
    public bool IsBehindObstacle(Vector3 playerpos, Vector3 campos)
    {
        if(Physics.Linecast(playerpos, campos))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
